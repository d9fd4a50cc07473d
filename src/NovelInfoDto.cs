using System.Collections.Generic;

/// <summary>
/// The novel list stays null until assigned; the constructor does not create it.
/// </summary>
public class NovelInfoDto
{
	public NovelInfoDto ()
	{
	}
	
	/// <summary>
	/// Gets or sets the novel.
	/// </summary>
	/// <value>The novel.</value>
	public List<NovelInfo> novel { get; set; }
		
	public class NovelInfo
	{	
		/// <summary>
		/// キー.
		/// </summary>
		public string key;
		
		/// <summary>
		/// テキスト.
		/// </summary>
		public string text;
	}
}
