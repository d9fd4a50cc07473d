/// <summary>
/// Selling item DTO.
/// </summary>
public class PurchaseItemDto
{
	public PurchaseItemDto ()
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="PurchaseItemDto"/> class.
	/// </summary>
	/// <param name="id">Identifier.</param>
	/// <param name="num">Number.</param>
	public PurchaseItemDto (int id, int num)
	{
		// Values are stored as given; zero or negative id and num are not rejected.
		this.id = id;
		this.num = num;
	}

	/// <summary>
	/// 対象アイテムID.
	/// </summary>
	/// <value>The identifier.</value>
	public int	id {get; set;}

	/// <summary>
	/// 対象アイテム数.
	/// </summary>
	/// <value>The number.</value>
	public int num {get; set;}
}
