using System;
using TalsaRa;

/// <summary>
/// ビー玉交換所のセル (表示は連盟交換所のセルと同じ)
/// </summary>
public class BidamaExchangeRealCell : LeagueExchangeRealCell
{
	public void SetUp(Action<ListRealCellBase> onClick)
	{
		ClickAction = onClick;
	}

	/// <summary>
	/// 交換データ
	/// </summary>
	public new ExchangeInfoDto Data()
	{
		return base.Data;
	}

	/// <summary>
	/// 交換できるか
	/// </summary>
	public bool IsBuyValid()
	{
		return CanExchange();
	}
}
