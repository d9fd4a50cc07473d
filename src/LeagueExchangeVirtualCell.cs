/*
 * Holds one exchange entry and its list index for the real cell to draw; SetupData lets the same
 * object be refilled.
 */
using System;
using TalsaRa;
using UnityEngine;

[Serializable]
public class LeagueExchangeVirtualCell : ListVirtualCellBase
{
    public ExchangeInfoDto Data { get; private set; }

    public LeagueExchangeVirtualCell(ExchangeInfoDto data, int index)
    {
        SetupData(data, index);
    }

    public void SetupData(ExchangeInfoDto data, int index)
    {
        Data = data;
        Index = index;
    }
}
