/*
 * Data holder pairing a reached level with its hp and str.
 */
namespace GameMessage
{
	/// <summary>
	/// 強化で上がったレベルごとの姫ステータス
	/// </summary>
	public class HimeLevelUpStatus
	{
		public int level { get; set; }

		public int hp { get; set; }

		public int str { get; set; }
	}
}
