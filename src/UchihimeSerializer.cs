/// <summary>
/// データを保存するファイル
/// </summary>
public class UchihimeSerializer<T>
{
	/// <summary>
	/// Holds the path given to the constructor, stored without any change.
	/// </summary>
	private string _path;

	public UchihimeSerializer(string path)
	{
		_path = path;
	}
}
