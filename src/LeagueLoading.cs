/// <summary>
/// リーグ戦開始時の読み込み待ち
/// </summary>
public static class LeagueLoading
{
	/// <summary>
	/// リーグ戦の準備中はバトルの生成を待たせる
	/// </summary>
	public static bool Wait { get; set; }
}
