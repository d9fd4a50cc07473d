using System.Collections.Generic;
using JsonFx.Json;

public class NovelListDto
{
	public NovelList novelList;
	
	/// <summary>
	/// The JsonName attributes map the JSON keys main and event; event is a C# keyword, so it
	/// cannot be used as a plain field name.
	/// </summary>
	public class NovelList
	{
		/// <summary>
		/// Main一覧.
		/// </summary>
		[JsonName("main")]
		public List<NovelArea> novelMain;

		/// <summary>
		/// Event一覧.
		/// </summary>
		[JsonName("event")]
		public List<NovelArea> novelEvent;
		
		public class NovelArea
		{
			/// <summary>
			/// エリアID.
			/// </summary>
			public int areaId;
			
			/// <summary>
			/// Prologue URL.
			/// </summary>
			public string uri;
			
			/// <summary>
			/// シナリオリスト.
			/// </summary>
			public List<NovelStage> scenario;
			
			public class NovelStage
			{
				/// <summary>
				/// キー.
				/// </summary>
				public string key;
				
				/// <summary>
				/// Stage記述.
				/// </summary>
				public int stageId;
			}
		}
	}
}
