using System.Collections.Generic;

/// <summary>
/// 課金アイテムレスポンス
/// </summary>
public class StoreItemListDto
{
    // 課金可能リスト
    public List<InAppProductsDto> storeList { get; set; }
}
