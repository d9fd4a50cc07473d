/// <summary>
/// ランク内部情報.
/// </summary>
public class ClassInfoDto
{	
	/// <summary>
	/// Plain range holder; nothing here checks that start is not greater than end.
	/// </summary>
	public string className;
	public int start;
	public int end;
}
