/// <summary>
/// orgIds returns an array, so a caller can change its elements even though the property has no
/// setter.
/// </summary>
public interface IUserDeckStatus
{
	/// <summary>
	/// DECK ID.
	/// </summary>
	int deckId { get; }

	/// <summary>
	/// 配列にマスタ姫のIDが入る.
	/// </summary>
	int[] orgIds { get; }

	void Reset(int deckId);

	// データコピー.
	void ChangeStatus(IUserDeckStatus copyClass);

	// 姫を持っているかどうか.
	int CheckDeckHasHime(int orgId);
}
