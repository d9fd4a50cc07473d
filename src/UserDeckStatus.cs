/// <summary>
/// ユーザーのパーティ(デッキ)
/// </summary>
public class UserDeckStatus : IUserDeckStatus
{
	public int deckId { get; set; }

	/// <summary>
	/// 並び順に所持姫IDが入る(空きは0).
	/// </summary>
	public int[] orgIds { get; set; }

	/// <summary>
	/// 空のデッキにする
	/// </summary>
	public void Reset(int deckId)
	{
		this.deckId = deckId;
		orgIds = new int[GameDefine.USER_DECK_SIZE];
	}

	public void ChangeStatus(IUserDeckStatus copyClass)
	{
		deckId = copyClass.deckId;
		// Clones the array so the two decks never share slots; copyClass.orgIds must not be null.
		orgIds = (int[])copyClass.orgIds.Clone();
	}

	/// <summary>
	/// 姫のデッキ内の位置(いなければ-1)
	/// </summary>
	public int CheckDeckHasHime(int orgId)
	{
		// Rejecting orgId <= 0 keeps empty slots from matching; the first matching index is
		// returned.
		if (orgIds == null || orgId <= 0)
		{
			return -1;
		}
		return System.Array.IndexOf(orgIds, orgId);
	}
}
