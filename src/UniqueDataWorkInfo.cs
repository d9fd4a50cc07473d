/// <summary>
/// Holds a single uukey string, set by the public constructor or the setter.
/// </summary>
public class UniqueDataWorkInfo
{
	public string uukey { get; set; }

	public UniqueDataWorkInfo(string uukey)
	{
		this.uukey = uukey;
	}

	private UniqueDataWorkInfo()
	{
	}
}
