/// <summary>
/// price is a double, so totals and comparisons can pick up rounding error. formattedPrice is a
/// separate display string. start and end are ulong, so subtracting a later time from an earlier
/// one wraps around instead of going negative.
/// </summary>
public interface IShopItem
{
    /// <summary>
    /// プレミアム通貨マスターID
    /// </summary>
    int masterId { get; }

    /// <summary>
    /// StoreのProductID.
    /// </summary>
    string itemId { get; }

    /// <summary>
    /// title
    /// </summary>
    string title { get; }

    /// <summary>
    /// 価格.
    /// </summary>
    double price { get; }

    /// <summary>
    /// 購入ポイント.
    /// </summary>
    int point { get; }

    /// <summary>
    /// 表示価格.
    /// </summary>
    string formattedPrice { get; }

    /// <summary>
    /// 購入ボーナス.
    /// </summary>
    int grant { get; }

    /// <summary>
    /// 並び順.
    /// </summary>
    int order { get; }

    /// <summary>
    /// アイテム種類.
    /// </summary>
    string type { get; }

    /// <summary>
    /// 画像.
    /// </summary>
    string img { get; }

    /// <summary>
    /// 交換アイテム交換した件数.
    /// </summary>
    int exchangeCount { get; }

    /// <summary>
    /// 交換アイテム交換上限値.
    /// </summary>
    int exchangeMaxCount { get; }

    /// <summary>
    /// 販売開始時刻.
    /// </summary>
    ulong start { get; }

    /// <summary>
    /// 販売終了時刻.
    /// </summary>
    ulong end { get; }
}
