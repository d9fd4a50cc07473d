/*
 * Exposes one shared client that builds a deck-save payload and sends it through the game service,
 * letting a coroutine wait for the reply. convertAllDecksWithActiveCheck uses the user's decks and
 * switches the active id only to a deck that exists and holds an orgId above zero. connect passes
 * that payload to PartyReplace and yields each frame until either callback clears its flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// リクエストオブジェクトを送る通信クライアント (UchihimeGameService 経由)
/// </summary>
public class RpcClient
{
	private static RpcClient _instance = new RpcClient();

	public static RpcClient instance
	{
		get
		{
			return _instance;
		}
	}

	/// <summary>
	/// ユーザーの全デッキを保存用に変換する
	/// 指定のデッキが空なら今のアクティブデッキのままにする
	/// </summary>
	public Api.SaveDeck.Data convertAllDecksWithActiveCheck(int activeDeckId)
	{
		var data = new Api.SaveDeck.Data();
		data.decks = DataManager.GetUserStatus().decks;
		data.activeDeckId = DataManager.GetUserStatus().GetActiveDeckId();
		UserDeckStatus deck = data.decks.Find(obj => obj.deckId == activeDeckId);
		// A requested deck that is missing or has no orgId above zero leaves the current active
		// deck in place.
		if (deck != null && Array.Exists(deck.orgIds, orgId => orgId > 0))
		{
			data.activeDeckId = activeDeckId;
		}
		return data;
	}

	/// <summary>
	/// デッキ保存を送り、終わるまで待つ
	/// </summary>
	public IEnumerator connect(Api.SaveDeck request, Action onSuccess, Action<SgApiErrorInfo> onFail)
	{
		bool connecting = true;
		UchihimeGameService.Instance.PartyReplace(request.data.activeDeckId, request.data.decks,
			() =>
			{
				connecting = false;
				onSuccess();
			},
			errorInfo =>
			{
				connecting = false;
				onFail(errorInfo);
			});
		while (connecting)
		{
			yield return null;
		}
	}
}
