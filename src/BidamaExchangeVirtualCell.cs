/// <summary>
/// ビー玉交換所の仮想セル (連盟交換所のセルと同じデータ)
/// </summary>
public class BidamaExchangeVirtualCell : LeagueExchangeVirtualCell
{
	/// <summary>
	/// Passes data and index unchanged to the league exchange base.
	/// </summary>
	public BidamaExchangeVirtualCell(ExchangeInfoDto data, int index) : base(data, index)
	{
	}
}
