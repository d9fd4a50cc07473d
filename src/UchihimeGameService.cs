/*
 * Front for the game API. Each public method hands an UchihimeApiClient call to Request, which
 * shows the connecting indicator. On success the method stores the returned data in DataManager,
 * CacheManager or the user status before calling back. Failures go through OnError, which shows a
 * maintenance, retry or error window or hands the error straight to onFail; a retry runs Request
 * again with the error's retry count and token. Paid actions run Pay, a credit request chained to
 * a decrease request. One instance survives scene loads and is reached through Instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 画面から呼ぶゲームAPIの窓口
/// UchihimeApiClient で通信し、通信中表示・エラー/メンテナンス表示・リトライを行い、結果を DataManager に保存する
/// </summary>
public class UchihimeGameService : MonoBehaviour
{
	/// <summary>
	/// UchihimeApiClient の呼び出し (retry, token はリトライ時に引き継ぐ)
	/// </summary>
	private delegate void ApiRequest<T>(Action<T> onSuccess, Action<SgApiErrorInfo> onFail, int retry, string token);

	/// <summary>フレンド・ゲスト一覧のキャッシュ時間(秒)</summary>
	private const int FRIEND_CACHE_SEC = 600;
	/// <summary>ポスト一覧のキャッシュ時間(秒)</summary>
	private const int POST_CACHE_SEC = 600;

	/// <summary>
	/// Set by the first Awake only; later instances destroy themselves and never replace it.
	/// </summary>
	public static UchihimeGameService Instance { get; private set; }

	private void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			// A second instance removes its own GameObject, leaving the first in place.
			Destroy(gameObject);
		}
	}

	#region 共通処理

	/// <summary>
	/// 通信中表示をしてリクエストし、失敗時はエラー処理 (リトライ時は同じ token で送り直す)
	/// </summary>
	private void Request<T>(ApiRequest<T> request, Action<T> onSuccess, Action<SgApiErrorInfo> onFail, int retry = -1, string token = null)
	{
		// The indicator is hidden on both paths before any callback or error handling runs.
		ScreenManager.ShowConnecting();
		request(
			dto =>
			{
				ScreenManager.HideConnecting();
				onSuccess(dto);
			},
			errorInfo =>
			{
				ScreenManager.HideConnecting();
				// The retry action re-enters Request with the same delegate and callbacks, but
				// passes the retry count and token carried by the error; the first call passes -1
				// and null.
				OnError(errorInfo, () => Request(request, onSuccess, onFail, errorInfo.retry, errorInfo.token), onFail);
			},
			retry, token);
	}

	/// <summary>
	/// エラー時の表示と処理 (メンテナンス・通信失敗のリトライ・サーバー指定の処理)
	/// </summary>
	private void OnError(SgApiErrorInfo errorInfo, Action retry, Action<SgApiErrorInfo> onFail)
	{
		// With session errors refused, no window is shown and every error goes straight to the
		// caller.
		if (SystemDataManager.Instance.RefuseSessionError)
		{
			onFail(errorInfo);
			return;
		}

		// Transport failures are judged by error type first, before the server's action type is
		// read.
		switch (errorInfo.errorType)
		{
			case SgApiClient.ApiErrorType.SYSTEM_MAINTENANCE:
				MaintenanceWindow maintenance = MaintenanceWindow.CreateMaintenanceWindow(GameUtility.GetTopUIRootObject());
				// The maintenance window gets two actions: going to the title, or retrying the
				// request.
				maintenance.SetEndAction(() => GoTitle(errorInfo, onFail), retry);
				maintenance.Open();
				return;
			case SgApiClient.ApiErrorType.NETWORK_NOT_REACHABLE:
			case SgApiClient.ApiErrorType.TIMEOUT_ERROR:
			case SgApiClient.ApiErrorType.TIMEOUT_RETRY_MAXIMUM_ERROR:
			case SgApiClient.ApiErrorType.CONNECTION_LOST_ERROR:
				OpenRetryWindow(errorInfo, retry, onFail);
				return;
		}

		// Errors that reached the server are sorted by action type; unlisted types fall through to
		// the generic message below.
		switch (errorInfo.GetActionType())
		{
			case GameDefine.ErrorActionType.THROUGH:
			case GameDefine.ErrorActionType.CONNECT:
			case GameDefine.ErrorActionType.SHOP_END:
				// These action types reach the caller with no window.
				onFail(errorInfo);
				return;
			case GameDefine.ErrorActionType.RETRY:
			case GameDefine.ErrorActionType.PAY_RETRY:
				OpenRetryWindow(errorInfo, retry, onFail);
				return;
			case GameDefine.ErrorActionType.FORCE_UPDATE:
				OpenErrorWindow(GameDefine.GetLocalString("APP_FORCE_UPDATE"), () =>
				{
					// タイトルがストアへ案内する
					GameManager.SetForceUpdate();
					// The force-update flag is set before the title change.
					GoTitle(errorInfo, onFail);
				});
				return;
			case GameDefine.ErrorActionType.GO_TITLE:
			case GameDefine.ErrorActionType.SERVER_ERROR:
				OpenErrorWindow(GameDefine.GetLocalString("API_ERROR_CODE_GO_TITLE_RE_START"), () => GoTitle(errorInfo, onFail));
				return;
		}

		// Generic message: the server's msg when present, else a key built from the code, e.g.
		// code 200 looks up API_ERROR_CODE_200. With no response info, API_OTHER_ERROR stays.
		string text = GameDefine.GetLocalString("API_OTHER_ERROR");
		if (errorInfo.responseInfo != null)
		{
			text = string.IsNullOrEmpty(errorInfo.responseInfo.msg) ? GameDefine.GetLocalString("API_ERROR_CODE_" + errorInfo.responseInfo.code) : errorInfo.responseInfo.msg;
		}
		OpenErrorWindow(text, () => onFail(errorInfo));
	}

	/// <summary>
	/// 通信失敗: リトライするかやめるか
	/// </summary>
	private void OpenRetryWindow(SgApiErrorInfo errorInfo, Action retry, Action<SgApiErrorInfo> onFail)
	{
		ConfirmWindowError window = CreateErrorWindow(GameDefine.GetLocalString("API_RETRY_MSG"));
		// Each button stores its action as the window's endAction and then closes the window.
		window.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CANCEL, cw =>
		{
			cw.endAction = () => onFail(errorInfo);
			cw.Close();
		});
		window.AddButtonData(ConfirmWindow.ButtonData.ButtonType.RETRY, cw =>
		{
			cw.endAction = retry;
			cw.Close();
		});
		window.Open();
	}

	private void OpenErrorWindow(string text, Action onClose)
	{
		ConfirmWindowError window = CreateErrorWindow(text);
		// A single close button, whose action is onClose.
		window.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CLOSE_RED, cw =>
		{
			cw.endAction = onClose;
			cw.Close();
		});
		window.Open();
	}

	private ConfirmWindowError CreateErrorWindow(string text)
	{
		// Every error window opens under the top UI root, with the normal error title.
		ConfirmWindowError window = CommonWindowBase.Create<ConfirmWindowError>(GameUtility.GetTopUIRootObject());
		window.gameObject.layer = 15;
		window.Title = GameDefine.GetLocalString("API_ERROR_WND_TITLE_NORMAL");
		window.MainText = text;
		return window;
	}

	private void GoTitle(SgApiErrorInfo errorInfo, Action<SgApiErrorInfo> onFail)
	{
		// Skips the title change when a scene change is already under way, but onFail is called
		// either way.
		if (!GameManager.IsChangeScene())
		{
			GameManager.ChangeScene(GameManager.Scenes.Title, null, true);
		}
		onFail(errorInfo);
	}

	/// <summary>
	/// 月の小匣で支払う (クレジットIDを取ってから消費APIを呼ぶ)
	/// </summary>
	private void Pay<T>(string content, int gachaId, int shopId, Action<string, Action<T>, Action<SgApiErrorInfo>, int, string> decrease, Action<T> onSuccess, Action<SgApiErrorInfo> onFail) where T : BasePayDecreaseDto
	{
		// Two chained requests: the credit call yields a paymentId, which is passed to the
		// decrease delegate. Each request has its own retry handling, and a failure in either ends
		// in onFail.
		Request<PayCreditDto>((ok, ng, retry, token) => UchihimeApiClient.PaymentCredit(content, gachaId, shopId, ok, ng, retry, token), credit =>
		{
			Request<T>((ok, ng, retry, token) => decrease(credit.paymentId, ok, ng, retry, token), dto =>
			{
				if (dto.state == GameDefine.PaymentDecreaseStatus.FAIL)
				{
					// A FAIL state is turned into an OTHER_ERROR and handed to OnError, so
					// onSuccess and the balance update are skipped.
					OnError(new SgApiErrorInfo() { errorType = SgApiClient.ApiErrorType.OTHER_ERROR, errorMsg = "payment decrease fail" }, null, onFail);
					return;
				}
				// Real money is set before onSuccess, and the user status is saved only after
				// onSuccess returns.
				DataManager.SetRealMoney(dto.realMoney);
				onSuccess(dto);
				DataManager.SaveUserStatus();
			}, onFail);
		}, onFail);
	}

	#endregion

	#region ユーザー

	public void UserRegist(Action onSuccess, Action<SgApiErrorInfo> onFail)
	{
		Request<UserRegistDto>(UchihimeApiClient.UserRegist, dto =>
		{
			AccountManager.Instance.UserRegist(dto.userId, dto.gameToken, dto.userStatus);
			onSuccess();
		}, onFail);
	}

	public void ParrotConnect(bool init, Action onSuccess, Action<SgApiErrorInfo> onFail)
	{
		Request<ParrotConnectDto>((ok, ng, retry, token) => UchihimeApiClient.ParrotConnect(init, ok, ng, retry, token), dto =>
		{
			AccountManager.Instance.UpdateParrot(dto);
			onSuccess();
		}, onFail);
	}

	public void Connect(string gameToken, Action onSuccess, Action<SgApiErrorInfo> onFail)
	{
		// Unlike the other calls, a failure lets DataManager record the failed connect before
		// onFail runs.
		Request<UserConnectDto>((ok, ng, retry, token) => UchihimeApiClient.Connect(gameToken, ok, ng, retry, token), dto =>
		{
			DataManager.ConnectSuccess(dto);
			onSuccess();
		}, errorInfo =>
		{
			DataManager.ConnectFail();
			onFail(errorInfo);
		});
	}

	/// <summary>
	/// ワンタイムチケット(otz)でユーザーを引き継ぐ
	/// </summary>
	public void UserTicket(string gtz, string otz, Action<UserTicketDto> onSuccess, Action<SgApiErrorInfo> onFail)
	{
		// The client takes otz before gtz, the reverse of this method's parameter order.
		Request<UserTicketDto>((ok, ng, retry, token) => UchihimeApiClient.UserTicket(otz, gtz, ok, ng, retry, token), onSuccess, onFail);
	}

	public void LoadUserStatus(Action onSuccess, Action<SgApiErrorInfo> onFail)
	{
		Request<UserStatus>(UchihimeApiClient.LoadUserStatus, status =>
		{
			DataManager.Instance.SetUserStatusData(status, true);
			onSuccess();
		}, onFail);
	}

	public void UserUpdate(string name, string birth, Action onSuccess, Action<SgApiErrorInfo> onFail)
	{
		// The client's success callback has no payload, so it is adapted to ok(null).
		Request<EmptyDto>((ok, ng, retry, token) => UchihimeApiClient.UserUpdate(name, birth, () => ok(null), ng, retry, token), dto =>
		{
			// The stored name has surrogate characters removed, while the server got the name as
			// given.
			DataManager.GetUserStatus().SetName(GameDefine.RemoveSurrogateString(name));
			DataManager.SaveUserStatus();
			onSuccess();
		}, onFail);
	}

	public void UserSearch(ulong openId, Action<UserSearchDto> onSuccess, Action<SgApiErrorInfo> onFail)
	{
		Request<UserSearchDto>((ok, ng, retry, token) => UchihimeApiClient.UserSearch(openId, ok, ng, retry, token), onSuccess, onFail);
	}

	#endregion

	#region マスター・デイリー・アセット

	/// <summary>
	/// マスター (姫・Tips・進化素材も) を取得して保存
	/// </summary>
	/// <param name="isAll">true なら全件取り直す</param>
	public void GetMaster(bool isAll, Action onSuccess, Action<SgApiErrorInfo> onFail)
	{
		// Version 0 asks for every record; otherwise only changes since the stored master version
		// are requested.
		ulong ver = isAll ? 0 : DataManager.Instance.GetMasterVersion();
		Request<MasterDataDto>((ok, ng, retry, token) => UchihimeApiClient.GetMaster(ver, GameDefine.GetLanguage(), ok, ng, retry, token), master =>
		{
			bool updateHime = DataManager.Instance.SetMasterData(ver, master);
			// The hime list is fetched only when SetMasterData reports a hime update or no hime
			// master is held yet; otherwise the flow goes straight to tips.
			if (!updateHime && DataManager.GetMasterData().hime != null && DataManager.GetMasterData().hime.Count > 0)
			{
				GetMasterTips(onSuccess, onFail);
				return;
			}
			// Uses the master version just stored by SetMasterData, with an empty id list.
			Request<UH.HimeInfoList>((ok, ng, retry, token) => UchihimeApiClient.GetMasterHime(DataManager.Instance.GetMasterVersion(), new List<int>(), ok, ng, retry, token), list =>
			{
				DataManager.Instance.SetMasterHimeData(list.himeInfo, true);
				GetMasterTips(onSuccess, onFail);
			}, onFail);
		}, onFail);
	}

	private void GetMasterTips(Action onSuccess, Action<SgApiErrorInfo> onFail)
	{
		// Tips and then evolution materials are fetched in order, and onSuccess runs only after
		// both are stored.
		Request<TipsDataDto>(UchihimeApiClient.GetMasterTips, tips =>
		{
			DataManager.Instance.SetMasterTips(tips);
			Request<EvolutionMaterialDataDto>(UchihimeApiClient.GetMasterEvolution, evolution =>
			{
				DataManager.Instance.SetMasterEvolution(evolution);
				onSuccess();
			}, onFail);
		}, onFail);
	}

	/// <summary>
	/// デイリーデータを取得して保存し、ポスト一覧でマイページの新着ポスト数も更新する (ログインボーナスがあれば渡す)
	/// </summary>
	public void GetDaily(Action<DailyLoginBonusDto> onSuccess, Action<SgApiErrorInfo> onFail)
	{
		// 0 when no base status is loaded yet.
		ulong lastBonusDay = DataManager.GetUserBaseStatus() == null ? 0 : DataManager.GetUserBaseStatus().lastBonusDay;
		Request<DailyDataDto>((ok, ng, retry, token) => UchihimeApiClient.GetDailyData(lastBonusDay, ok, ng, retry, token), daily =>
		{
			DataManager.GetDaily(daily);
			DataManager.GetDailyLoginBonus(daily.loginBonus);
			DataManager.SaveUserStatus();
			// The daily callback waits for the post list, which also refreshes the post count; the
			// list itself is dropped and only the login bonus is passed on.
			GetPostList(post => onSuccess(daily.loginBonus), onFail);
		}, onFail);
	}

	/// <summary>
	/// アセット一覧を取得してアセットデータベースに反映
	/// </summary>
	/// <param name="isAddDiff">true なら今のバージョンからの差分だけ</param>
	public void AssetNew(Action<AssetNewDto> onDofallback, Action<SgApiErrorInfo> onFail, bool isAddDiff)
	{
		// 0 requests the full asset list instead of a diff.
		ulong ver = isAddDiff ? AssetDataBaseManager.Instance.DBInfo.ver : 0;
		Request<AssetNewDto>((ok, ng, retry, token) => UchihimeApiClient.AssetNew(ver, ok, ng, retry, token), dto =>
		{
			AssetDataBaseManager.Instance.SetAssetNew(dto, isAddDiff);
			onDofallback(dto);
		}, onFail);
	}

	public void StoreItemListGet(Action<StoreItemListDto> onSuccess, Action<SgApiErrorInfo> onFail)
	{
		Request<StoreItemListDto>(UchihimeApiClient.StoreItemListGet, dto =>
		{
			DataManager.SetShopItemList(dto);
			onSuccess(dto);
		}, onFail);
	}

	#endregion

	#region クエスト・ノベル

	public void QuestStart(int area, int stage, Action onSuccess, Action<SgApiErrorInfo> onFail)
	{
		// Short form: no guest, the active deck, no items.
		QuestStart(area, stage, null, DataManager.GetUserStatus().GetActiveDeckId(), null, onSuccess, onFail);
	}

	/// <summary>
	/// クエスト開始 (クエストの一時データを作る)
	/// </summary>
	public void QuestStart(int area, int stage, IGuestHimeStatus guest, int activeDeckId, List<UseItemDataDto> useItem, Action onSuccess, Action<SgApiErrorInfo> onFail)
	{
		ulong guestOpenId = guest == null ? 0 : guest.openId;
		int guestHimeId = (guest == null || guest.status == null) ? 0 : guest.status.id;
		GuestHimeListDto guests = CacheManager.Instance.Get(CacheManager.CacheKey.GUEST) as GuestHimeListDto;
		// FindIndex gives -1 when the guest is not in the cached list, and Math.Max turns that
		// into 0. A missing guest or cache also gives 0.
		int guestIndex = (guest == null || guests == null || guests.guests == null) ? 0 : Math.Max(0, guests.guests.FindIndex(obj => obj.openId == guest.openId));
		Request<QuestDataDto>((ok, ng, retry, token) => UchihimeApiClient.StartQuest(guestOpenId, guestHimeId, guestIndex, area, stage, activeDeckId, useItem, ok, ng, retry, token), dto =>
		{
			DataManager.Instance.SetQuestData(dto, guest, activeDeckId, useItem);
			onSuccess();
		}, onFail);
	}

	/// <summary>
	/// クエスト終了 (結果を反映する)
	/// </summary>
	public void QuestEnd(GameDefine.QuestResult result, Action onSuccess, Action<SgApiErrorInfo> onFail)
	{
		ITempQuestStatus quest = DataManager.GetQuestStatus();
		// The quest status is read once, so a retry resends the same object, while area and stage
		// are read again on each send.
		Request<QuestResultDataDto>((ok, ng, retry, token) => UchihimeApiClient.EndQuest(DataManager.GetQuestAreaId(), DataManager.GetQuestStageId(), result, quest, quest.log, quest.reward, ok, ng, retry, token), dto =>
		{
			DataManager.SetQuestResultData(result, dto);
			onSuccess();
		}, onFail);
	}

	public void GetNovelOne(string key, Action<string> onSuccess, Action<SgApiErrorInfo> onFail)
	{
		Request<NovelInfoDto>((ok, ng, retry, token) => UchihimeApiClient.GetNovel(new List<string>() { key }, ok, ng, retry, token), dto =>
		{
			// Null when the response has no novel list or no entry with this key.
			NovelInfoDto.NovelInfo novel = dto.novel == null ? null : dto.novel.Find(obj => obj.key == key);
			onSuccess(novel == null ? null : novel.text);
		}, onFail);
	}

	#endregion

	#region ゲスト・フレンド

	public void GetGuestHimeList(Action<GuestHimeListDto> onSuccess, Action<SgApiErrorInfo> onFail)
	{
		Request<GuestHimeListDto>(UchihimeApiClient.GetGuestHimeList, dto =>
		{
			// Cached for 600 s; QuestStart reads this cache to find the guest's index.
			CacheManager.Instance.Add(CacheManager.CacheKey.GUEST, dto, FRIEND_CACHE_SEC);
			onSuccess(dto);
		}, onFail);
	}

	public void GetFollows(Action<FriendsStatus> onSuccess, Action<SgApiErrorInfo> onFail)
	{
		Request<FriendsStatus>(UchihimeApiClient.GetFollows, dto =>
		{
			CacheManager.Instance.Add(CacheManager.CacheKey.FRIENDS, dto, FRIEND_CACHE_SEC);
			onSuccess(dto);
		}, onFail);
	}

	public void Following(IGuestHimeStatus guest, Action onSuccess, Action<SgApiErrorInfo> onFail)
	{
		Request<NextGuestDto>((ok, ng, retry, token) => UchihimeApiClient.Following(guest.openId, ok, ng, retry, token), next =>
		{
			// DataManager and the guest object both get the next-guest data, stamped with
			// realtimeSinceStartup; the cast requires guest to be a GuestHimeStatus.
			DataManager.SetNextGuestFollowing(guest.openId, next, Time.realtimeSinceStartup, guest);
			((GuestHimeStatus)guest).SetNext(next, Time.realtimeSinceStartup);
			onSuccess();
		}, onFail);
	}

	public void UnFollow(IGuestHimeStatus guest, Action onSuccess, Action<SgApiErrorInfo> onFail)
	{
		Request<NextGuestDto>((ok, ng, retry, token) => UchihimeApiClient.UnFollow(guest.openId, ok, ng, retry, token), next =>
		{
			DataManager.SetNextGuest(guest.openId, next);
			((GuestHimeStatus)guest).SetNext(next);
			onSuccess();
		}, onFail);
	}

	public void ReleaseFollower(IGuestHimeStatus guest, Action onSuccess, Action<SgApiErrorInfo> onFail)
	{
		Request<NextGuestDto>((ok, ng, retry, token) => UchihimeApiClient.ReleaseFollower(guest.openId, ok, ng, retry, token), next =>
		{
			DataManager.SetNextGuest(guest.openId, next);
			((GuestHimeStatus)guest).SetNext(next);
			onSuccess();
		}, onFail);
	}

	public void InviteInput(int openId, Action<UserInviteFriendDto> onSuccess, Action<SgApiErrorInfo> onFail)
	{
		Request<UserInviteFriendDto>((ok, ng, retry, token) => UchihimeApiClient.InviteInput(openId, ok, ng, retry, token), dto =>
		{
			DataManager.SetUserInviteFriendDto(dto);
			onSuccess(dto);
		}, onFail);
	}

	public void FriendInviteComp(Action<List<UserMissionHistory>> onSuccess, Action<SgApiErrorInfo> onFail)
	{
		Request<UserMissionHistoryList>(UchihimeApiClient.FriendInviteComp, dto =>
		{
			DataManager.AddMissionHistoryList(dto.missionHistory);
			onSuccess(dto.missionHistory);
		}, onFail);
	}

	#endregion

	#region 姫・パーティ

	public void PartyReplace(List<int> partyHimeOrgId, Action onSuccess, Action<SgApiErrorInfo> onFail)
	{
		Request<SimpleDto>((ok, ng, retry, token) => UchihimeApiClient.PartyReplace(partyHimeOrgId, ok, ng, retry, token), dto =>
		{
			List<UserDeckStatus> decks = DataManager.GetUserStatus().GetAllDeck();
			int activeDeckId = DataManager.GetUserStatus().GetActiveDeckId();
			UserDeckStatus deck = decks.Find(obj => obj.deckId == activeDeckId);
			// Copies only as many ids as both the deck slots and the list hold, e.g. 5 slots and 3
			// ids change slots 0 to 2.
			for (int i = 0; i < deck.orgIds.Length && i < partyHimeOrgId.Count; i++)
			{
				deck.orgIds[i] = partyHimeOrgId[i];
			}
			DataManager.SetDeck(activeDeckId, decks);
			onSuccess();
		}, onFail);
	}

	public void PartyReplace(int activeDeckId, List<UserDeckStatus> decks, Action onSuccess, Action<SgApiErrorInfo> onFail)
	{
		Request<SimpleDto>((ok, ng, retry, token) => UchihimeApiClient.PartyReplace(activeDeckId, decks, ok, ng, retry, token), dto =>
		{
			// Stores the caller's deck list as sent, once the server accepts it.
			DataManager.SetDeck(activeDeckId, decks);
			onSuccess();
		}, onFail);
	}

	public void HimeLevelUp(int orgHimeId, List<int> mtrlOrgHimeIdList, Action<HimeLevelUpDto> responseSuccess, Action<SgApiErrorInfo> responseError)
	{
		Request<HimeLevelUpDto>((ok, ng, retry, token) => UchihimeApiClient.HimeLevelUp(orgHimeId, mtrlOrgHimeIdList, ok, ng, retry, token), dto =>
		{
			// Materials are removed before the upgraded hime is swapped in, and the new game money
			// comes from the response.
			DataManager.RemoveHime(mtrlOrgHimeIdList);
			DataManager.ChangeHime(new List<UserHimeStatus>() { dto.hime });
			DataManager.SetGameMoney(dto.gameMoney);
			DataManager.SaveUserStatus();
			responseSuccess(dto);
		}, responseError);
	}

	public void HimeEvolution(int baseOrgId, List<int> mtrlOrgIds, int revMstId, Action onSuccess, Action<SgApiErrorInfo> onFail)
	{
		Request<HimeUpdateDto>((ok, ng, retry, token) => UchihimeApiClient.HimeEvolution(baseOrgId, mtrlOrgIds, revMstId, ok, ng, retry, token), dto =>
		{
			DataManager.RemoveHime(mtrlOrgIds);
			DataManager.ChangeHime(new List<UserHimeStatus>() { dto.hime }, true);
			DataManager.SetGameMoney(dto.gameMoney);
			DataManager.SaveUserStatus();
			onSuccess();
		}, onFail);
	}

	public void HimeAbilityStrength(int baseOrgId, List<int> mtrlOrgIds, int abilityId, List<int> overwriteAbilityIdList, bool forceFlg, Action<HimeAbilityStrengthDto> onSuccess, Action<SgApiErrorInfo> onFail)
	{
		Request<HimeAbilityStrengthDto>((ok, ng, retry, token) => UchihimeApiClient.HimeAbilityStrength(baseOrgId, mtrlOrgIds, abilityId, overwriteAbilityIdList, forceFlg, ok, ng, retry, token), dto =>
		{
			// A null hime leaves local data untouched, but the response still reaches onSuccess.
			if (dto.hime != null)
			{
				DataManager.RemoveHime(mtrlOrgIds);
				DataManager.ChangeHime(new List<UserHimeStatus>() { dto.hime });
				DataManager.SaveUserStatus();
			}
			onSuccess(dto);
		}, onFail);
	}

	public void HimeSale(List<int> orgIds, Action onSuccess, Action<SgApiErrorInfo> onFail)
	{
		Request<HimeSaleDto>((ok, ng, retry, token) => UchihimeApiClient.HimeSale(orgIds, ok, ng, retry, token), dto =>
		{
			DataManager.RemoveHime(orgIds);
			DataManager.SetGameMoney(dto.gameMoney);
			DataManager.SaveUserStatus();
			onSuccess();
		}, onFail);
	}

	public void HimeFav(List<int> inOrgIds, List<int> outOrgIds, Action onSuccess, Action<SgApiErrorInfo> onFail)
	{
		Request<SimpleDto>((ok, ng, retry, token) => UchihimeApiClient.HimeFav(inOrgIds, outOrgIds, ok, ng, retry, token), dto =>
		{
			DataManager.SetFavHime(inOrgIds, outOrgIds);
			DataManager.SaveUserStatus();
			onSuccess();
		}, onFail);
	}

	#endregion

	#region ガチャ

	/// <summary>
	/// ガチャを引く (課金通貨のガチャは月の欠片があればそれで、無ければ月の小匣で支払う)
	/// </summary>
	public void GachaDo(IGachaInfo gachaInfo, int count, Action<GachaResultDto> onSuccess, Action<SgApiErrorInfo> onFail)
	{
		// Paid-currency gachas use the payment paths only after the tutorial; during the tutorial
		// they use the plain request at the end.
		if (gachaInfo.priceType == GameDefine.ItemType.REAL_MONEY && TutorialManager.IsTutorialEnd)
		{
			// Moon pieces are used only when the gacha has a moon piece price and the balance
			// covers one draw; count is not sent on this path or the Pay path.
			if (gachaInfo.onePriceMoonPiece > 0 && DataManager.GetMoonPiece() >= gachaInfo.onePriceMoonPiece)
			{
				Request<UseMoonPieceGachaDoDto>((ok, ng, retry, token) => UchihimeApiClient.MoonPieceGachaDo(gachaInfo.id, ok, ng, retry, token), dto =>
				{
					DataManager.SetMoonPiece(dto.moonPiece);
					// The moon piece result is copied into a GachaResultDto, so StoreGacha handles
					// every path the same way.
					onSuccess(StoreGacha(gachaInfo, new GachaResultDto() { hime = dto.hime, bonusHime = dto.bonusHime, post = dto.post, sheetGacha = dto.sheetGacha, sheetGachaHistory = dto.sheetGachaHistory }));
				}, onFail);
				return;
			}
			// The new real money balance is set inside Pay, before this callback runs.
			Pay<PayDecreaseGachaDoDto>(UchihimeApiClient.GetGachaDoURLPart(), gachaInfo.id, 0, (paymentId, ok, ng, retry, token) => UchihimeApiClient.PaymentGachaDo(paymentId, gachaInfo.id, ok, ng, retry, token), dto =>
			{
				onSuccess(StoreGacha(gachaInfo, new GachaResultDto() { hime = dto.hime, bonusHime = dto.bonusHime, post = dto.post, sheetGacha = dto.sheetGacha, sheetGachaHistory = dto.sheetGachaHistory }));
			}, onFail);
			return;
		}

		Request<GachaResultDto>((ok, ng, retry, token) => UchihimeApiClient.GachaDo(gachaInfo.id, count, ok, ng, retry, token), dto =>
		{
			if (gachaInfo.priceType != GameDefine.ItemType.REAL_MONEY)
			{
				// Points are deducted locally, e.g. onePrice 300 and count 10 take 3000.
				DataManager.SetPoint(DataManager.GetPoint() - gachaInfo.onePrice * count);
			}
			onSuccess(StoreGacha(gachaInfo, dto));
		}, onFail);
	}

	/// <summary>
	/// ガチャ結果を保存 (初めて手に入れた姫を記録してから追加する)
	/// </summary>
	private GachaResultDto StoreGacha(IGachaInfo gachaInfo, GachaResultDto result)
	{
		result.newGetHimeIdDict = new Dictionary<int, int>();
		if (result.hime != null)
		{
			foreach (UserHimeStatus hime in result.hime)
			{
				// Checked before AddHime, so a hime counts as new only if it was not owned before
				// this draw; repeats within one draw keep the first orgId.
				if (!result.newGetHimeIdDict.ContainsKey(hime.GetId()) && !DataManager.GetUserStatus().himeList.Exists(obj => obj.GetId() == hime.GetId()))
				{
					result.newGetHimeIdDict[hime.GetId()] = hime.orgId;
				}
			}
		}
		DataManager.AddHime(result.hime);
		// Bonus hime are added too, but they are not checked for newness.
		DataManager.AddHime(result.bonusHime);
		DataManager.AddSheetGachaHistory(result.sheetGachaHistory);
		DataManager.Instance.GachaDrawCountUp(gachaInfo.id);
		if (result.post != null && result.post.Count > 0)
		{
			// New post items drop the post cache so the next GetPostList fetches again.
			CacheManager.Instance.Remove(CacheManager.CacheKey.POST);
		}
		DataManager.SaveUserStatus();
		return result;
	}

	public void GachaSheetChange(int gachaId, Action<GachaSheetChangeResultDto> onSuccess, Action<SgApiErrorInfo> onFail)
	{
		Request<GachaSheetChangeResultDto>((ok, ng, retry, token) => UchihimeApiClient.GachaSheetChange(gachaId, ok, ng, retry, token), onSuccess, onFail);
	}

	#endregion

	#region ランキング・リーグ

	public void GetRanking(int rankingId, int fromRank, int toRank, Action<RankingDataDto> onSuccess, Action<SgApiErrorInfo> onFail)
	{
		Request<RankingDataDto>((ok, ng, retry, token) => UchihimeApiClient.GetRanking(rankingId, fromRank, toRank, ok, ng, retry, token), dto =>
		{
			DataManager.SetRankingData(dto);
			onSuccess(dto);
		}, onFail);
	}

	public void GetRankingSelf(int rankingId, int limit, Action<RankingSelfDataDto> onSuccess, Action<SgApiErrorInfo> onFail)
	{
		Request<RankingSelfDataDto>((ok, ng, retry, token) => UchihimeApiClient.GetRankingSelf(rankingId, limit, ok, ng, retry, token), dto =>
		{
			DataManager.SetRankingSelf(dto);
			onSuccess(dto);
		}, onFail);
	}

	public void GetFriendScoreRanking(int areaId, int stageId, Action<FriendScoreRankingDto> onSuccess, Action<SgApiErrorInfo> onFail)
	{
		Request<FriendScoreRankingDto>((ok, ng, retry, token) => UchihimeApiClient.GetFriendScoreRanking(areaId, stageId, ok, ng, retry, token), onSuccess, onFail);
	}

	/// <param name="before">0:今日 1以上:何日前の結果</param>
	public void GetLeagueEventRanking(int leagueEventId, int fromRank, int toRank, Action<LeagueEventRankingDataDto> onSuccess, Action<SgApiErrorInfo> onFail, int before = 0)
	{
		Request<LeagueEventRankingDataDto>((ok, ng, retry, token) => UchihimeApiClient.GetLeagueEventRanking(leagueEventId, fromRank, toRank, ok, ng, before, retry, token), dto =>
		{
			// before 0 stores today's result; any other value goes to the past slot.
			if (before == 0)
			{
				DataManager.Instance.LeagueEventRankingData = dto;
			}
			else
			{
				DataManager.Instance.LeagueEventRankingPastData = dto;
			}
			onSuccess(dto);
		}, onFail);
	}

	/// <param name="before">0:今日 1以上:何日前の結果</param>
	public void GetLeagueEventRankingSelf(int leagueEventId, int limit, Action<LeagueEventRankingSelfDataDto> onSuccess, Action<SgApiErrorInfo> onFail, int before = 0)
	{
		Request<LeagueEventRankingSelfDataDto>((ok, ng, retry, token) => UchihimeApiClient.GetLeagueEventRankingSelf(leagueEventId, limit, ok, ng, before, retry, token), dto =>
		{
			if (before == 0)
			{
				DataManager.Instance.LeagueEventRankingSelfData = dto;
			}
			else
			{
				DataManager.Instance.LeagueEventRankingSelfPastData = dto;
			}
			onSuccess(dto);
		}, onFail);
	}

	/// <summary>
	/// ランキングポイントアップのアイテムを使う
	/// </summary>
	public void ItemUseRankingPointUp(Action onSuccess, Action<SgApiErrorInfo> onFail)
	{
		// Uses one RANKING_POINT_UP item; onSuccess may be null.
		int itemId = DataManager.GetItemId(GameDefine.ItemType.RANKING_POINT_UP);
		Request<ItemUseDto>((ok, ng, retry, token) => UchihimeApiClient.ItemUse(itemId, 1, ok, ng, retry, token), dto =>
		{
			DataManager.GetUserStatus().SetItems(dto.items);
			if (dto.activeItemEffect != null)
			{
				DataManager.GetUserStatus().SetActiveItemEffectTime(dto.activeItemEffect.itemId, dto.activeItemEffect.endTime);
			}
			DataManager.SaveUserStatus();
			if (onSuccess != null)
			{
				onSuccess();
			}
		}, onFail);
	}

	#endregion

	#region ポスト・ミッション・交換・シェア

	/// <summary>
	/// ポスト一覧 (キャッシュがあればそれを返す)
	/// </summary>
	public void GetPostList(Action<List<PostItemInfo>> onSuccess, Action<SgApiErrorInfo> onFail)
	{
		PostListDto cache = CacheManager.Instance.Get(CacheManager.CacheKey.POST) as PostListDto;
		if (cache != null)
		{
			// A cached list skips the request, so the post count and the latest post are updated
			// only on a real fetch.
			onSuccess(cache.post);
			return;
		}
		Request<PostListDto>(UchihimeApiClient.GetPostList, dto =>
		{
			CacheManager.Instance.Add(CacheManager.CacheKey.POST, dto, POST_CACHE_SEC);
			DataManager.SetPostCt(dto.post == null ? 0 : dto.post.Count);
			DataManager.SetLatestPost(dto.post);
			onSuccess(dto.post);
		}, onFail);
	}

	public void PostPull(long postId, Action<PostPullDto> onSuccess, Action<SgApiErrorInfo> onFail)
	{
		Request<PostPullDto>((ok, ng, retry, token) => UchihimeApiClient.PostPull(postId, ok, ng, retry, token), dto =>
		{
			CacheManager.Instance.Remove(CacheManager.CacheKey.POST);
			DataManager.AddItem(dto.giftItem);
			DataManager.AddHime(dto.giftHimeList);
			// The count drops by one but never below 0.
			DataManager.SetPostCt(Math.Max(0, DataManager.GetPostCt() - 1));
			DataManager.SaveUserStatus();
			onSuccess(dto);
		}, onFail);
	}

	public void SerialInput(string serialCode, int retryCount, Action<List<PostItemInfo>> onSuccess, Action<SgApiErrorInfo> onFail)
	{
		Request<PostListDto>((ok, ng, retry, token) => UchihimeApiClient.SerialInput(serialCode, retryCount, ok, ng, retry, token), dto =>
		{
			CacheManager.Instance.Remove(CacheManager.CacheKey.POST);
			onSuccess(dto.post);
		}, onFail);
	}

	public void AppReviewComp(Action<List<PostItemInfo>> onSuccess, Action<SgApiErrorInfo> onFail)
	{
		Request<PostListDto>(UchihimeApiClient.AppReviewComp, dto =>
		{
			CacheManager.Instance.Remove(CacheManager.CacheKey.POST);
			onSuccess(dto.post);
		}, onFail);
	}

	public void GetMissionHistory(Action<UserMissionHistoryList> onSuccess, Action<SgApiErrorInfo> onFail)
	{
		Request<UserMissionHistoryList>(UchihimeApiClient.GetMissionHistory, dto =>
		{
			DataManager.GetUserStatus().SetMissionHistory(dto.missionHistory);
			onSuccess(dto);
		}, onFail);
	}

	public void MissionIncentiveReceive(int missionId, Action<MissionIncentiveReceiveDto> onSuccess, Action<SgApiErrorInfo> onFail)
	{
		Request<MissionIncentiveReceiveDto>((ok, ng, retry, token) => UchihimeApiClient.MissionIncentiveReceive(missionId, ok, ng, retry, token), dto =>
		{
			DataManager.GetUserStatus().SetMissionHistory(dto.missionHistory);
			CacheManager.Instance.Remove(CacheManager.CacheKey.POST);
			DataManager.SaveUserStatus();
			onSuccess(dto);
		}, onFail);
	}

	public void ExchangeIncentiveReceive(int exchangeId, Action<ExchangeIncentiveReceiveDto> onSuccess, Action<SgApiErrorInfo> onFail)
	{
		Request<ExchangeIncentiveReceiveDto>((ok, ng, retry, token) => UchihimeApiClient.ExchangeIncentiveReceive(exchangeId, ok, ng, retry, token), dto =>
		{
			DataManager.GetUserStatus().SetItems(dto.items);
			DataManager.GetUserStatus().SetExchangeHistory(dto.itemExchangeHistory);
			CacheManager.Instance.Remove(CacheManager.CacheKey.POST);
			DataManager.SaveUserStatus();
			onSuccess(dto);
		}, onFail);
	}

	public void GetShareHistoryList(Action<UserSNSPostIncentiveHistoryList> onSuccess, Action<SgApiErrorInfo> onFail)
	{
		Request<UserSNSPostIncentiveHistoryList>(UchihimeApiClient.GetShareHistoryList, dto =>
		{
			DataManager.GetUserStatus().SetSNSPostIncentiveHistory(dto.shareHistory);
			onSuccess(dto);
		}, onFail);
	}

	public void ShareIncentiveReceive(int shareId, Action<UserSNSPostIncentiveHistoryDto> onSuccess, Action<SgApiErrorInfo> onFail)
	{
		Request<UserSNSPostIncentiveHistoryDto>((ok, ng, retry, token) => UchihimeApiClient.ShareIncentiveReceive(shareId, ok, ng, retry, token), dto =>
		{
			DataManager.GetUserStatus().SetSNSPostIncentiveHistory(dto.shareHistory);
			if (dto.shareItem != null)
			{
				DataManager.AddItem(dto.shareItem);
			}
			if (dto.cost != null)
			{
				DataManager.ChangeCost(dto.cost);
			}
			DataManager.SaveUserStatus();
			onSuccess(dto);
		}, onFail);
	}

	#endregion

	#region 課金・月の欠片

	/// <summary>
	/// 課金通貨の所持数を取得して反映
	/// </summary>
	public void PaymentUserDataGet(Action<PaymentPointDto> onSuccess, Action<SgApiErrorInfo> onFail)
	{
		Request<PaymentPointDto>(UchihimeApiClient.PaymentUserDataGet, dto =>
		{
			// The balance is purchased plus granted, e.g. 100 and 20 give 120.
			DataManager.SetRealMoney(dto.purchased + dto.grant);
			DataManager.SaveUserStatus();
			onSuccess(dto);
		}, onFail);
	}

	/// <summary>
	/// ストアで購入した分をゲームに反映
	/// </summary>
	public void PaymentBonusAdd(ShopTransactionData shopTransactionData, Action<PaymentPointDto> onSuccess, Action<SgApiErrorInfo> onFail)
	{
		Request<PaymentPointDto>((ok, ng, retry, token) => UchihimeApiClient.PaymentBonusAdd(shopTransactionData, ok, ng, retry, token), dto =>
		{
			// Only the exchange count is updated from this response.
			DataManager.AddExchangeCount(dto);
			onSuccess(dto);
		}, onFail);
	}

	public void MoonPieceUserDataGet(Action<MoonPiecePointDto> onSuccess, Action<SgApiErrorInfo> onFail)
	{
		Request<MoonPiecePointDto>(UchihimeApiClient.MoonPieceUserDataGet, dto =>
		{
			DataManager.SetMoonPiece(dto.possession);
			onSuccess(dto);
		}, onFail);
	}

	public void PaymentQuestContinue(Action onSuccess, Action<SgApiErrorInfo> onFail)
	{
		// Area, stage and quest key are read each time the decrease request is sent, including
		// retries.
		Pay<PayDecreaseContinueDto>(UchihimeApiClient.GetQuestContinueURLPart(), 0, 0, (paymentId, ok, ng, retry, token) => UchihimeApiClient.PaymentQuestContinue(paymentId, DataManager.GetQuestAreaId(), DataManager.GetQuestStageId(), DataManager.GetQuestStatus().questKey, ok, ng, retry, token), dto => onSuccess(), onFail);
	}

	public void MoonPieceQuestContinue(Action onSuccess, Action<SgApiErrorInfo> onFail)
	{
		Request<UseMoonPieceContinueDto>((ok, ng, retry, token) => UchihimeApiClient.MoonPieceQuestContinue(DataManager.GetQuestAreaId(), DataManager.GetQuestStageId(), DataManager.GetQuestStatus().questKey, ok, ng, retry, token), dto =>
		{
			DataManager.SetMoonPiece(dto.moonPiece);
			onSuccess();
		}, onFail);
	}

	public void PaymentQuestCostRecovery(Action onSuccess, Action<SgApiErrorInfo> onFail)
	{
		Pay<PayDecreaseCostRecoveryDto>(UchihimeApiClient.GetCostRecoveryURLPart(), 0, 0, UchihimeApiClient.PaymentQuestCostRecovery, dto =>
		{
			// No save here: Pay saves the user status after this callback returns.
			DataManager.ChangeCost(dto.cost);
			onSuccess();
		}, onFail);
	}

	public void MoonPieceQuestCostRecovery(Action onSuccess, Action<SgApiErrorInfo> onFail)
	{
		Request<UseMoonPieceCostRecoveryDto>(UchihimeApiClient.MoonPieceQuestCostRecovery, dto =>
		{
			// The moon piece paths go through a plain Request, so they save the user status
			// themselves.
			DataManager.SetMoonPiece(dto.moonPiece);
			DataManager.ChangeCost(dto.cost);
			DataManager.SaveUserStatus();
			onSuccess();
		}, onFail);
	}

	public void PaymentHimeBoxExpansion(Action onSuccess, Action<SgApiErrorInfo> onFail)
	{
		Pay<PayDecreaseHimeExpansionDto>(UchihimeApiClient.GetHimeBoxExpansionURLPart(), 0, 0, UchihimeApiClient.PaymentHimeBoxExpansion, dto =>
		{
			DataManager.SetMaxHimeCt(dto.maxHimeCt);
			onSuccess();
		}, onFail);
	}

	public void MoonPieceHimeBoxExpansion(Action onSuccess, Action<SgApiErrorInfo> onFail)
	{
		Request<UseMoonPieceHimeExpansionDto>(UchihimeApiClient.MoonPieceHimeBoxExpansion, dto =>
		{
			DataManager.SetMoonPiece(dto.moonPiece);
			DataManager.SetMaxHimeCt(dto.maxHimeCt);
			DataManager.SaveUserStatus();
			onSuccess();
		}, onFail);
	}

	public void PaymentFollowExpansion(Action onSuccess, Action<SgApiErrorInfo> onFail)
	{
		Pay<PayDecreaseFollowExpansionDto>(UchihimeApiClient.GetFollowExpansionURLPart(), 0, 0, UchihimeApiClient.PaymentFollowExpansion, dto =>
		{
			DataManager.SetMaxFollowCt(dto.maxFollowCt);
			onSuccess();
		}, onFail);
	}

	public void MoonPieceFollowExpansion(Action onSuccess, Action<SgApiErrorInfo> onFail)
	{
		Request<UseMoonPieceFollowExpansionDto>(UchihimeApiClient.MoonPieceFollowExpansion, dto =>
		{
			DataManager.SetMoonPiece(dto.moonPiece);
			DataManager.SetMaxFollowCt(dto.maxFollowCt);
			DataManager.SaveUserStatus();
			onSuccess();
		}, onFail);
	}

	public void PaymentShopBuyItem(int shopId, Action onSuccess, Action<SgApiErrorInfo> onFail)
	{
		Pay<PayDecreaseShopBuyItemDto>(UchihimeApiClient.GetShopBuyItemURLPart(), 0, shopId, (paymentId, ok, ng, retry, token) => UchihimeApiClient.PaymentShopBuyItem(paymentId, shopId, ok, ng, retry, token), dto =>
		{
			foreach (UserItemData item in dto.buyItem)
			{
				// Each bought item is added to the user status by id and count.
				DataManager.GetUserStatus().AddItem(item.id, item.num);
			}
			onSuccess();
		}, onFail);
	}

	public void PaymentLeagueLifeRecovery(Action onSuccess, Action<SgApiErrorInfo> onFail)
	{
		Pay<PayDecreaseLeagueLifeRecoveryDto>(UchihimeApiClient.GetLeagueLifeRecoveryURLPart(), 0, 0, UchihimeApiClient.PaymentLeagueLifeRecovery, dto =>
		{
			// Sets the league cost from the response; Pay then saves it.
			DataManager.GetUserStatus().league.leagueCost = dto.leagueCost;
			onSuccess();
		}, onFail);
	}

	public void MoonPieceLeagueLifeRecovery(Action onSuccess, Action<SgApiErrorInfo> onFail)
	{
		Request<UseMoonPieceLeagueLifeRecoveryDto>(UchihimeApiClient.MoonPieceLeagueLifeRecovery, dto =>
		{
			DataManager.SetMoonPiece(dto.moonPiece);
			DataManager.GetUserStatus().league.leagueCost = dto.leagueCost;
			DataManager.SaveUserStatus();
			onSuccess();
		}, onFail);
	}

	#endregion
}
