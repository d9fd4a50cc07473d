/// <summary>
/// ログ表示用の文字列
/// </summary>
public static class LogUtility
{
	/// <summary>
	/// 見出しとJSONを1行にする
	/// </summary>
	public static string Json(string title, string json)
	{
		return title + json;
	}
}
