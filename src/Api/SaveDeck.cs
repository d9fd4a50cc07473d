using System.Collections.Generic;

namespace Api
{
	/// <summary>
	/// デッキ保存リクエスト (party/replace)
	/// </summary>
	public class SaveDeck
	{
		/// <summary>
		/// 送信データ
		/// </summary>
		public class Data
		{
			public int activeDeckId;
			public List<UserDeckStatus> decks;
		}

		public Data data { get; private set; }

		public SaveDeck(Data data)
		{
			this.data = data;
		}
	}
}
