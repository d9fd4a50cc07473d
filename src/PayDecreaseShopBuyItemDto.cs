using System.Collections.Generic;

/// <summary>
/// Pay decrease item data.
/// </summary>
public class PayDecreaseShopBuyItemDto : BasePayDecreaseDto
{
	/// <summary>
	/// Gets or sets the item.
	/// </summary>
	/// <value>The item.</value>
	public List<UserItemData>	buyItem {get; set;}
}
