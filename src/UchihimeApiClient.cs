/*
 * Client for the game server's HTTP API, kept alive across scenes as a single Unity object. Each
 * public static method forwards to an instance method on Instance. That method fills a parameter
 * dictionary, builds headers with CreateHeader and passes both to _Request with a response type
 * and a protocol. _Request adds shared body fields (app version, device type, device token, root
 * state, request token, user id), times the call, logs it, updates the maintenance flag and then
 * calls the caller's onSuccess or onFail. CreateHeader also sets _sessionKey and _sessionNo, which
 * the Encrypt and Decrypt overrides read; every API method builds its header before calling
 * _Request. The Make*URL builders join fixed relative paths to GameDefine.APP_SERVER_DOMAIN.
 */
using JsonFx.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;

/// <summary>
/// Derives from SgApiClient and overrides Awake plus the compression, encryption, error-decryption
/// and JSON hooks near the end of the class; the transport itself is the base Request method, which
/// _Request wraps.
/// </summary>
public class UchihimeApiClient : SgApiClient
{
	#region private

	/// <summary>
	/// Only CreateHeader writes this. It holds the current game token, the gToken passed to
	/// UserTicket, or null when a header is built with keyFlg false. Encrypt and Decrypt pass it to
	/// UhihimeCryptManager.CreateAPICrypt on every call.
	/// </summary>
	private string  _sessionKey;	// APIのX-REQUEST-SIGN値用のキー
	/// <summary>
	/// CreateHeader sets this to AccountManager.GetUserId(), or to 0 when a load ticket is
	/// supplied. Besides keying the crypt, _Request copies it into the body as userId unless the
	/// caller already set that key.
	/// </summary>
	private ulong   _sessionNo;		// APIのX-REQUEST-SIGN値用の値
	
	/// <summary>
	/// Only the two callbacks inside _Request write this flag, so it always describes whichever
	/// request finished last, whatever endpoint that was.
	/// </summary>
	private bool _systemMaintenance = false;	//メンテナンス中フラグ。メンテナンスエラー時にtrue。通信成功時にfalse。

	/// <summary>
	/// Fifteen seconds, passed as timeoutSec by registration, user update, Parrot connect and
	/// exchange, ticket, user status, master data, quest start, asset and item use. Every other
	/// call leaves timeoutSec at _Request's default of 0, and the base transport decides what 0
	/// means.
	/// </summary>
	private float _longTimeoutSec = 15f;

	#endregion private

	/// <summary>
	/// The constructor does nothing; the singleton is wired up in Awake through SetupInstance.
	/// </summary>
	public UchihimeApiClient()
	{
	}

	/// <summary>
	/// True only when the last completed request failed with ApiErrorType.SYSTEM_MAINTENANCE. A
	/// success or any other error type sets it back to false, and it starts false before any
	/// request finishes.
	/// </summary>
	protected bool _IsSystemMaintenance()
	{
		return _systemMaintenance;
	}

	/// <summary>
	/// Returns false for every apiName, null included; the argument is never read.
	/// </summary>
	public bool IsDebug(string apiName = null)
	{
		return false;
	}
	/// <summary>
	/// Same as IsDebug: a constant false that ignores apiName.
	/// </summary>
	public bool IsDebugError(string apiName = null)
	{
		return false;
	}

	#region Singleton
	/// <summary>
	/// Set once, by SetupInstance during Awake, and kept for the object's lifetime. Every static
	/// API method below dereferences it, so calling any of them before the first instance has woken
	/// throws a NullReferenceException.
	/// </summary>
	public static UchihimeApiClient Instance { get; private set; }
	#endregion Singleton

	#region API

	/// <summary>
	/// ユーザー登録／ログイン
	/// </summary>
	/// <param name="gToken">GToken</param>
	/// <param name="onSuccess">リクエスト成功</param>
	/// <param name="onFail">リクエスト失敗</param>
	/// <param name="token">リクエストトークン</param>
	public static void Connect(
		string gToken,
		Action<UserConnectDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		// Forwards to _Connect, which sends gToken under the key gtz, adds the device token when
		// one exists and uses the default timeout rather than _longTimeoutSec.
		Instance._Connect(gToken, onSuccess, onFail, retry, token);
	}

	public static void UserRegist(
		Action<UserRegistDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		// _UserRegist builds its header without a session key, sends any stored uukey and saves
		// the uukey the server returns before passing the dto on.
		Instance._UserRegist(onSuccess, onFail, retry, token);
	}

	/// <summary>
	/// ユーザーのニックネームを更新
	/// </summary>
	/// <param name="name">ニックネーム</param>
	/// <param name="onSuccess">リクエスト成功</param>
	/// <param name="onFail">リクエスト失敗</param>
	/// <param name="token">リクエストトークン</param>
	public static void UserUpdate(
		string name,
        string birth,
		Action onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		// name is always sent after surrogate removal; birth is optional, and _UserUpdate drops it
		// when it is null or empty. onSuccess takes no arguments because the response body is
		// ignored.
		Instance._UserUpdate(name, birth, onSuccess, onFail, retry, token);
	}

	/// <summary>
	/// パロット連携取得
	/// </summary>
	/// <param name="onSuccess">リクエスト成功</param>
	/// <param name="onFail">リクエスト失敗</param>
	/// <param name="token">リクエストトークン</param>
	public static void ParrotConnect(
		bool init,
		Action<ParrotConnectDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		// init is written into the body only when true; false leaves the key out entirely instead
		// of sending false.
		Instance._ParrotConnect(init, onSuccess, onFail, retry, token);
	}

	/// <summary>
	/// パロット価値交換先取得
	/// </summary>
	/// <param name="onSuccess">リクエスト成功</param>
	/// <param name="onFail">リクエスト失敗</param>
	/// <param name="token">リクエストトークン</param>
	public static void ParrotExchange(
		Action<ParrotExchangeDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		// _ParrotExchange sends the Parrot user token and keys its header with the Lanrorio game
		// token instead of the Parrot one.
		Instance._ParrotExchange(onSuccess, onFail, retry, token);
	}

	/// <summary>
	/// AMEBA連携や機種変時のチケット取得→GToken取得
	/// </summary>
	/// <param name="one">ワンタイムパスワード</param>
	/// <param name="gtoken">GToken</param>
	/// <param name="onSuccess">リクエスト成功</param>
	/// <param name="onFail">リクエスト失敗</param>
	/// <param name="token">リクエストトークン</param>
	public static void UserTicket(
		string one,
		string gToken,
		Action<UserTicketDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		// one and gToken travel in the header, not the body. one becomes X-loadticket (which also
		// resets _sessionNo to 0), and gToken becomes the session key for this request.
		Instance._UserTicket(one, gToken, onSuccess, onFail, retry, token);
	}

	/// <summary>
	/// パロット通貨取得
	/// </summary>
	/// <param name="onSuccess">リクエスト成功</param>
	/// <param name="onFail">リクエスト失敗</param>
	/// <param name="token">リクエストトークン</param>
	public static void LoadUserStatus(
		Action<UserStatus> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		// The response is deserialized straight into UserStatus, with no Dto wrapper, from the
		// parrot/user/load path.
		Instance._LoadUserStatus(onSuccess, onFail, retry, token);
	}

	public static void GetMaster(UInt64 ver, GameDefine.LangType langType,
		Action<MasterDataDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token

	)
	{
		// _GetMaster asks for master data with withoutHime set to true, so hime entries must be
		// loaded through GetMasterHime.
		Instance._GetMaster(ver, langType, onSuccess, onFail, retry, token);
	}

	public static void GetMasterHime(UInt64 masterVer, List<int> ids,
		Action<UH.HimeInfoList> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		// Explicitly requests ResponseProtocolType.ProtocolBuffer. Most other calls pass JsonFx,
		// and _GetMaster and _AssetNew take their protocol from the Dto type. ids restricts which
		// hime records come back.
		Instance._GetMasterHime(masterVer, ids, onSuccess, onFail, retry, token);
	}

	/// <summary>
	/// マスターのTips
	/// </summary>
	/// <param name="onSuccess"></param>
	/// <param name="onFail"></param>
	/// <param name="token"></param>
	public static void GetMasterTips(
		Action<TipsDataDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token

	)
	{
		// No parameters of its own; the body carries only the shared fields that _Request adds.
		Instance._GetMasterTips(onSuccess, onFail, retry, token);
	}

	/// <summary>
	/// 進化アイテムマスター
	/// </summary>
	/// <param name="onSuccess"></param>
	/// <param name="onFail"></param>
	/// <param name="retry"></param>
	/// <param name="token"></param>
	public static void GetMasterEvolution(
		Action<EvolutionMaterialDataDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token

	)
	{
		// Same shape as GetMasterTips: an empty parameter dictionary and the default timeout.
		Instance._GetMasterEvolution(onSuccess, onFail, retry, token);
	}

	/// <summary>
	/// デイリーボーナス情報取得
	/// </summary>
	/// <param name="lastBonusDay">最終配布年月日</param>
	/// <param name="onSuccess"></param>
	/// <param name="onFail"></param>
	/// <param name="token"></param>
	public static void GetDailyData(ulong lastBonusDay,
		Action<DailyDataDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		// lastBonusDay is passed to the server unchanged; no date arithmetic happens on the client
		// side.
		Instance._GetDailyData(lastBonusDay, onSuccess, onFail, retry, token);
	}

	/// <summary>
	/// ポストリスト取得
	/// </summary>
	/// <param name="onSuccess">成功時コールバック</param>
	/// <param name="onFail">失敗時コールバック</param>
	/// <param name="token">リクエストトークン</param>
	public static void GetPostList(
		Action<PostListDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		// Body holds only the shared fields from _Request; the header is keyed with the Parrot
		// game token.
		Instance._GetPostList(onSuccess, onFail, retry, token);
	}

	/// <summary>
	/// シリアル入力
	/// </summary>
	/// <param name="serialCode">コード</param>
    /// <param name="retryCount">試行回数</param>
	/// <param name="onSuccess">成功時コールバック</param>
	/// <param name="onFail">失敗時コールバック</param>
	/// <param name="token">リクエストトークン</param>
	public static void SerialInput(
		string serialCode,
        int retryCount,
		Action<PostListDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		// retryCount is a body field read by the server. It is separate from retry, which _Request
		// hands to the base transport as its own retry setting.
		Instance._SerialInput(serialCode, retryCount, onSuccess, onFail, retry, token);
	}

	/// <summary>
	/// アプリレビュー完了通知
	/// </summary>
	/// <param name="onSuccess">成功時コールバック</param>
	/// <param name="onFail">失敗時コールバック</param>
	/// <param name="token">リクエストトークン</param>
	public static void AppReviewComp(
		Action<PostListDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		// Reuses PostListDto as its response type, the same type that SerialInput returns.
		Instance._AppReviewComp(onSuccess, onFail, retry, token);
	}

	/// <summary>
	/// 匿名メッセージを送信完了通知
	/// </summary>
	/// <param name="onSuccess">成功時コールバック</param>
	/// <param name="onFail">失敗時コールバック</param>
	/// <param name="token">リクエストトークン</param>
	public static void FriendInviteComp(
		Action<UserMissionHistoryList> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		// The response type is the mission history list, the same type GetMissionHistory returns,
		// so one handler can consume either.
		Instance._FriendInviteComp(onSuccess, onFail, retry, token);
	}

	/// <summary>
	/// 運営ポスト受け取り
	/// </summary>
	/// <param name="postId">運営ポストID</param>
	/// <param name="onSuccess">成功時コールバック</param>
	/// <param name="onFail">失敗時コールバック</param>
	/// <param name="token">リクエストトークン</param>
	public static void PostPull(
		Int64 postId,
		Action<PostPullDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		// Sends a single postId. PostPulls sends a list to a separate endpoint, post/pulls.
		Instance._PostPull(postId, onSuccess, onFail, retry, token);
	}

	/// <summary>
	/// 運営ポスト一括受け取り
	/// </summary>
	/// <param name="postIdList">運営ポストIDリスト</param>
	/// <param name="onSuccess">成功時コールバック</param>
	/// <param name="onFail">失敗時コールバック</param>
	/// <param name="token">リクエストトークン</param>
	public static void PostPulls(
		List<Int64> postIdList,
		Action<PostPullsDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		// The whole list is serialized under postIdList; null is put into the body as is.
		Instance._PostPulls(postIdList, onSuccess, onFail, retry, token);
	}

	/// <summary>
	///アイテム交換のインセンティブを受け取り
	/// </summary>
	/// <param name="exchangeId">交換順番ID</param>
	/// <param name="onSuccess">成功時コールバック</param>
	/// <param name="onFail">失敗時コールバック</param>
	/// <param name="token">リクエストトークン</param>
	public static void ExchangeIncentiveReceive(int exchangeId,
		Action<ExchangeIncentiveReceiveDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		// exchangeId is sent as an int to item/exchange.
		Instance._ExchangeIncentiveReceive(exchangeId, onSuccess, onFail, retry, token);
	}

	/// <summary>
	///ミッションインセンティブを受け取り
	/// </summary>
	/// <param name="missionId">ミッションID</param>
	/// <param name="onSuccess">成功時コールバック</param>
	/// <param name="onFail">失敗時コールバック</param>
	/// <param name="token">リクエストトークン</param>
	public static void MissionIncentiveReceive(int missionId,
		Action<MissionIncentiveReceiveDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		// missionId goes to mission/incentive/receive with the default header and timeout.
		Instance._MissionIncentiveReceive(missionId, onSuccess, onFail, retry, token);
	}

	/// <summary>
	/// ミッション履歴取得
	/// </summary>
	/// <param name="onSuccess"></param>
	/// <param name="onFail"></param>
	/// <param name="token">リクエストトークン</param>
	public static void GetMissionHistory(
		Action<UserMissionHistoryList> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		// Empty body apart from the shared fields; the result shares its type with
		// FriendInviteComp.
		Instance._GetMissionHistory(onSuccess, onFail, retry, token);
	}



	/// <summary>
	/// クエスト開始
	/// </summary>
	/// <param name="guestOpenId">ゲストオープンID</param>
	/// <param name="guestHimeId">ゲストの姫ID</param>
	/// <param name="guestHimeIndexNumber">ゲストのindexNumber</param>
	/// <param name="areaId">エリアID</param>
	/// <param name="stageId">ステージID</param>
	/// <param name="activeDeckId">アクティブデックID</param>
	/// <param name="onSuccess">正常コールバック</param>
	/// <param name="onFail">異常コールバック</param>
	/// <param name="token">リクエストトークン</param>
	public static void StartQuest(
		UInt64 guestOpenId,
		int guestHimeId,
		int guestHimeIndexNumber,
		int areaId,
		int stageId,
		int activeDeckId,
		List<UseItemDataDto> useItem,
		Action<QuestDataDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		// Seven values plus the callbacks go through. guestHimeIndexNumber is sent under the key
		// indexNumber, and useItem is omitted when null or empty.
		Instance._StartQuest(guestOpenId, guestHimeId, guestHimeIndexNumber, areaId, stageId, activeDeckId, useItem,
		onSuccess, onFail, retry, token);
	}


	public static void GetNovelList(
			Action<NovelListDto> onSuccess,
			Action<SgApiErrorInfo> onFail,
			int retry,
			string token
			)
	{
		// No parameters; the body holds only _Request's shared fields.
		Instance._GetNovelList(onSuccess, onFail, retry, token);
	}

	public static void GetNovel(List<string> novel,
			Action<NovelInfoDto> onSuccess,
			Action<SgApiErrorInfo> onFail,
			int retry,
			string token
			)
	{
		// The list of novel keys is sent under the single key novelKey.
		Instance._GetNovel(novel, onSuccess, onFail, retry, token);
	}


    /// <summary>
    /// クエスト終了
    /// </summary>
    /// <param name="areaId">エリアID</param>
    /// <param name="stageId">ステージID</param>
    /// <param name="questResult">クエスト結果</param>
    /// <param name="tempQuest">一時データ：クエスト情報</param>
    /// <param name="tempLog">一時データ：ログ情報</param>
    /// <param name="tempReward">一時データ：報酬情報</param>
    /// <param name="onSuccess">正常コールバック</param>
    /// <param name="onFail">異常コールバック</param>
    public static void EndQuest(
		int areaId,
		int stageId,
		GameDefine.QuestResult questResult,
		ITempQuestStatus tempQuest,
		ITempQuestLog tempLog,
		ITempQuestReward tempReward,
		Action<QuestResultDataDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		// _EndQuest reads tempQuest.stage directly. tempQuest and its stage must be non-null, and
		// the battle list it picks must have at least one entry.
		Instance._EndQuest(areaId, stageId, questResult, tempQuest, tempLog, tempReward, onSuccess, onFail, retry, token);
	}

	/// <summary>
	/// ゲストの姫一覧取得
	/// </summary>
	/// <param name="onSuccess">成功時コールバック</param>
	/// <param name="onFail">失敗時コールバック</param>
	/// <param name="token">リクエストトークン</param>
	public static void GetGuestHimeList(
		Action<GuestHimeListDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		// Empty body; the result lists guest himes from follow/get/guest.
		Instance._GetGuestHimeList(onSuccess, onFail, retry, token);
	}

	/// <summary>
	/// フレンド申請を送る
	/// </summary>
	/// <param name="targetOpenId">対象のオープンID</param>
	/// <param name="onSuccess">成功時コールバック</param>
	/// <param name="onFail">失敗時コールバック</param>
	/// <param name="token">リクエストトークン</param>
	public static void Following(
		UInt64 targetOpenId,
		Action<NextGuestDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		// Following, UnFollow and ReleaseFollower share _SetFollow and differ only in the URL they
		// pass. Each sends targetOpenId and expects a NextGuestDto.
		Instance._SetFollow(Instance.MakeFollowingURL(), targetOpenId, onSuccess, onFail, retry, token);
	}

	/// <summary>
	/// フレンド申請を取消す
	/// </summary>
	/// <param name="targetOpenId">対象のオープンID</param>
	/// <param name="onSuccess">成功時コールバック</param>
	/// <param name="onFail">失敗時コールバック</param>
	/// <param name="token">リクエストトークン</param>
	public static void UnFollow(
		UInt64 targetOpenId,
		Action<NextGuestDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		// Same request as Following, sent to follow/unfollow.
		Instance._SetFollow(Instance.MakeUnFollowURL(), targetOpenId, onSuccess, onFail, retry, token);
	}

    /// <summary>
    /// フレンドを外す
    /// </summary>
    /// <param name="targetOpenId">対象のオープンID</param>
    /// <param name="onSuccess">成功時コールバック</param>
    /// <param name="onFail">失敗時コールバック</param>
    /// <param name="token">リクエストトークン</param>
    public static void ReleaseFollower(
		UInt64 targetOpenId,
		Action<NextGuestDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		// Same request as Following, sent to follow/release/follower.
		Instance._SetFollow(Instance.MakeReleaseFollowerURL(), targetOpenId, onSuccess, onFail, retry, token);
	}

	/// <summary>
	/// フレンド申請一覧を得る
	/// </summary>
	/// <param name="onSuccess">成功時コールバック</param>
	/// <param name="onFail">失敗時コールバック</param>
	/// <param name="token">リクエストトークン</param>
	public static void GetFollows(
		Action<FriendsStatus> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		// The response is deserialized into FriendsStatus directly, from follow/get/friends.
		Instance._GetFollows(onSuccess, onFail, retry, token);
	}

	/// <summary>
	/// ユーザー検索
	/// </summary>
	/// <param name="targetOpenId"></param>
	/// <param name="onSuccess"></param>
	/// <param name="onFail"></param>
	/// <param name="token"></param>
	public static void UserSearch(
		UInt64 targetOpenId,
		Action<UserSearchDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		// targetOpenId is sent as an unsigned 64-bit value to user/search.
		Instance._UserSearch(targetOpenId, onSuccess, onFail, retry, token);
	}

	#region add party 2019-11-19
	/// <summary>
	/// パーティ入れ替え V1
	/// </summary>
	/// <param name="partyHimeOrgId">姫の組織IDの配列</param>
	/// <param name="onSuccess"></param>
	/// <param name="onFail"></param>
	/// <param name="token"></param>
	public static void PartyReplace(
		List<int> partyHimeOrgId,
		Action<SimpleDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		// V1 overload: a flat list of hime ids goes to party/replace1. Overload resolution picks
		// between the two PartyReplace methods by the type of the first argument.
		Instance._PartyReplace(partyHimeOrgId, onSuccess, onFail, retry, token);
	}

	/// <summary>
	/// パーティ入れ替え V2
	/// </summary>
	/// <param name="activeDeckId">アクティブデック</param>
	/// <param name="decks">デックリスト</param>
	/// <param name="onSuccess"></param>
	/// <param name="onFail"></param>
	/// <param name="token"></param>
	public static void PartyReplace(
		int activeDeckId,
		List<UserDeckStatus> decks,
		Action<SimpleDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		// V2 overload: the active deck id plus the full deck list go to party/replace2.
		Instance._PartyReplace(activeDeckId, decks, onSuccess, onFail, retry, token);
	}

	/// <summary>
	/// 姫をレベルアップする
	/// </summary>
	/// <param name="baseOrgId">基本姫組織ID</param>
	/// <param name="mtrlOrgIds">素材姫組織IDリスト</param>
	/// <param name="onSuccess"></param>
	/// <param name="onFail"></param>
	/// <param name="token"></param>
	public static void HimeLevelUp(
		int baseOrgId,
		List<int> mtrlOrgIds,
		Action<HimeLevelUpDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		// baseOrgId and the material id list go to hime/levelup unchanged.
		Instance._HimeLevelUp(baseOrgId, mtrlOrgIds, onSuccess, onFail, retry, token);
	}

	/// <summary>
	/// 姫を進化させる
	/// </summary>
	/// <param name="baseOrgId">基本姫組織ID</param>
	/// <param name="mtrlOrgIds">素材姫組織IDリスト</param>
	/// <param name="revMstId">進化先姫マスタID</param>
	/// <param name="onSuccess"></param>
	/// <param name="onFail"></param>
	/// <param name="token"></param>
	public static void HimeEvolution(
		int baseOrgId,
		List<int> mtrlOrgIds,
		int revMstId,
		Action<HimeUpdateDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		// Like HimeLevelUp, plus revMstId, sent to hime/evolution.
		Instance._HimeEvolution(baseOrgId, mtrlOrgIds, revMstId, onSuccess, onFail, retry, token);
	}

	/// <summary>
	/// 姫の能力強化合成をする
	/// </summary>
	/// <param name="baseOrgId">基本姫組織ID</param>
	/// <param name="mtrlOrgIds">素材姫組織IDリスト</param>
	/// <param name="abilityId">パラメータ選択（1:攻撃力、2:防御力、3:魔力、4:魔防力、5:素早さ、6:スキル、7:幸運）</param>
	/// <param name="overwriteAbilityIdList">強化ボーナスを上書きする能力IDリスト</param>
	/// <param name="forceFlg">合成成功フラグ（1:確定合成、0:通常合成）　※成功率低時の釣り合い用</param>
	/// <param name="onSuccess"></param>
	/// <param name="onFail"></param>
	/// <param name="token"></param>
	public static void HimeAbilityStrength(
		int baseOrgId,
		List<int> mtrlOrgIds,
		int abilityId,
		List<int> overwriteAbilityIdList,
		bool forceFlg,
		Action<HimeAbilityStrengthDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		// Five body fields are sent. forceFlg is a bool and is placed in the dictionary as a bool,
		// so JsonWriter decides how it is written.
		Instance._HimeAbilityStrength(baseOrgId, mtrlOrgIds, abilityId, overwriteAbilityIdList, forceFlg, onSuccess, onFail, retry, token);
	}

	/// <summary>
	/// 姫を売却する
	/// </summary>
	/// <param name="orgIds">基本姫組織ID</param>
	/// <param name="onSuccess"></param>
	/// <param name="onFail"></param>
	/// <param name="token"></param>
	public static void HimeSale(
		List<int> orgIds,
		Action<HimeSaleDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		// orgIds is the whole list being sold, sent under orgIds to hime/sale.
		Instance._HimeSale(orgIds, onSuccess, onFail, retry, token);
	}

    /// <summary>
    /// 姫のお気に入り登録
    /// </summary>
    /// <param name="inOrgIds">登録する姫組織IDリスト</param>
    /// <param name="outOrgIds">解除する姫組織IDリスト</param>
    /// <param name="onSuccess"></param>
    /// <param name="onFail"></param>
    /// <param name="retry"></param>
    /// <param name="token"></param>
    public static void HimeFav(
		List<int> inOrgIds,
		List<int> outOrgIds,
		Action<SimpleDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		// Both lists are always written, even when null or empty, so the server sees both keys on
		// every call.
		Instance._HimeFav(inOrgIds, outOrgIds, onSuccess, onFail, retry, token);
	}
	#endregion add party 2019-11-19

	#region add ranking 2020-01-27
	/// <summary>
	/// ランキング取得
	/// </summary>
	/// <param name="rankingId">ランキングID</param>
	/// <param name="fromRank">開始順位</param>
	/// <param name="toRank">終了順位</param>
	/// <param name="onSuccess"></param>
	/// <param name="onFail"></param>
	/// <param name="token"></param>
	public static void GetRanking(
		int rankingId,
		int fromRank,
		int toRank,
		Action<RankingDataDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		// fromRank and toRank are always sent as from and to; a rankingId of 0 or less is left
		// out.
		Instance._GetRanking(rankingId, fromRank, toRank, onSuccess, onFail, retry, token);
	}

	/// <summary>
	/// 自分のランキング取得
	/// </summary>
	/// <param name="rankingId">ランキングID</param>
	/// <param name="limit">上下の件数</param>
	/// <param name="onSuccess"></param>
	/// <param name="onFail"></param>
	/// <param name="token"></param>
	public static void GetRankingSelf(
		int rankingId,
		int limit,
		Action<RankingSelfDataDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		// Both rankingId and limit are optional and are left out when 0 or less.
		Instance._GetRankingSelf(rankingId, limit, onSuccess, onFail, retry, token);
	}
	#endregion add ranking 2020-01-27

	#region add ranking 2020-05-13
	/// <summary>
	/// スコアランキング取得
	/// </summary>
	/// <param name="areaId">エリアID</param>
	/// <param name="stageId">ステージID</param>
	/// <param name="onSuccess"></param>
	/// <param name="onFail"></param>
	/// <param name="retry"></param>
	/// <param name="token"></param>
	public static void GetFriendScoreRanking(
		int areaId,
		int stageId,
		Action<FriendScoreRankingDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		// areaId and stageId are each left out when 0 or less.
		Instance._GetFriendScoreRanking(areaId, stageId, onSuccess, onFail, retry, token);
	}
	#endregion add ranking 2020-05-13

	#region add league ranking 2021-02-01
	/// <summary>
	/// ランキング（リーグイベント）取得
	/// </summary>
	/// <param name="leagueEventId">リーグイベントのマスターID</param>
	/// <param name="fromRank">開始ランク反映数</param>
	/// <param name="toRank">初ラック反映数</param>
	/// <param name="onSuccess"></param>
	/// <param name="onFail"></param>
	/// <param name="retry"></param>
	/// <param name="token"></param>
	public static void GetLeagueEventRanking(
		int leagueEventId,
		int fromRank,
		int toRank,
		Action<LeagueEventRankingDataDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int before,
		int retry,
		string token
	)
	{
		// before is always sent. leagueEventId is left out when 0 or less, and from and to are
		// always present.
		Instance._GetLeagueEventRanking(leagueEventId,fromRank,toRank,onSuccess,onFail, before, retry , token);
	}
	
	/// <summary>
	/// 自分のランキング（リーグイベント）取得
	/// </summary>
	/// <param name="leagueEventId">リーグイベントのマスターID</param>
	/// <param name="limit">上下の件数</param>
	/// <param name="onSuccess"></param>
	/// <param name="onFail"></param>
	/// <param name="retry"></param>
	/// <param name="token"></param>
	public static void GetLeagueEventRankingSelf(
		int leagueEventId,
		int limit,
		Action<LeagueEventRankingSelfDataDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int before,
		int retry,
		string token
	)
	{
		// before is always sent; leagueEventId and limit are each left out when 0 or less.
		Instance._GetLeagueEventRankingSelf(leagueEventId, limit, onSuccess, onFail, before, retry, token);
	}
	#endregion add league ranking 2021-02-01

	#region add gacha

	public static void PaymentGachaDo(
		string paymentId,
		int gachaId,
		Action<PayDecreaseGachaDoDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		// paymentId and gachaId go to APP_SERVER_DOMAIN + "parrot/payment/gacha/do".
		Instance._PaymentGachaDo(paymentId, gachaId, onSuccess, onFail, retry, token);
	}

    public static void MoonPieceGachaDo(
		int gachaId,
		Action<UseMoonPieceGachaDoDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		// Only gachaId is sent; the path is APP_SERVER_DOMAIN + "moon/piece/gacha/do".
		Instance._MoonPieceGachaDo(gachaId, onSuccess, onFail, retry, token);
	}
	/// <summary>
	/// ガチャの抽選を切り替えます
	/// </summary>
	/// <param name="gachaId">ガチャID</param>
	/// <param name="onSuccess">成功時コールバック</param>
	/// <param name="onFail">失敗時コールバック</param>
	/// <param name="token">リクエストトークン</param>
	public static void GachaSheetChange(
		int gachaId,
		Action<GachaSheetChangeResultDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		// gachaId goes to the root-level gacha/sheet/change path, with no currency prefix.
		Instance._GachaSheetChange(gachaId,onSuccess,onFail,retry,token);
	}

	/// <summary>
	/// ガチャを実施します
	/// </summary>
	/// <param name="gachaId">ガチャID</param>
	/// <param name="playCt">10回抽選の場合は10、通常は0</param>
	/// <param name="onSuccess">成功時コールバック</param>
	/// <param name="onFail">失敗時コールバック</param>
	/// <param name="token">リクエストトークン</param>
	public static void GachaDo(
		int gachaId,
		int playCt,
		Action<GachaResultDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		// playCt of 0 or below leaves num out of the body; a value of 10 sends num=10. The path is
		// the root-level gacha/do.
		Instance._GachaDo(gachaId,playCt,onSuccess,onFail,retry,token);
	}

	#endregion add gacha

	#region add invitefriend
	/// <summary>
	/// 招待状況取得
	/// </summary>
	/// <param name="onSuccess"></param>
	/// <param name="onFail"></param>
	/// <param name="retry"></param>
	/// <param name="token"></param>
	public static void GetInviteStatus(
		Action<UserInviteFriendDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		// Empty body; the result is the invite status from invite/get/status.
		Instance._GetInviteStatus(onSuccess,onFail,retry,token);
	}

	/// <summary>
	/// 招待入力
	/// </summary>
	/// <param name="targetOpenId"></param>
	/// <param name="onSuccess"></param>
	/// <param name="onFail"></param>
	/// <param name="retry"></param>
	/// <param name="token"></param>
	public static void InviteInput(
		int targetOpenId,
		Action<UserInviteFriendDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		// targetOpenId is typed int here, while the follow and search calls use UInt64.
		Instance._InviteInput(targetOpenId,onSuccess,onFail,retry,token);
	}
	#endregion add invitefriend


	#region add share
	/// <summary>
	/// シェア情報一括取得
	/// </summary>
	/// <param name="onSuccess"></param>
	/// <param name="onFail"></param>
	/// <param name="retry"></param>
	/// <param name="token"></param>
	public static void GetShareHistoryList(
		Action<UserSNSPostIncentiveHistoryList> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		// Empty body; the whole share history list comes back in one response.
		Instance._GetShareHistoryList(onSuccess,onFail,retry,token);
	}

	/// <summary>
	/// シェア確定（インセンティブ受け取り）
	/// </summary>
	/// <param name="onSuccess"></param>
	/// <param name="onFail"></param>
	/// <param name="retry"></param>
	/// <param name="token"></param>
	public static void ShareIncentiveReceive(
		int shareId,
		Action<UserSNSPostIncentiveHistoryDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		// shareId is the only body field besides the shared ones.
		Instance._ShareIncentiveReceive(shareId,onSuccess,onFail,retry,token);
	}

	#endregion add share

	#region add paypoint

	/// <summary>
	/// storeの売り物ポイントのリストをもらう。掲示板など
	/// </summary>
	/// <param name="onSuccess"></param>
	/// <param name="onFail"></param>
	/// <param name="retry"></param>
	/// <param name="token"></param>
	public static void StoreItemListGet(
		Action<StoreItemListDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		// _StoreItemListGet passes a null body, and _Request replaces it with a fresh dictionary
		// before adding the shared fields.
		Instance._StoreItemListGet(onSuccess, onFail, retry, token);
	}

	public static void MoonPieceUserDataGet(
		Action<MoonPiecePointDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		// Null body; the path is APP_SERVER_DOMAIN + "moon/piece/user/data".
		Instance._MoonPieceUserDataGet(onSuccess, onFail, retry, token);
	}
	public static void PaymentUserDataGet(
		Action<PaymentPointDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		// Null body; the path is APP_SERVER_DOMAIN + "parrot/payment/user/data".
		Instance._PaymentUserDataGet(onSuccess, onFail, retry, token);
	}
	public static void PaymentBonusAdd(
		ShopTransactionData shopTransactionData,
		Action<PaymentPointDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		// Only masterId and provisionId of shopTransactionData are sent, as id and provisionId;
		// shopTransactionData must be non-null.
		Instance._PaymentBonusAdd(shopTransactionData, onSuccess, onFail, retry, token);
	}

	public static void PaymentCredit(
		string content,
		int gachaId,
		int shopId,
		Action<PayCreditDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		// content becomes a path segment in parrot/payment/{content}/credit. gachaId and shopId
		// are each sent only when positive.
		Instance._PaymentCredit(content, gachaId, shopId, onSuccess, onFail, retry, token);
	}
	#endregion add paypoint

	#region add paypoint_Payment_Api


	/// <summary>
	/// クエストコンティニュー
	/// </summary>
	/// <param name="areaId">エリアID</param>
	/// <param name="stageId">ステージID</param>
	/// <param name="questKey">セーブキー</param>
	/// <param name="onSuccess">正常コールバック</param>
	/// <param name="onFail">異常コールバック</param>
	public static void PaymentQuestContinue(
		string paymentId,
		int areaId,
		int stageId,
		string questKey,
		Action<PayDecreaseContinueDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		// Body is areaId, stageId and questKey plus paymentId; the path is
		// parrot/payment/quest/continue.
		Instance._PaymentQuestContinue(paymentId, areaId, stageId, questKey, onSuccess, onFail, retry, token);
	}

	/// <summary>
	/// クエストコンティニュー
	/// </summary>
	/// <param name="areaId">エリアID</param>
	/// <param name="stageId">ステージID</param>
	/// <param name="questKey">セーブキー</param>
	/// <param name="onSuccess">正常コールバック</param>
	/// <param name="onFail">異常コールバック</param>
	public static void MoonPieceQuestContinue(
		int areaId,
		int stageId,
		string questKey,
		Action<UseMoonPieceContinueDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		// Same body as PaymentQuestContinue without paymentId; the path is
		// moon/piece/quest/continue.
		Instance._MoonPieceQuestContinue(areaId, stageId, questKey, onSuccess, onFail, retry, token);
	}

	/// <summary>
	/// コスト回復
	/// \param	onSuccess	正常コールバック
	/// \param	onFail		異常コールバック
	/// </summary>
	public static void PaymentQuestCostRecovery(
		string paymentId,
		Action<PayDecreaseCostRecoveryDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		// paymentId is the only body field; the path is parrot/payment/cost/recovery.
		Instance._PaymentQuestCostRecovery(paymentId, onSuccess, onFail, retry, token);
	}
	/// <summary>
	/// コスト回復
	/// \param	onSuccess	正常コールバック
	/// \param	onFail		異常コールバック
	/// </summary>
	public static void MoonPieceQuestCostRecovery(
		Action<UseMoonPieceCostRecoveryDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		// Null body; the path is moon/piece/cost/recovery.
		Instance._MoonPieceQuestCostRecovery(onSuccess, onFail, retry, token);
	}
	/// <summary>
	/// クエストバッグ拡張
	/// </summary>
	/// <param name="onSuccess">このＡＰＩの成功時のイベント。ワールド画面遷移イベントを予想</param>
	/// <param name="onFail">このＡＰＩの失敗時のイベント</param>
	public static void PaymentHimeBoxExpansion(
		string paymentId,
		Action<PayDecreaseHimeExpansionDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		// paymentId only; the path is parrot/payment/hime/expansion.
		Instance._PaymentHimeBoxExpansion(paymentId, onSuccess, onFail, retry, token);
	}

	/// <summary>
	/// クエストバッグ拡張
	/// </summary>
	/// <param name="onSuccess">このＡＰＩの成功時のイベント。ワールド画面遷移イベントを予想</param>
	/// <param name="onFail">このＡＰＩの失敗時のイベント</param>
	public static void MoonPieceHimeBoxExpansion(
		Action<UseMoonPieceHimeExpansionDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		// Null body; the path is moon/piece/hime/expansion.
		Instance._MoonPieceHimeBoxExpansion(onSuccess, onFail, retry, token);
	}

	/// <summary>
	/// フォロー拡張
	/// </summary>
	/// <param name="onSuccess">このＡＰＩの成功時のイベント。ワールド画面遷移イベントを予想</param>
	/// <param name="onFail">このＡＰＩの失敗時のイベント</param>
	public static void PaymentFollowExpansion(
		string paymentId,
		Action<PayDecreaseFollowExpansionDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		// paymentId only; the path is parrot/payment/friends/expansion.
		Instance._PaymentFollowExpansion(paymentId, onSuccess, onFail, retry, token);
	}
	/// <summary>
	/// フォロー拡張
	/// </summary>
	/// <param name="onSuccess">このＡＰＩの成功時のイベント。ワールド画面遷移イベントを予想</param>
	/// <param name="onFail">このＡＰＩの失敗時のイベント</param>
	public static void MoonPieceFollowExpansion(
		Action<UseMoonPieceFollowExpansionDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		// Null body; the path is moon/piece/friends/expansion.
		Instance._MoonPieceFollowExpansion(onSuccess, onFail, retry, token);
	}

	/// <summary>
	/// 宝箱アイテム購入
	/// </summary>
	/// <param name="paymentId">有償ポイント消費識別ID</param>
	/// <param name="shopId">ショップ商品ID</param>
	/// <param name="onSuccess">このＡＰＩの成功時のイベント。ワールド画面遷移イベントを予想</param>
	/// <param name="onFail">このＡＰＩの失敗時のイベント</param>
	public static void PaymentShopBuyItem(
		string paymentId,
		int shopId,
		Action<PayDecreaseShopBuyItemDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		// paymentId and shopId go to parrot/payment/shop/buyItem. The instance method has no
		// access modifier, so it is private and callable only through this wrapper.
		Instance._PaymentShopBuyItem(paymentId, shopId, onSuccess, onFail, retry, token);
	}

	/// <summary>
	/// リーグライフ回復
	/// </summary>
	/// <param name="onSuccess">このＡＰＩの成功時のイベント。</param>
	/// <param name="onFail">このＡＰＩの失敗時のイベント</param>
	 public static void MoonPieceLeagueLifeRecovery(
		Action<UseMoonPieceLeagueLifeRecoveryDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		// Null body; the path is moon/piece/leagueCost/recovery.
		Instance._MoonPieceLeagueLifeRecovery(onSuccess, onFail, retry, token);
	}

	/// <summary>
	/// リーグライフ回復
	/// </summary>
	/// <param name="paymentId">有償ポイント消費識別ID</param>
	/// <param name="onSuccess">このＡＰＩの成功時のイベント。</param>
	/// <param name="onFail">このＡＰＩの失敗時のイベント</param>
	public static void PaymentLeagueLifeRecovery(
		string paymentId,
		Action<PayDecreaseLeagueLifeRecoveryDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		// paymentId only; the path is parrot/payment/leagueCost/recovery.
		Instance._PaymentLeagueLifeRecovery(paymentId, onSuccess, onFail, retry, token);
	}

	#endregion add paypoint_Payment_Api

	#region add asset
	/// <summary>
	/// サルベージアセット取得
	/// </summary>
	/// <param name="ver"></param>
	/// <param name="onSuccess"></param>
	/// <param name="onFail"></param>
	/// <param name="retry"></param>
	/// <param name="token"></param>
	public static void AssetNew(UInt64 ver,
		Action<AssetNewDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		// ver is sent as dbId beside the client and platform constants from GameDefine, using
		// _longTimeoutSec.
		Instance._AssetNew(ver,onSuccess,onFail,retry,token);
	}

	#endregion add asset
	#region add item
	
	/// <summary>
	/// アイテム使用
	/// </summary>
	/// <param name="itemId"></param>
	/// <param name="useCount"></param>
	/// <param name="onSuccess"></param>
	/// <param name="onFail"></param>
	/// <param name="retry"></param>
	/// <param name="token"></param>
	public static void ItemUse(int itemId,int useCount,
		Action<ItemUseDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		// itemId and useCount go to item/use with _longTimeoutSec.
		Instance._ItemUse(itemId,useCount,onSuccess,onFail,retry,token);
	}
	#endregion add item

	#endregion API

	#region override
	/// <summary>
	/// base.Awake runs before SetupInstance, so even a duplicate that is about to be destroyed
	/// completes the base class's initialization first.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		SetupInstance();
	}
	#endregion override

	#region method

	/// <summary>
	/// 初期処理
	/// </summary>
	protected virtual void SingletonAwake()
	{
	}

	/// <summary>
	/// シングルトンのインスタンス設定
	/// </summary>
	private void SetupInstance()
	{
		// The first instance to wake is kept; a later one never replaces it.
		if (Instance == null)
		{
			Instance = this;
			// SingletonAwake runs only for the kept instance, after Instance is assigned and
			// before the object is marked to survive scene loads.
			SingletonAwake();
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			// A duplicate destroys its whole GameObject, not just this component, so any other
			// components on that object are removed too.
			Destroy(gameObject);
			UnityEngine.Debug.LogWarning(name + " is Singleton");
		}
	}

	#endregion method

	#region API method

	/// <summary>
	/// ユーザー登録・ログイン
	/// </summary>
	protected void _UserRegist(
		Action<UserRegistDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		// Request body for registration; the device model and the Parrot user token are always
		// present, whether or not they are null.
		Dictionary<string, object> param = new Dictionary<string, object>();

		// デバイスモデル値の設定
		param["osInfo"] = DeviceInfo.Model;
		param["parrotToken"] = NativePlatformManager.Instance.user_token;

		// A stored uukey is sent only when GetUnique returns an object and its uukey is non-empty;
		// otherwise the key is absent from the body.
		var uniqueInfo = UniqueDataWork.Instance.GetUnique();
		if (uniqueInfo != null)
		{
			if (!string.IsNullOrEmpty(uniqueInfo.uukey))
			{
				param["uukey"] = uniqueInfo.uukey;
			}
		}

		string frmId = null;
		// frmId is read from the native plugin on each call; the null assignment on the line above
		// is overwritten at once.
		frmId = UchihimePlugin.getFrmID();
		param["frmId"] = frmId;

		// keyFlg false means no session-key header, and CreateHeader sets _sessionKey to null, so
		// Encrypt and Decrypt receive a null key for this request.
		var header = CreateHeader(false, false);
		_Request<UserRegistDto>(
			ResponseProtocolType.JsonFx,
			retry,
			token,
			MakeUserRegistURL(),
			param,
			(dto) =>
			{
				// The returned uukey is saved before onSuccess runs, so the callback can already
				// read the new value. A null dto or an empty uukey leaves the stored value alone.
				if (dto != null && !string.IsNullOrEmpty(dto.uukey))
				{
					UniqueDataWork.Instance.SaveUnique(dto.uukey);
				}

				if (onSuccess != null)
				{
					onSuccess(dto);
				}
			},
			onFail,
			header,
			_longTimeoutSec
		);
	}

	/// <summary>
	/// ユーザーのニックネーム等を更新
	/// </summary>
	protected void _UserUpdate(
		string name,
        string birth,
        Action onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		Dictionary<string, object> param = new Dictionary<string, object>();
		// name passes through GameDefine.RemoveSurrogateString and is sent even when empty.
		param["name"] = GameDefine.RemoveSurrogateString(name);
        // birth is cleaned the same way but only when non-empty; otherwise the key is left out.
        if (string.IsNullOrEmpty(birth) == false)
        {
            param["birth"] = GameDefine.RemoveSurrogateString(birth);
        }
		var header = CreateHeader();
		// The response is parsed as EmptyDto and discarded; onSuccess gets no value.
		_Request<EmptyDto>(
			ResponseProtocolType.JsonFx,
			retry,
			token,
			MakeUserUpdateURL(),
			param,
			(dto) =>
			{
				if (onSuccess != null)
				{
					onSuccess();
				}
			},
			onFail,
			header,
			_longTimeoutSec
		);
	}

	/// <summary>
	/// パロット連携取得
	/// </summary>
	protected void _ParrotConnect(
			bool init,
			Action<ParrotConnectDto> onSuccess,
			Action<SgApiErrorInfo> onFail,
			int retry,
			string token
			)
	{
		Dictionary<string, object> param = new Dictionary<string, object>();
		// parrotToken and deviceToken are set here from NativePlatformManager. Because the
		// deviceToken key now exists, even with a null value, _Request skips its own device-token
		// lookup for this call.
		param["parrotToken"] = NativePlatformManager.Instance.user_token;
		param["deviceToken"] = NativePlatformManager.Instance.device_token;
		if (init)
		{
			// Only a true value is written; false and absence look the same to the server.
			param["init"] = true;
		}

		// keyFlg false: no session-key header, and _sessionKey is cleared to null.
		var header = CreateHeader(false);
		_Request<ParrotConnectDto>(
			ResponseProtocolType.JsonFx,
			retry,
			token,
			MakeParrotConnectURL(),
			param,
			onSuccess,
			onFail,
			header,
			_longTimeoutSec
		);
	}

	/// <summary>
	/// パロット価値交換
	/// </summary>
	protected void _ParrotExchange(
			Action<ParrotExchangeDto> onSuccess,
			Action<SgApiErrorInfo> onFail,
			int retry,
			string token
			)
	{
		Dictionary<string, object> param = new Dictionary<string, object>();
		param["parrotToken"] = NativePlatformManager.Instance.user_token;

		// lanrorioToken true makes CreateHeader take AccountManager.GetLanrorioGameToken as the
		// session key instead of the Parrot game token.
		var header = CreateHeader(true, true);
		_Request<ParrotExchangeDto>(
			ResponseProtocolType.JsonFx,
			retry,
			token,
			MakeParrotExchangeURL(),
			param,
			onSuccess,
			onFail,
			header,
			_longTimeoutSec
		);
	}

	/// <summary>
	/// ゲームへの接続
	/// </summary>
	protected void _Connect(
			string gToken,
			Action<UserConnectDto> onSuccess,
			Action<SgApiErrorInfo> onFail,
			int retry,
			string token
			)
	{
		Dictionary<string, object> param = new Dictionary<string, object>();
		// The game token is sent under the short key gtz.
		param["gtz"] = gToken;

		// Added only when non-empty. When it is missing, _Request asks UchihimeNotificatonService
		// again and again adds it only if non-empty.
		var deviceToken = UchihimeNotificatonService.GetDeviceToken();
		if (!string.IsNullOrEmpty(deviceToken))
		{
			param["deviceToken"] = deviceToken;
		}
		// Default header: keyed with the Parrot game token and carrying the account's user id as
		// _sessionNo.
		var header = CreateHeader();
		_Request<UserConnectDto>(
			ResponseProtocolType.JsonFx,
			retry,
			token,
			MakeConnectURL(),
			param,
			onSuccess,
			onFail,
			header
		);
	}

	/// <summary>
	/// チケット発行・GToken取得
	/// </summary>
	protected void _UserTicket(
			string one,
			string gToken,
			Action<UserTicketDto> onSuccess,
			Action<SgApiErrorInfo> onFail,
			int retry,
			string token
			)
	{
		// The body stays empty; everything this call needs is in the header.
		Dictionary<string, object> param = new Dictionary<string, object>();

		// Passing one sets X-loadticket and resets _sessionNo to 0, which also becomes the body's
		// userId. gToken replaces _sessionKey outright, so the lanrorioToken argument has no
		// effect here.
		var header = CreateHeader(true, true, one, gToken);
		_Request<UserTicketDto>(
			ResponseProtocolType.JsonFx,
			retry,
			token,
			MakeUserTicketURL(),
			param,
			onSuccess,
			onFail,
			header,
			timeoutSec: _longTimeoutSec
		);
	}

	/// <summary>
	/// パロット通貨取得
	/// </summary>
	/// <param name="onSuccess">成功時コールバック</param>
	/// <param name="onFail">失敗時コールバック</param>
	protected void _LoadUserStatus(
		Action<UserStatus> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		// Empty body; the result type is UserStatus from parrot/user/load.
		Dictionary<string, object> param = new Dictionary<string, object>();

		var header = CreateHeader();
		_Request<UserStatus>(
			ResponseProtocolType.JsonFx,
			retry,
			token,
			MakeLoadUserStatusURL(),
			param,
			onSuccess,
			onFail,
			header,
			_longTimeoutSec
		);
	}

	/// <summary>
	/// マスターデータ取得
	/// </summary>
	/// <param name="ver">データバージョン</param>
	protected void _GetMaster(
		UInt64 ver,
		GameDefine.LangType langType,
		Action<MasterDataDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		var url = MakeGetMasterURL();
		Dictionary<string, object> param = new Dictionary<string, object>();
		// ver is the client's current master data version, sent as an unsigned 64-bit number.
		param["ver"] = ver;
		// langType is an enum value placed in the dictionary directly; JsonWriter decides how it
		// is written.
		param["langType"] = langType;
		// Hime entries are excluded here; _GetMasterHime fetches them by id from its own endpoint.
		param["withoutHime"] = true;
		var header = CreateHeader();

		// The protocol comes from MasterDataDto.protocolType rather than being fixed in this
		// method.
		_Request<MasterDataDto>(
			MasterDataDto.protocolType,
			retry,
			token,
			url,
			param,
			onSuccess,
			onFail,
			header,
			_longTimeoutSec
		);
	}

	/// <summary>
	/// _GetMasterHime
	/// </summary>
	protected void _GetMasterHime(
		UInt64 masterVer,
		List<int> ids,
		Action<UH.HimeInfoList> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		Dictionary<string, object> param = new Dictionary<string, object>();
		// masterVer goes out under the same key, ver, that _GetMaster uses.
		param["ver"] = masterVer;
		param["ids"] = ids;

		var header = CreateHeader();

		// Uses the default timeout, unlike _GetMaster, which passes _longTimeoutSec.
		_Request<UH.HimeInfoList>(
			ResponseProtocolType.ProtocolBuffer,
			retry,
			token,
			MakeGetMasterHimeURL(),
			param,
			onSuccess,
			onFail,
			header
		);
	}

	/// <summary>
	/// マスターのTips一覧を取得
	/// </summary>
	protected void _GetMasterTips(
		Action<TipsDataDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		// Empty parameter dictionary; _Request fills in the shared fields.
		Dictionary<string, object> param = new Dictionary<string, object>();

		var header = CreateHeader();
		_Request<TipsDataDto>(
			ResponseProtocolType.JsonFx,
			retry,
			token,
			MakeGetMasterTipsURL(),
			param,
			onSuccess,
			onFail,
			header
		);
	}

	/// <summary>
	/// 進化アイテムのマスターを取得
	/// </summary>
	/// <param name="onSuccess"></param>
	/// <param name="onFail"></param>
	/// <param name="retry"></param>
	/// <param name="token"></param>
	protected void _GetMasterEvolution(
		Action<EvolutionMaterialDataDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		// Same shape as _GetMasterTips, differing only in URL and response type.
		Dictionary<string, object> param = new Dictionary<string, object>();

		var header = CreateHeader();
		_Request<EvolutionMaterialDataDto>(
			ResponseProtocolType.JsonFx,
			retry,
			token,
			MakeGetMasterEvolutionURL(),
			param,
			onSuccess,
			onFail,
			header
		);
	}

	/// <summary>
	/// デイリーボーナス情報を取得
	/// </summary>
	protected void _GetDailyData(ulong lastBonusDay,
		Action<DailyDataDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		var url = MakeGetDailyDataURL();
		Dictionary<string, object> param = new Dictionary<string, object>();
		// The value is sent under the same name, lastBonusDay.
		param["lastBonusDay"] = lastBonusDay;

		var header = CreateHeader();

		_Request<DailyDataDto>(
			ResponseProtocolType.JsonFx,
			retry,
			token,
			url,
			param,
			onSuccess,
			onFail,
			header
			);
	}

	/// <summary>
	/// ポストリスト取得
	/// </summary>
	/// <param name="onSuccess">成功時コールバック</param>
	/// <param name="onFail">失敗時コールバック</param>
	protected void _GetPostList(
		Action<PostListDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		// Empty body; the result is the post list from post/list.
		Dictionary<string, object> param = new Dictionary<string, object>();

		var header = CreateHeader();
		_Request<PostListDto>(
			ResponseProtocolType.JsonFx,
			retry,
			token,
			MakeGetPostListURL(),
			param,
			onSuccess,
			onFail,
			header
		);
	}

	/// <summary>
	/// シリアル入力
	/// </summary>
	/// <param name="serialCode">コード</param>
    /// <param name="retryCount">リトライ回数</param>
	/// <param name="onSuccess">成功時コールバック</param>
	/// <param name="onFail">失敗時コールバック</param>
	protected void _SerialInput(
		string serialCode,
        int retryCount,
		Action<PostListDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		Dictionary<string, object> param = new Dictionary<string, object>();
		param["serialCode"] = serialCode;
        // The caller's retryCount is sent for the server to read; it does not drive any
        // client-side retry.
        param["retryCount"] = retryCount;
		var header = CreateHeader();
		// An explicit 0 timeout and 0 timeout retry, the same values as _Request's defaults.
		_Request<PostListDto>(
			ResponseProtocolType.JsonFx,
			retry,
			token,
			MakeSerialInputURL(),
			param,
			onSuccess,
			onFail,
			header,
			0,
			0
		);
	}

	/// <summary>
	/// アプリレビュー完了通知
	/// </summary>
	/// <param name="onSuccess">成功時コールバック</param>
	/// <param name="onFail">失敗時コールバック</param>
	protected void _AppReviewComp(
		Action<PostListDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		Dictionary<string, object> param = new Dictionary<string, object>();

		var header = CreateHeader();
		// Same explicit zero timeout values as _SerialInput; the result type is PostListDto.
		_Request<PostListDto>(
			ResponseProtocolType.JsonFx,
			retry,
			token,
			MakeAppReviewCompURL(),
			param,
			onSuccess,
			onFail,
			header,
			0,
			0
		);
	}

/// <summary>
/// 招待のミッション達成通知
/// </summary>
/// <param name="onSuccess"></param>
/// <param name="onFail"></param>
protected void _FriendInviteComp(
	Action<UserMissionHistoryList> onSuccess,
	Action<SgApiErrorInfo> onFail,
	int retry,
	string token
)
{
	Dictionary<string, object> param = new Dictionary<string, object>();

	var header = CreateHeader();
	// Empty body with explicit zero timeouts; the result is the mission history list.
	_Request<UserMissionHistoryList>(
		ResponseProtocolType.JsonFx,
		retry,
		token,
		MakeFriendInviteCompURL(),
		param,
		onSuccess,
		onFail,
		header,
		0,
		0
	);
}

	/// <summary>
	/// 運営ポストを受け取る
	/// </summary>
	/// <param name="postId">受け取る運営ポストID</param>
	/// <param name="onSuccess">成功時コールバック</param>
	/// <param name="onFail">失敗時コールバック</param>
	protected void _PostPull(
		Int64 postId,
		Action<PostPullDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		var url = MakePostPullURL();
		Dictionary<string, object> param = new Dictionary<string, object>();
		// A single signed 64-bit id under postId.
		param["postId"] = postId;

		var header = CreateHeader();
		_Request<PostPullDto>(
			ResponseProtocolType.JsonFx,
			retry,
			token,
			url,
			param,
			onSuccess,
			onFail,
			header
		);
	}

	/// <summary>
	/// 運営ポストを一括受け取る
	/// </summary>
	/// <param name="postIdList">受け取る運営ポストIDリスト</param>
	/// <param name="onSuccess">成功時コールバック</param>
	/// <param name="onFail">失敗時コールバック</param>
	protected void _PostPulls(
		List<Int64> postIdList,
		Action<PostPullsDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		var url = MakePostPullsURL();
		Dictionary<string, object> param = new Dictionary<string, object>();
		// The list goes in under postIdList; an empty list is still sent.
		param["postIdList"] = postIdList;

		var header = CreateHeader();
		_Request<PostPullsDto>(
			ResponseProtocolType.JsonFx,
			retry,
			token,
			url,
			param,
			onSuccess,
			onFail,
			header
		);
	}

	/// <summary>
	///アイテム交換のインセンティブを受け取り
	/// </summary>
	/// <param name="exchangeId">交換順番ID</param>
	/// <param name="onSuccess">成功時コールバック</param>
	/// <param name="onFail">失敗時コールバック</param>
	protected void _ExchangeIncentiveReceive(int exchangeId,
		Action<ExchangeIncentiveReceiveDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		var url = MakeExchangeIncentiveReceiveURL();
		Dictionary<string, object> param = new Dictionary<string, object>();
		// exchangeId is always sent, with no range check.
		param["exchangeId"] = exchangeId;

		var header = CreateHeader();
		_Request<ExchangeIncentiveReceiveDto>(
			ResponseProtocolType.JsonFx,
			retry,
			token,
			url,
			param,
			onSuccess,
			onFail,
			header
		);
	}

	/// <summary>
	///ミッションインセンティブを受け取り
	/// </summary>
	/// <param name="missionId">ミッションID</param>
	/// <param name="onSuccess">成功時コールバック</param>
	/// <param name="onFail">失敗時コールバック</param>
	protected void _MissionIncentiveReceive(int missionId,
		Action<MissionIncentiveReceiveDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		var url = MakeMisionIncentiveReceiveURL();
		Dictionary<string, object> param = new Dictionary<string, object>();
		// The URL builder's name is spelled MakeMisionIncentiveReceiveURL; it returns
		// mission/incentive/receive.
		param["missionId"] = missionId;

		var header = CreateHeader();
		_Request<MissionIncentiveReceiveDto>(
			ResponseProtocolType.JsonFx,
			retry,
			token,
			url,
			param,
			onSuccess,
			onFail,
			header
		);
	}

	/// <summary>
	/// ミッション履歴取得
	/// </summary>
	/// <param name="onSuccess"></param>
	/// <param name="onFail"></param>
	protected void _GetMissionHistory(
		Action<UserMissionHistoryList> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		var url = MakeGetMissionHistoryURL();
		// No parameters besides the shared fields.
		Dictionary<string, object> param = new Dictionary<string, object>();

		var header = CreateHeader();
		_Request<UserMissionHistoryList>(
			ResponseProtocolType.JsonFx,
			retry,
			token,
			url,
			param,
			onSuccess,
			onFail,
			header
		);
	}

	/// <summary>
	/// クエスト開始
	/// </summary>
	/// <param name="guestOpenId">ゲストオープンID</param>
	/// <param name="guestHimeId">ゲストの姫ID</param>
	/// <param name="areaId">エリアID</param>
	/// <param name="stageId">ステージID</param>
	/// <param name="activeDeckId">アクティブデックID</param>
	/// <param name="onSuccess">正常コールバック</param>
	/// <param name="onFail">異常コールバック</param>
	protected void _StartQuest(
		UInt64 guestOpenId,
		int guestHimeId,
		int guestHimeIndexNumber,
		int areaId,
		int stageId,
		int activeDeckId,
		List<UseItemDataDto> useItem,
		Action<QuestDataDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		var url = MakeQuestStartURL();
		Dictionary<string, object> param = new Dictionary<string, object>();
		// Six values are always sent: guest open id, guest hime id, indexNumber, area, stage and
		// active deck.
		param["guestOpenId"] = guestOpenId;
		param["guestHimeId"] = guestHimeId;
		param["indexNumber"] = guestHimeIndexNumber;
		param["areaId"] = areaId;
		param["stageId"] = stageId;
		param["activeDeckId"] = activeDeckId;
		// A null list and an empty one both leave useItem out of the body.
		if (useItem != null && 0 < useItem.Count)
		{
			param["useItem"] = useItem;
		}

		var header = CreateHeader();
		// Uses _longTimeoutSec, unlike _EndQuest, which uses the default.
		_Request<QuestDataDto>(
			ResponseProtocolType.JsonFx,
			retry,
			token,
			url,
			param,
			onSuccess,
			onFail,
			header,
			_longTimeoutSec
		);
	}

	protected void _GetNovelList(
			Action<NovelListDto> onSuccess, 
			Action<SgApiErrorInfo> onFail,
			int retry, 
			string token
			)
	{
		var url = MakeGetNovelListURL();
		Dictionary<string, object> param = new Dictionary<string, object>();

		var header = CreateHeader();
		_Request<NovelListDto>(
			ResponseProtocolType.JsonFx,
			retry,
			token,
			url,
			param,
			onSuccess,
			onFail,
			header
		);
	}

	protected void _GetNovel(List<string> novel, 
			Action<NovelInfoDto> onSuccess, 
			Action<SgApiErrorInfo> onFail,
			int retry, 
			string token
			)
	{
		var url = MakeGetNovelURL();
		Dictionary<string, object> param = new Dictionary<string, object>();
		param["novelKey"] = novel;

		var header = CreateHeader();
		_Request<NovelInfoDto>(
			ResponseProtocolType.JsonFx,
			retry,
			token,
			url,
			param,
			onSuccess,
			onFail,
			header
		);
	}
	
    /// <summary>
    /// クエスト終了
    /// </summary>
    /// <param name="areaId">エリアID</param>
    /// <param name="stageId">ステージID</param>
    /// <param name="questResult">クエスト結果</param>
    /// <param name="tempQuest">一時データ：クエスト情報</param>
    /// <param name="tempLog">一時データ：ログ情報</param>
    /// <param name="tempReward">一時データ：報酬情報</param>
    /// <param name="onSuccess">正常コールバック</param>
    /// <param name="onFail">異常コールバック</param>
    protected void _EndQuest(
		int areaId,
		int stageId,
		GameDefine.QuestResult questResult,
		ITempQuestStatus tempQuest,
		ITempQuestLog tempLog,
		ITempQuestReward tempReward,
		Action<QuestResultDataDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		var url = MakeQuestEndURL();
		Dictionary<string, object> param = new Dictionary<string, object>();
		param["questResult"] = questResult;
		param["areaId"] = areaId;
		param["stageId"] = stageId;
		// questKey is read from tempQuest, so tempQuest must be non-null.
		param["questKey"] = tempQuest.questKey;
		// tempLog and tempReward are placed in the body whole and serialized by JsonWriter
		// together with the rest of the body.
		param["log"] = tempLog;
		param["reward"] = tempReward;

		// Without a boss encounter the rivals come from the last entry of battle; with one, from
		// the last entry of guerrillaBattle. Enumerable.Last throws InvalidOperationException on
		// an empty sequence.
		if(tempQuest.stage.encountBossFlg == false)
		{
			param["leagueRivals"] = tempQuest.stage.battle.Last().leagueRivals;
		}
		else
		{
			param["leagueRivals"] = tempQuest.stage.guerrillaBattle.Last().leagueRivals;
		}

		var header = CreateHeader();
		_Request<QuestResultDataDto>(
			ResponseProtocolType.JsonFx,
			retry,
			token,
			url,
			param,
			onSuccess,
			onFail,
			header
		);
	}

	/// <summary>
	/// ゲストの姫一覧を取得
	/// </summary>
	/// <param name="onSuccess">成功時コールバック</param>
	/// <param name="onFail">失敗時コールバック</param>
	protected void _GetGuestHimeList(
		Action<GuestHimeListDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		// Empty body; the result lists guest himes from follow/get/guest.
		Dictionary<string, object> param = new Dictionary<string, object>();

		var header = CreateHeader();
		_Request<GuestHimeListDto>(
			ResponseProtocolType.JsonFx,
			retry,
			token,
			MakeGetGuestHimeListURL(),
			param,
			onSuccess,
			onFail,
			header
		);
	}

	/// <summary>
	/// フレンド申請関連のAPIリクエスト
	/// </summary>
	/// <param name="token">リクエストトークン</param>
	/// <param name="url">リクエストURL</param>
	/// <param name="targetOpenId">対象のオープンID</param>
	/// <param name="onSuccess">成功時コールバック</param>
	/// <param name="onFail">失敗時コールバック</param>
	protected void _SetFollow(
		string url,
		UInt64 targetOpenId,
		Action<NextGuestDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		Dictionary<string, object> param = new Dictionary<string, object>();
		// The only body field; the URL decides whether this follows, unfollows or releases a
		// follower.
		param["targetOpenId"] = targetOpenId;

		var header = CreateHeader();
		_Request<NextGuestDto>(
			ResponseProtocolType.JsonFx,
			retry,
			token,
			url,
			param,
			onSuccess,
			onFail,
			header
		);
	}

	/// <summary>
	/// フレンド申請一覧を取得
	/// </summary>
	/// <param name="token">リクエストトークン</param>
	/// <param name="onSuccess">成功時コールバック</param>
	/// <param name="onFail">失敗時コールバック</param>
	protected void _GetFollows(
		Action<FriendsStatus> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		// Empty body; the response is FriendsStatus directly.
		Dictionary<string, object> param = new Dictionary<string, object>();

		var header = CreateHeader();
		_Request<FriendsStatus>(
			ResponseProtocolType.JsonFx,
			retry,
			token,
			MakeGetFollowsURL(),
			param,
			onSuccess,
			onFail,
			header
		);
	}

	/// <summary>
	/// ユーザー検索
	/// </summary>
	/// <param name="targetOpenId">オープンID</param>
	/// <param name="onSuccess">成功時コールバック</param>
	/// <param name="onFail">失敗時コールバック</param>
	/// <param name="retry">リトライ有無</param>
	/// <param name="token">リクエストトークン</param>
	protected void _UserSearch(
		UInt64 targetOpenId,
		Action<UserSearchDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		Dictionary<string, object> param = new Dictionary<string, object>();
		// The open id to search for, as an unsigned 64-bit value.
		param["targetOpenId"] = targetOpenId;

		var header = CreateHeader();
		_Request<UserSearchDto>(
			ResponseProtocolType.JsonFx,
			retry,
			token,
			MakeUserSearchURL(),
			param,
			onSuccess,
			onFail,
			header
		);
	}

	#region add party 2019-11-19
	/// <summary>
	/// パーティ入れ替え V1
	/// </summary>
	/// <param name="partyHimeOrgId">姫の組織IDの配列</param>
	/// <param name="onSuccess"></param>
	/// <param name="onFail"></param>
	/// <param name="retry"></param>
	/// <param name="token"></param>
	protected void _PartyReplace(
		List<int> partyHimeOrgId,
		Action<SimpleDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		Dictionary<string, object> param = new Dictionary<string, object>();
		// The whole list is sent under partyHimeOrgId to party/replace1.
		param["partyHimeOrgId"] = partyHimeOrgId;

		var header = CreateHeader();
		_Request<SimpleDto>(
			ResponseProtocolType.JsonFx,
			retry,
			token,
			MakePartyReplaceOldURL(),
			param,
			onSuccess,
			onFail,
			header
		);
	}
	
	/// <summary>
	/// パーティ入れ替え V2
	/// </summary>
	/// <param name="activeDeckId">アクティブデック</param>
	/// <param name="decks">デックリスト</param>
	/// <param name="onSuccess"></param>
	/// <param name="onFail"></param>
	/// <param name="retry"></param>
	/// <param name="token"></param>
	protected void _PartyReplace(
		int activeDeckId,
		List<UserDeckStatus> decks,
		Action<SimpleDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		Dictionary<string, object> param = new Dictionary<string, object>();
		// activeDeckId and the deck list both go to party/replace2.
		param["activeDeckId"] = activeDeckId;
		param["decks"] = decks;

		var header = CreateHeader();
		_Request<SimpleDto>(
			ResponseProtocolType.JsonFx,
			retry,
			token,
			MakePartyReplaceURL(),
			param,
			onSuccess,
			onFail,
			header
		);
	}

	/// <summary>
	/// 姫をレベルアップする
	/// </summary>
	/// <param name="baseOrgId">基本姫組織ID</param>
	/// <param name="mtrlOrgIds">素材姫組織IDリスト</param>
	/// <param name="onSuccess"></param>
	/// <param name="onFail"></param>
	/// <param name="retry"></param>
	/// <param name="token"></param>
	protected void _HimeLevelUp(
		int baseOrgId,
		List<int> mtrlOrgIds,
		Action<HimeLevelUpDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		Dictionary<string, object> param = new Dictionary<string, object>();
		param["baseOrgId"] = baseOrgId;
		// The material list is sent even when empty.
		param["mtrlOrgIds"] = mtrlOrgIds;

		var header = CreateHeader();
		_Request<HimeLevelUpDto>(
			ResponseProtocolType.JsonFx,
			retry,
			token,
			MakeHimeLevelUpURL(),
			param,
			onSuccess,
			onFail,
			header
		);
	}

	/// <summary>
	/// 姫を進化させる
	/// </summary>
	/// <param name="baseOrgId">基本姫組織ID</param>
	/// <param name="mtrlOrgIds">素材姫組織IDリスト</param>
	/// <param name="revMstId">進化先姫マスタID</param>
	/// <param name="onSuccess"></param>
	/// <param name="onFail"></param>
	/// <param name="retry"></param>
	/// <param name="token"></param>
	protected void _HimeEvolution(
		int baseOrgId,
		List<int> mtrlOrgIds,
		int revMstId,
		Action<HimeUpdateDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		Dictionary<string, object> param = new Dictionary<string, object>();
		param["baseOrgId"] = baseOrgId;
		param["mtrlOrgIds"] = mtrlOrgIds;
		// revMstId is always sent alongside the base and material ids.
		param["revMstId"] = revMstId;

		var header = CreateHeader();
		_Request<HimeUpdateDto>(
			ResponseProtocolType.JsonFx,
			retry,
			token,
			MakeHimeEvolutionURL(),
			param,
			onSuccess,
			onFail,
			header
		);
	}

	/// <summary>
	/// 姫の能力強化合成をする
	/// </summary>
	/// <param name="baseOrgId">基本姫組織ID</param>
	/// <param name="mtrlOrgIds">素材姫組織IDリスト</param>
	/// <param name="abilityId">パラメータ選択（1:攻撃力、2:防御力、3:魔力、4:魔防力、5:素早さ、6:スキル、7:幸運）</param>
	/// <param name="overwriteAbilityIdList">強化ボーナスを上書きする能力IDリスト</param>
	/// <param name="forceFlg">合成成功フラグ（1:確定合成、0:通常合成）　※成功率低時の釣り合い用</param>
	/// <param name="onSuccess"></param>
	/// <param name="onFail"></param>
	/// <param name="retry"></param>
	/// <param name="token"></param>
	protected void _HimeAbilityStrength(
		int baseOrgId,
		List<int> mtrlOrgIds,
		int abilityId,
		List<int> overwriteAbilityIdList,
		bool forceFlg,
		Action<HimeAbilityStrengthDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		Dictionary<string, object> param = new Dictionary<string, object>();
		param["baseOrgId"] = baseOrgId;
		param["mtrlOrgIds"] = mtrlOrgIds;
		param["abilityId"] = abilityId;
		param["overwriteAbilityIdList"] = overwriteAbilityIdList;
		// forceFlg is a bool placed in the body as is.
		param["forceFlg"] = forceFlg;

		var header = CreateHeader();
		_Request<HimeAbilityStrengthDto>(
			ResponseProtocolType.JsonFx,
			retry,
			token,
			MakeHimeAbilityStrengthURL(),
			param,
			onSuccess,
			onFail,
			header
		);
	}

	/// <summary>
	/// 姫を売却する
	/// </summary>
	/// <param name="orgIds">基本姫組織ID</param>
	/// <param name="onSuccess"></param>
	/// <param name="onFail"></param>
	/// <param name="retry"></param>
	/// <param name="token"></param>
	protected void _HimeSale(
		List<int> orgIds,
		Action<HimeSaleDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		Dictionary<string, object> param = new Dictionary<string, object>();
		// The whole list of ids to sell is sent in one request.
		param["orgIds"] = orgIds;

		var header = CreateHeader();
		_Request<HimeSaleDto>(
			ResponseProtocolType.JsonFx,
			retry,
			token,
			MakeHimeSaleURL(),
			param,
			onSuccess,
			onFail,
			header
		);
	}

    /// <summary>
    /// 姫のお気に入り登録
    /// </summary>
    /// <param name="inOrgIds">登録する姫組織IDリスト</param>
    /// <param name="outOrgIds">解除する姫組織IDリスト</param>
    /// <param name="onSuccess"></param>
    /// <param name="onFail"></param>
    /// <param name="retry"></param>
    /// <param name="token"></param>
    protected void _HimeFav(
		List<int> inOrgIds,
		List<int> outOrgIds,
		Action<SimpleDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		Dictionary<string, object> param = new Dictionary<string, object>();
		param["inOrgIds"] = inOrgIds;
		// Both lists are written even when null.
		param["outOrgIds"] = outOrgIds;

		var header = CreateHeader();
		_Request<SimpleDto>(
			ResponseProtocolType.JsonFx,
			retry,
			token,
			MakeHimeFavURL(),
			param,
			onSuccess,
			onFail,
			header
		);
	}
	#endregion add party 2019-11-19


	#region add ranking 2020-01-27
	/// <summary>
	/// ランキング取得
	/// </summary>
	/// <param name="rankingId">ランキングID</param>
	/// <param name="fromRank">開始順位</param>
	/// <param name="toRank">終了順位</param>
	/// <param name="onSuccess"></param>
	/// <param name="onFail"></param>
	/// <param name="retry"></param>
	/// <param name="token"></param>
	protected void _GetRanking(
		int rankingId,
		int fromRank,
		int toRank,
		Action<RankingDataDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		Dictionary<string, object> param = new Dictionary<string, object>();
		param["from"] = fromRank;
		param["to"] = toRank;
		// Example: rankingId 0, from 1, to 50 sends from=1 and to=50 only; rankingId 3 adds
		// rankingId=3.
		if (rankingId > 0)
		{
			param["rankingId"] = rankingId;
		}

		var header = CreateHeader();
		_Request<RankingDataDto>(
			ResponseProtocolType.JsonFx,
			retry,
			token,
			MakeGetRankingURL(),
			param,
			onSuccess,
			onFail,
			header
		);
	}

	/// <summary>
	/// 自分のランキング取得
	/// </summary>
	/// <param name="rankingId">ランキングID</param>
	/// <param name="limit">上下の件数</param>
	/// <param name="onSuccess"></param>
	/// <param name="onFail"></param>
	/// <param name="retry"></param>
	/// <param name="token"></param>
	protected void _GetRankingSelf(
		int rankingId,
		int limit,
		Action<RankingSelfDataDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		Dictionary<string, object> param = new Dictionary<string, object>();
		if (rankingId > 0)
		{
			param["rankingId"] = rankingId;
		}
		// limit of 0 or less is left out, so the body may carry neither rankingId nor limit.
		if (limit > 0)
		{
			param["limit"] = limit;
		}

		var header = CreateHeader();
		_Request<RankingSelfDataDto>(
			ResponseProtocolType.JsonFx,
			retry,
			token,
			MakeGetRankingSelfURL(),
			param,
			onSuccess,
			onFail,
			header
		);
	}
	#endregion add ranking 2020-01-27

	#region add ranking 2020-05-13
	/// <summary>
	/// スコアランキング取得
	/// </summary>
	/// <param name="areaId">エリアID</param>
	/// <param name="stageId">ステージID</param>
	/// <param name="onSuccess"></param>
	/// <param name="onFail"></param>
	/// <param name="retry"></param>
	/// <param name="token"></param>
	protected void _GetFriendScoreRanking(
		int areaId,
		int stageId,
		Action<FriendScoreRankingDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		Dictionary<string, object> param = new Dictionary<string, object>();
		// With both ids 0 the body holds only the shared fields from _Request.
		if (areaId > 0)
		{
			param["areaId"] = areaId;
		}
		if (stageId > 0)
		{
			param["stageId"] = stageId;
		}

		var header = CreateHeader();
		_Request<FriendScoreRankingDto>(
			ResponseProtocolType.JsonFx,
			retry,
			token,
			MakeGetFriendScoreRankingURL(),
			param,
			onSuccess,
			onFail,
			header
		);
	}
	#endregion add ranking 2020-05-13

	#region add league ranking 2021-02-01
	/// <summary>
	/// ランキング（リーグイベント）取得
	/// </summary>
	/// <param name="leagueEventId">リーグイベントID</param>
	/// <param name="fromRank">開始ランク</param>
	/// <param name="toRank">終了ランク</param>
	protected void _GetLeagueEventRanking(
		int leagueEventId,
		int fromRank,
		int toRank,
		Action<LeagueEventRankingDataDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int before,
		int retry,
		string token
	)
	{
		Dictionary<string, object> param = new Dictionary<string, object>();
		param["from"] = fromRank;
		param["to"] = toRank;
		// from and to are sent unconditionally; leagueEventId only when positive.
		if (leagueEventId > 0)
		{
			param["leagueEventId"] = leagueEventId;
		}
		// before is sent in every case, including 0.
		param["before"] = before;
		
		var header = CreateHeader();
		_Request<LeagueEventRankingDataDto>(
			ResponseProtocolType.JsonFx,
			retry,
			token,
			MakeGetLeagueEventRankingURL(),
			param,
			onSuccess,
			onFail,
			header
		);
	}
	
	/// <summary>
	/// 自分のランキング（リーグイベント）取得
	/// </summary>
	/// <param name="leagueEventId">リーグイベントID</param>
	/// <param name="limit">上下の件数</param>
	protected void _GetLeagueEventRankingSelf(
		int leagueEventId,
		int limit,
		Action<LeagueEventRankingSelfDataDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int before,
		int retry,
		string token
	)
	{
		Dictionary<string, object> param = new Dictionary<string, object>();
		// leagueEventId and limit are both optional, but before is always sent.
		if (leagueEventId > 0)
		{
			param["leagueEventId"] = leagueEventId;
		}
		if (limit > 0)
		{
			param["limit"] = limit;
		}
		param["before"] = before;
		
		var header = CreateHeader();
		_Request<LeagueEventRankingSelfDataDto>(
			ResponseProtocolType.JsonFx,
			retry,
			token,
			MakeGetLeagueEventRankingSelfURL(),
			param,
			onSuccess,
			onFail,
			header
		);
	}
	#endregion add league ranking 2021-02-01

	#region add invitefriend 2020-07-20
	/// <summary>
	/// 招待のコードの入力者を返す
	/// </summary>
	/// <param name="onSuccess"></param>
	/// <param name="onFail"></param>
	protected void _GetInviteStatus(
		Action<UserInviteFriendDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		var url = MakeGetInviteStatusURL();
		// Empty body; the result is UserInviteFriendDto.
		Dictionary<string, object> param = new Dictionary<string, object>();
		
		var header = CreateHeader();
		_Request<UserInviteFriendDto>(
			ResponseProtocolType.JsonFx,
			retry,
			token,
			url,
			param,
			onSuccess,
			onFail,
			header
		);
	}

	/// <summary>
	/// 招待コードを入力（被入力者に送る）
	/// </summary>
	/// <param name="targetOpenId"></param>
	/// <param name="onSuccess"></param>
	/// <param name="onFail"></param>
	protected void _InviteInput(
		int targetOpenId,
		Action<UserInviteFriendDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		var url = MakeInviteInputURL();
		Dictionary<string, object> param = new Dictionary<string, object>();
		// targetOpenId is the only body field.
		param["targetOpenId"] = targetOpenId;

		var header = CreateHeader();
		_Request<UserInviteFriendDto>(
			ResponseProtocolType.JsonFx,
			retry,
			token,
			url,
			param,
			onSuccess,
			onFail,
			header
		);
	}
	#endregion add invitefriend 2020-07-20

	#region add share 2020-07-20
	/// <summary>
	/// シェア情報一括取得
	/// </summary>
	/// <param name="onSuccess"></param>
	/// <param name="onFail"></param>
	protected void _GetShareHistoryList(
		Action<UserSNSPostIncentiveHistoryList> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		var url = MakeShareHistoryURL();
		// Empty body; the whole share history list is returned.
		Dictionary<string, object> param = new Dictionary<string, object>();

		var header = CreateHeader();
		_Request<UserSNSPostIncentiveHistoryList>(
			ResponseProtocolType.JsonFx,
			retry,
			token,
			url,
			param,
			onSuccess,
			onFail,
			header
		);
	}

	/// <summary>
	/// シェア確定（インセンティブ受け取り）
	/// </summary>
	/// <param name="onSuccess"></param>
	/// <param name="onFail"></param>
	protected void _ShareIncentiveReceive(
		int shareId,
		Action<UserSNSPostIncentiveHistoryDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		var url = MakeShareIncentiveReceiveURL();
		Dictionary<string, object> param = new Dictionary<string, object>();

		// The header is built before shareId is added; the order has no effect because
		// CreateHeader never reads param.
		var header = CreateHeader();
		param["shareId"] = shareId;
		_Request<UserSNSPostIncentiveHistoryDto>(
			ResponseProtocolType.JsonFx,
			retry,
			token,
			url,
			param,
			onSuccess,
			onFail,
			header
		);
	}
	#endregion add share 2020-07-20

	#region add gacha

	/// <summary>
	/// Unlike most instance API methods this one is public, so callers may also use it directly on
	/// Instance.
	/// </summary>
	public void _PaymentGachaDo(
		string paymentId,
		int gachaId,
		Action<PayDecreaseGachaDoDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		Dictionary<string, object> param = new Dictionary<string, object>();
		param["paymentId"] = paymentId;
		// gachaId travels with the paymentId that identifies the paid-point use.
		param["gachaId"] = gachaId;

		var header = CreateHeader();
		_Request<PayDecreaseGachaDoDto>(
			ResponseProtocolType.JsonFx,
			retry,
			token,
			MakePaymentGachaDoURL(),
			param,
			onSuccess,
			onFail,
			header
		);
	}
	public void _MoonPieceGachaDo(
		int gachaId,
		Action<UseMoonPieceGachaDoDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		Dictionary<string, object> param = new Dictionary<string, object>();
		// gachaId only; no paymentId on the moon/piece path.
		param["gachaId"] = gachaId;

		var header = CreateHeader();
		_Request<UseMoonPieceGachaDoDto>(
			ResponseProtocolType.JsonFx,
			retry,
			token,
			MakeMoonPieceGachaDoURL(), 
			param,
			onSuccess,
			onFail,
			header
		);
	}

	/// <summary>
	/// ガチャの抽選を切り替えます
	/// </summary>
	/// <param name="gachaId">ガチャID</param>
	/// <param name="onSuccess">成功時コールバック</param>
	/// <param name="onFail">失敗時コールバック</param>
	public void _GachaSheetChange(
		int gachaId,
		Action<GachaSheetChangeResultDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		Dictionary<string, object> param = new Dictionary<string, object>();
		// gachaId only, sent to the root-level gacha/sheet/change path.
		param["gachaId"] = gachaId;

		var header = CreateHeader();
		_Request<GachaSheetChangeResultDto>(
			ResponseProtocolType.JsonFx,
			retry,
			token,
			MakeGachaSheetChangeURL(),
			param,
			onSuccess,
			onFail,
			header
		);
	}

	/// <summary>
	/// ガチャを実施します
	/// </summary>
	/// <param name="gachaId">ガチャID</param>
	/// <param name="playCt">10回抽選の場合は10、通常は0</param>
	/// <param name="onSuccess">成功時コールバック</param>
	/// <param name="onFail">失敗時コールバック</param>
	public void _GachaDo(
		int gachaId,
		int playCt,
		Action<GachaResultDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		Dictionary<string, object> param = new Dictionary<string, object>();
		param["gachaId"] = gachaId;
		// num is sent only when playCt is above 0; 0 and negative values are treated the same.
		if (0 < playCt)
		{
			param["num"] = playCt;
		}

		var header = CreateHeader();
		_Request<GachaResultDto>(
			ResponseProtocolType.JsonFx,
			retry,
			token,
			MakeGachaDoURL(),
			param,
			onSuccess,
			onFail,
			header
		);
	}

	#endregion add gacha

	#region add paypoint

	/// <summary>
	/// storeの売り物ポイントのリストをもらう。掲示板など
	/// </summary>
	/// <param name="onSuccess"></param>
	/// <param name="onFail"></param>
	/// <param name="retry"></param>
	/// <param name="token"></param>
	public void _StoreItemListGet(
		Action<StoreItemListDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		// No parameter dictionary; null is passed and _Request creates one.
		var header = CreateHeader();
		_Request<StoreItemListDto>(
			ResponseProtocolType.JsonFx,
			retry,
			token,
			MakeStoreItemListGetURL(),
			null,
			onSuccess,
			onFail,
			header
		);
	}

	public void _MoonPieceUserDataGet(
		Action<MoonPiecePointDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		// Null body; only the shared fields are sent.
		var header = CreateHeader();
		_Request<MoonPiecePointDto>(
			ResponseProtocolType.JsonFx,
			retry,
			token,
			MakeMoonPieceUserDataURL(),
			null,
			onSuccess,
			onFail,
			header
		);
	}

	public void _PaymentUserDataGet(
		Action<PaymentPointDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		// Null body; the path is built by MakePaymentUserDataURL.
		var header = CreateHeader();
		_Request<PaymentPointDto>(
			ResponseProtocolType.JsonFx,
			retry,
			token,
			MakePaymentUserDataURL(),
			null,
			onSuccess,
			onFail,
			header
		);
	}

	protected void _PaymentBonusAdd(
		ShopTransactionData shopTransactionData,
		Action<PaymentPointDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		Dictionary<string, object> param = new Dictionary<string, object>();
		// masterId goes out under the shorter key id.
		param["id"] = shopTransactionData.masterId;
		param["provisionId"] = shopTransactionData.provisionId;

		var header = CreateHeader();
		_Request<PaymentPointDto>(
			ResponseProtocolType.JsonFx,
			retry,
			token,
			MakePaymentBonusAddURL(),
			param,
			onSuccess,
			onFail,
			header
		);
	}

	protected void _PaymentCredit(
		string content,
		int gachaId,
		int shopId,
		Action<PayCreditDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		Dictionary<string, object> param = new Dictionary<string, object>();
		// The header is built before the optional ids are added; CreateHeader does not look at the
		// body.
		var header = CreateHeader();
		// gachaId and shopId are each added only when positive; with both at 0 or below only the
		// shared fields go out.
		if (0 < gachaId)
		{
			param["gachaId"] = gachaId;
		}
		if (0 < shopId)
		{
			param["shopId"] = shopId;
		}
		// content is inserted into the path by MakeBasePaymentCreditURL without any escaping.
		_Request<PayCreditDto>(
			ResponseProtocolType.JsonFx,
			retry,
			token,
			MakeBasePaymentCreditURL(content),
			param,
			onSuccess,
			onFail,
			header
		);
	}
	#endregion add paypoint

	#region add paypoint_Payment_Api
	
	/// <summary>
	/// "quest/continue"のパラメータ構造体を返す
	/// </summary>
	/// <param name="areaId"></param>
	/// <param name="stageId"></param>
	/// <param name="questKey"></param>
	private Dictionary<string, object> CreateParamDicQuestContinue(
		int areaId,
		int stageId,
		string questKey
	)
	{
		// Shared by the paid and moon-piece continue calls so both send the same three keys; the
		// paid variant adds paymentId afterwards.
		Dictionary<string, object> param = new Dictionary<string, object>();
		param["areaId"] = areaId;
		param["stageId"] = stageId;
		param["questKey"] = questKey;

		return param;
	}
	/// <summary>
	/// クエストコンティニュー
	/// </summary>
	/// <param name="areaId">エリアID</param>
	/// <param name="stageId">ステージID</param>
	/// <param name="questKey">セーブキー</param>
	/// <param name="onSuccess">正常コールバック</param>
	/// <param name="onFail">異常コールバック</param>
	protected void _PaymentQuestContinue(
		string paymentId,
		int areaId,
		int stageId,
		string questKey,
		Action<PayDecreaseContinueDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		// Gets a fresh dictionary holding areaId, stageId and questKey.
		var param = CreateParamDicQuestContinue(areaId, stageId, questKey);

		// paymentId is added on top of the shared continue fields.
		param["paymentId"] = paymentId;

		var header = CreateHeader();
		_Request<PayDecreaseContinueDto>(
			ResponseProtocolType.JsonFx,
			retry,
			token,
			MakePaymentQuestContinueURL(),
			param,
			onSuccess,
			onFail,
			header
		);
	}
	/// <summary>
	/// クエストコンティニュー
	/// </summary>
	/// <param name="areaId">エリアID</param>
	/// <param name="stageId">ステージID</param>
	/// <param name="questKey">セーブキー</param>
	/// <param name="onSuccess">正常コールバック</param>
	/// <param name="onFail">異常コールバック</param>
	protected void _MoonPieceQuestContinue(
		int areaId,
		int stageId,
		string questKey,
		Action<UseMoonPieceContinueDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		// Same three fields as the paid version, without paymentId.
		var param = CreateParamDicQuestContinue(areaId, stageId, questKey);

		var header = CreateHeader();
		_Request<UseMoonPieceContinueDto>(
			ResponseProtocolType.JsonFx,
			retry,
			token,
			MakeMoonPieceQuestContinueURL(),
			param,
			onSuccess,
			onFail,
			header
		);
	}

	/// <summary>
	/// コスト回復
	/// \param	onSuccess	正常コールバック
	/// \param	onFail		異常コールバック
	/// </summary>
	public void _PaymentQuestCostRecovery(
		string paymentId,
		Action<PayDecreaseCostRecoveryDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		Dictionary<string, object> param = new Dictionary<string, object>();

		// paymentId is the only body field.
		param["paymentId"] = paymentId;

		var header = CreateHeader();
		_Request<PayDecreaseCostRecoveryDto>(
			ResponseProtocolType.JsonFx,
			retry,
			token,
			MakePaymentQuestCostRecoveryURL(),
			param,
			onSuccess,
			onFail,
			header
		);
	}
	/// <summary>
	/// コスト回復
	/// \param	onSuccess	正常コールバック
	/// \param	onFail		異常コールバック
	/// </summary>
	public void _MoonPieceQuestCostRecovery(
		Action<UseMoonPieceCostRecoveryDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		// Null body; the moon-piece path alone identifies the action.
		var header = CreateHeader();
		_Request<UseMoonPieceCostRecoveryDto>(
			ResponseProtocolType.JsonFx,
			retry,
			token,
			MakeMoonPieceQuestCostRecoveryURL(),
			null,
			onSuccess,
			onFail,
			header
		);
	}

	/// <summary>
	/// クエストバッグ拡張
	/// </summary>
	/// <param name="onSuccess">このＡＰＩの成功時のイベント。ワールド画面遷移イベントを予想</param>
	/// <param name="onFail">このＡＰＩの失敗時のイベント</param>
	public void _PaymentHimeBoxExpansion(
		string paymentId,
		Action<PayDecreaseHimeExpansionDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		Dictionary<string, object> param = new Dictionary<string, object>();

		// paymentId only.
		param["paymentId"] = paymentId;

		var header = CreateHeader();
		_Request<PayDecreaseHimeExpansionDto>(
			ResponseProtocolType.JsonFx,
			retry,
			token,
			MakePaymentHimeBoxExpansionURL(),
			param,
			onSuccess,
			onFail,
			header
		);
	}

	/// <summary>
	/// クエストバッグ拡張
	/// </summary>
	/// <param name="onSuccess">このＡＰＩの成功時のイベント。ワールド画面遷移イベントを予想</param>
	/// <param name="onFail">このＡＰＩの失敗時のイベント</param>
	public void _MoonPieceHimeBoxExpansion(
		Action<UseMoonPieceHimeExpansionDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		// Null body.
		var header = CreateHeader();
		_Request<UseMoonPieceHimeExpansionDto>(
			ResponseProtocolType.JsonFx,
			retry,
			token,
			MakeMoonPieceHimeBoxExpansionURL(),
			null,
			onSuccess,
			onFail,
			header
		);
	}
	/// <summary>
	/// フォロー拡張
	/// </summary>
	/// <param name="onSuccess">このＡＰＩの成功時のイベント。ワールド画面遷移イベントを予想</param>
	/// <param name="onFail">このＡＰＩの失敗時のイベント</param>
	public void _PaymentFollowExpansion(
		string paymentId,
		Action<PayDecreaseFollowExpansionDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		Dictionary<string, object> param = new Dictionary<string, object>();

		// paymentId only.
		param["paymentId"] = paymentId;

		var header = CreateHeader();
		_Request<PayDecreaseFollowExpansionDto>(
			ResponseProtocolType.JsonFx,
			retry,
			token,
			MakePaymentFollowExpansionURL(),
			param,
			onSuccess,
			onFail,
			header
		);
	}
	/// <summary>
	/// フォロー拡張
	/// </summary>
	/// <param name="onSuccess">このＡＰＩの成功時のイベント。ワールド画面遷移イベントを予想</param>
	/// <param name="onFail">このＡＰＩの失敗時のイベント</param>
	public void _MoonPieceFollowExpansion(
		Action<UseMoonPieceFollowExpansionDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		// Null body.
		var header = CreateHeader();
		_Request<UseMoonPieceFollowExpansionDto>(
			ResponseProtocolType.JsonFx,
			retry,
			token,
			MakeMoonPieceFollowExpansionURL(),
			null,
			onSuccess,
			onFail,
			header
		);
	}

	/// <summary>
	/// 宝箱アイテム購入
	/// </summary>
	/// <param name="paymentId">有償ポイント消費識別ID</param>
	/// <param name="shopId">ショップ商品ID</param>
	/// <param name="onSuccess">このＡＰＩの成功時のイベント。ワールド画面遷移イベントを予想</param>
	/// <param name="onFail">このＡＰＩの失敗時のイベント</param>
	void _PaymentShopBuyItem(
		string paymentId,
		int shopId,
		Action<PayDecreaseShopBuyItemDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		Dictionary<string, object> param = new Dictionary<string, object>();

		// paymentId and shopId together identify what is bought.
		param["paymentId"] = paymentId;
		param["shopId"] = shopId;

		var header = CreateHeader();
		_Request<PayDecreaseShopBuyItemDto>(
			ResponseProtocolType.JsonFx,
			retry,
			token,
			MakePaymentShopBuyItemURL(),
			param,
			onSuccess,
			onFail,
			header
		);
	}

	/// <summary>
	/// リーグライフ回復
	/// </summary>
	/// <param name="onSuccess">このＡＰＩの成功時のイベント。</param>
	/// <param name="onFail">このＡＰＩの失敗時のイベント</param>
	public void _MoonPieceLeagueLifeRecovery(
		Action<UseMoonPieceLeagueLifeRecoveryDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		// Null body.
		var header = CreateHeader();
		_Request<UseMoonPieceLeagueLifeRecoveryDto>(
			ResponseProtocolType.JsonFx,
			retry,
			token,
			MakeMoonPieceLeagueLifeRecoveryURL(),
			null,
			onSuccess,
			onFail,
			header
		);
	}

	/// <summary>
	/// リーグライフ回復
	/// </summary>
	/// <param name="paymentId">有償ポイント消費識別ID</param>
	/// <param name="onSuccess">このＡＰＩの成功時のイベント。</param>
	/// <param name="onFail">このＡＰＩの失敗時のイベント</param>
	public void _PaymentLeagueLifeRecovery(
		string paymentId,
		Action<PayDecreaseLeagueLifeRecoveryDto> onSuccess,
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		Dictionary<string, object> param = new Dictionary<string, object>();

		// paymentId only.
		param["paymentId"] = paymentId;

		var header = CreateHeader();
		_Request<PayDecreaseLeagueLifeRecoveryDto>(
			ResponseProtocolType.JsonFx,
			retry,
			token,
			MakePaymentLeagueLifeURL(),
			param,
			onSuccess,
			onFail,
			header
		);
	}

	#endregion add paypoint_Payment_Api


	#region add asset
	/// <summary>
	/// サルベージアセット取得
	/// </summary>
	/// <param name="ver"></param>
	/// <param name="onSuccess"></param>
	/// <param name="onFail"></param>
	/// <param name="retry"></param>
	/// <param name="token"></param>
	protected void _AssetNew(
		UInt64 ver,
		Action<AssetNewDto> onSuccess, 
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		Dictionary<string, object> param = new Dictionary<string, object>();

/// マジックナンバー
param["client"] = GameDefine.CLIENT_ID;
/// マジックナンバー
param["platform"] = GameDefine.PLATFORM;
		// ver is sent under the name dbId.
		param["dbId"] = ver;

		var header = CreateHeader();

		// The protocol comes from AssetNewDto.protocolType, and the call uses _longTimeoutSec.
		_Request<AssetNewDto>(
			AssetNewDto.protocolType,
			retry,
			token,
			MakeAssetNewURL(),
			param,
			onSuccess,
			onFail,
			header,
			_longTimeoutSec
		);
	}

	#endregion add asset
	#region add item
	
	/// <summary>
	/// アイテム使用
	/// </summary>
	/// <param name="itemId"></param>
	/// <param name="useCount"></param>
	/// <param name="onSuccess"></param>
	/// <param name="onFail"></param>
	/// <param name="retry"></param>
	/// <param name="token"></param>
	protected void _ItemUse(
		int itemId,
		int useCount,
		Action<ItemUseDto> onSuccess, 
		Action<SgApiErrorInfo> onFail,
		int retry,
		string token
	)
	{
		Dictionary<string, object> param = new Dictionary<string, object>();
		param["itemId"] = itemId;
		// useCount is sent unchecked; 0 or a negative number goes to the server unchanged.
		param["useCount"] = useCount;

		var header = CreateHeader();

		_Request<ItemUseDto>(
			ResponseProtocolType.JsonFx,
			retry,
			token,
			MakeItemUseURL(),
			param,
			onSuccess,
			onFail,
			header,
			_longTimeoutSec
		);
	}
	#endregion add item

	#endregion API method

	#region API URL

	private string MakeURLBase(string url)
	{
        // Plain concatenation. The relative paths below have no leading slash, so any separator
        // has to come from APP_SERVER_DOMAIN.
        return GameDefine.APP_SERVER_DOMAIN + url;
	}

	/// <summary>
	/// Each builder joins a fixed relative path to the domain; adding an endpoint needs only a
	/// one-line builder like these.
	/// </summary>
	private string MakeUserRegistURL() { return MakeURLBase("user/regist"); }
	private string MakeUserUpdateURL() { return MakeURLBase("user/update"); }
	private string MakeConnectURL() { return MakeURLBase("user/connect"); }
	/// <summary>
	/// Used by _UserTicket together with the X-loadticket header.
	/// </summary>
	private string MakeUserTicketURL() { return MakeURLBase("user/load/ticket"); }
	private string MakeLoadUserStatusURL() { return MakeURLBase("parrot/user/load"); }

	private string MakeGetMasterURL() { return MakeURLBase("master/get"); }
	/// <summary>
	/// Hime master has its own path under master/get.
	/// </summary>
	private string MakeGetMasterHimeURL() { return MakeURLBase("master/get/hime"); }

	private string MakeGetMasterTipsURL() { return MakeURLBase("master/get/tips"); }
	private string MakeGetMasterEvolutionURL() { return MakeURLBase("master/get/evolution/material"); }
	private string MakeGetNovelListURL() { return MakeURLBase("novel/list"); }
	private string MakeGetNovelURL() { return MakeURLBase("novel/get"); }
	private string MakeGetDailyDataURL() { return MakeURLBase("daily/get"); }
	private string MakeGetPostListURL() { return MakeURLBase("post/list"); }
	private string MakeSerialInputURL() { return MakeURLBase("serial/input"); }
	private string MakeAppReviewCompURL() { return MakeURLBase("app/review/complete"); }
	private string MakeFriendInviteCompURL() { return MakeURLBase("invite/send/complete"); }

	private string MakePostPullURL() { return MakeURLBase("post/pull"); }
	private string MakePostPullsURL() { return MakeURLBase("post/pulls"); }
	private string MakeQuestStartURL() { return MakeURLBase("quest/start"); }
	private string MakeQuestEndURL() { return MakeURLBase("quest/end"); }
	private string MakeItemSaleURL() { return MakeURLBase("item/sale"); }
	private string MakeItemUsedURL() { return MakeURLBase("item/used"); }
	private string MakeGetGuestHimeListURL() { return MakeURLBase("follow/get/guest"); }
	/// <summary>
	/// follow/following, follow/unfollow and follow/release/follower feed _SetFollow through the
	/// static wrappers.
	/// </summary>
	private string MakeFollowingURL() { return MakeURLBase("follow/following"); }
	private string MakeUnFollowURL() { return MakeURLBase("follow/unfollow"); }
	private string MakeReleaseFollowerURL() { return MakeURLBase("follow/release/follower"); }
	private string MakeGetFollowsURL() { return MakeURLBase("follow/get/friends"); }
	private string MakeUserSearchURL() { return MakeURLBase("user/search"); }
	private string MakeChangeUserNameURL() { return MakeURLBase("user/name"); }
	#region add party 2019-11-19
	/// <summary>
	/// The V1 and V2 party replacements go to different paths, replace1 and replace2.
	/// </summary>
	private string MakePartyReplaceOldURL() { return MakeURLBase("party/replace1"); }
	private string MakePartyReplaceURL() { return MakeURLBase("party/replace2"); }
	private string MakeHimeLevelUpURL() { return MakeURLBase("hime/levelup"); }
	private string MakeHimeEvolutionURL() { return MakeURLBase("hime/evolution"); }
	private string MakeHimeAbilityStrengthURL() { return MakeURLBase("hime/abilityStrength"); }
	private string MakeHimeSaleURL() { return MakeURLBase("hime/sale"); }
	private string MakeHimeFavURL() { return MakeURLBase("hime/favorite"); }
	#endregion add party 2019-11-19
	#region add ranking 2020-01-27
	private string MakeGetRankingURL() { return MakeURLBase("ranking/get"); }
	private string MakeGetRankingSelfURL() { return MakeURLBase("ranking/get/self"); }
	/// <summary>
	/// The friend score ranking lives under quest/, not under ranking/.
	/// </summary>
	private string MakeGetFriendScoreRankingURL() { return MakeURLBase("quest/ranking"); }
	/// <summary>
	/// League rankings sit under ranking/league/, next to the plain ranking paths.
	/// </summary>
	private string MakeGetLeagueEventRankingURL() { return MakeURLBase("ranking/league/get"); }
	private string MakeGetLeagueEventRankingSelfURL() { return MakeURLBase("ranking/league/get/self"); }
	#endregion add ranking 2020-01-27
	#region add exchange 2020-02-13
	private string MakeExchangeIncentiveReceiveURL() { return MakeURLBase("item/exchange"); }
	#endregion add exchange 2020-02-13
	#region add mission 2020-02-13
	private string MakeMisionIncentiveReceiveURL() { return MakeURLBase("mission/incentive/receive"); }
	private string MakeGetMissionHistoryURL() { return MakeURLBase("mission/history/get"); }
	#endregion add mission 2020-02-13

	#region add invitefriend 2020-07-20
	private string MakeGetInviteStatusURL() { return MakeURLBase("invite/get/status"); }
	private string MakeInviteInputURL() { return MakeURLBase("invite/input"); }
	#endregion add invitefriend 2020-07-20

	#region add paypoint
	/// <summary>
	/// 購入の加算
	/// </summary>
	/// <returns></returns>
	public string MakePaymentBonusAddURL()
	{
		// Public, unlike most builders; used by _PaymentBonusAdd.
		return MakeURLBase("parrot/payment/add");
	}
	#endregion add paypoint

	#region add share
	private string MakeShareHistoryURL() { return MakeURLBase("share/history/get"); }
	private string MakeShareIncentiveReceiveURL () { return MakeURLBase("share/incentive/receive"); }
	#endregion add share 2020-07-20

	#region add Lanrorio
	private string MakeParrotConnectURL() { return MakeURLBase("parrot/connect"); }
	/// <summary>
	/// The exchange path ends in ios whatever the deviceType field says.
	/// </summary>
	private string MakeParrotExchangeURL() { return MakeURLBase("exchange/execute/ios"); }
	#endregion Lanrorio

	#region add paypoint_Payment_Api

	/// <summary>
	/// ポイントと購入済み情報、開放、回復の再読み込み
	/// </summary>
	/// <returns></returns>
	public string MakePaymentUserDataURL()
	{
		// Public builder for the paid-point user data path.
		return MakeURLBase("parrot/payment/user/data");
	}

	/// <summary>
	/// ストアの商品リスト取得
	/// </summary>
	/// <returns></returns>
	public string MakeStoreItemListGetURL()
	{
		// Public builder for the store list path.
		return MakeURLBase("store/list");
	}


	/// <summary>
	/// パロット消費のURLベース
	/// </summary>
	/// <param name="content"></param>
	/// <returns></returns>
	protected string MakeBasePaymentCreditURL(string content)
	{
		// Example: content "abc" gives APP_SERVER_DOMAIN + "parrot/payment/abc/credit"; the
		// segment is inserted without escaping.
		return MakeURLBase("parrot/payment/" + content + "/credit");
	}

		/// <summary>
		/// パロット消費のURLベース
		/// </summary>
		/// <param name="content"></param>
		/// <returns></returns>
		protected string MakeBasePaymentDecreaseURL(string content)
		{
			// Example: "quest/continue" gives APP_SERVER_DOMAIN + "parrot/payment/quest/continue".
			return MakeURLBase("parrot/payment/" + content);
		}

	/// <summary>
	/// タイムオーバー時の継続要求
	/// </summary>
	/// <returns></returns>
	private string MakePaymentQuestContinueURL()
	{
		// Paid continue: parrot/payment/ plus the shared quest/continue segment.
		return MakeBasePaymentDecreaseURL(GetQuestContinueURLPart());
	}

	/// <summary>
	/// コスト回復
	/// </summary>
	/// <returns></returns>
	private string MakePaymentQuestCostRecoveryURL()
	{
		// Paid cost recovery: parrot/payment/cost/recovery.
		return MakeBasePaymentDecreaseURL(GetCostRecoveryURLPart());
	}

	/// <summary>
	/// 姫箱拡張
	/// </summary>
	/// <returns></returns>
	private string MakePaymentHimeBoxExpansionURL()
	{
		// Paid hime box expansion: parrot/payment/hime/expansion.
		return MakeBasePaymentDecreaseURL(GetHimeBoxExpansionURLPart());
	}

	/// <summary>
	/// フォロー拡張
	/// </summary>
	/// <returns></returns>
	private string MakePaymentFollowExpansionURL()
	{
		// Paid follow expansion: parrot/payment/friends/expansion.
		return MakeBasePaymentDecreaseURL(GetFollowExpansionURLPart());
	}

	/// <summary>
	/// ガチャを回す
	/// </summary>
	/// <returns></returns>
	private string MakePaymentGachaDoURL()
	{
		// Paid gacha: parrot/payment/gacha/do.
		return MakeBasePaymentDecreaseURL(GetGachaDoURLPart());
	}

	private string MakePaymentShopBuyItemURL()
	{
		// Paid shop purchase: parrot/payment/shop/buyItem.
		return MakeBasePaymentDecreaseURL(GetShopBuyItemURLPart());
	}

	/// <summary>
	/// リーグライフ回復
	/// </summary>
	/// <returns></returns>
	private string MakePaymentLeagueLifeURL()
	{
		// Paid league life recovery: parrot/payment/leagueCost/recovery.
		return MakeBasePaymentDecreaseURL(GetLeagueLifeRecoveryURLPart());
	}
		

	/// <summary>
	/// These public static segments are shared by the parrot/payment, moon/piece and root URL
	/// families, so an action keeps the same suffix across price types. Changing one changes it in
	/// every family that uses it.
	/// </summary>
	public static string GetQuestContinueURLPart(){ return "quest/continue";}
	public static string GetCostRecoveryURLPart(){ return "cost/recovery";}
	public static string GetHimeBoxExpansionURLPart(){ return "hime/expansion";}
	public static string GetFollowExpansionURLPart(){ return "friends/expansion";}
	
	/// <summary>
	/// Used only in the root family, by MakeGachaSheetChangeURL.
	/// </summary>
	public static string GetGachaSheetChangeURLPart(){ return "gacha/sheet/change";}
	/// <summary>
	/// Used in all three families: parrot/payment, moon/piece and root.
	/// </summary>
	public static string GetGachaDoURLPart(){ return "gacha/do";}
	
	public static string GetShopBuyItemURLPart(){ return "shop/buyItem";}
	
	/// <summary>
	/// The segment spells leagueCost, not league life.
	/// </summary>
	public static string GetLeagueLifeRecoveryURLPart(){ return "leagueCost/recovery";}

	#endregion add paypoint_Payment_Api

	#region 月欠片

	/// <summary>
	/// 月欠片のURLベース
	/// </summary>
	protected string MakeBaseMoonPieceURL(string content)
	{
		// Example: GetGachaDoURLPart gives APP_SERVER_DOMAIN + "moon/piece/gacha/do".
		return MakeURLBase("moon/piece/" + content);
	}

	/// <summary>
	/// 月欠片の取得
	/// </summary>
	/// <returns></returns>
	public string MakeMoonPieceUserDataURL()
	{
		// The moon-piece balance path, moon/piece/user/data, which has no shared segment.
		return MakeBaseMoonPieceURL("user/data");
	}

	/// <summary>
	/// 月欠片のクエストコンティニュー
	/// </summary>
	/// <returns></returns>
	private string MakeMoonPieceQuestContinueURL()
	{
		// moon/piece/quest/continue, mirroring the paid continue path.
		return MakeBaseMoonPieceURL(GetQuestContinueURLPart());
	}

	/// <summary>
	/// 月欠片のコスト回復
	/// </summary>
	/// <returns></returns>
	private string MakeMoonPieceQuestCostRecoveryURL()
	{
		// moon/piece/cost/recovery.
		return MakeBaseMoonPieceURL(GetCostRecoveryURLPart());
	}

	/// <summary>
	/// 月欠片の姫箱拡張
	/// </summary>
	/// <returns></returns>
	private string MakeMoonPieceHimeBoxExpansionURL()
	{
		// moon/piece/hime/expansion.
		return MakeBaseMoonPieceURL(GetHimeBoxExpansionURLPart());
	}

	/// <summary>
	/// 月欠片のフォロー拡張
	/// </summary>
	/// <returns></returns>
	private string MakeMoonPieceFollowExpansionURL()
	{
		// moon/piece/friends/expansion.
		return MakeBaseMoonPieceURL(GetFollowExpansionURLPart());
	}

	/// <summary>
	/// 月欠片のガチャ
	/// </summary>
	/// <returns></returns>
	private string MakeMoonPieceGachaDoURL()
	{
		// moon/piece/gacha/do.
		return MakeBaseMoonPieceURL(GetGachaDoURLPart());
	}

	/// <summary>
	/// 月欠片のリーグライフ回復
	/// </summary>
	/// <returns></returns>
	private string MakeMoonPieceLeagueLifeRecoveryURL()
	{
		// moon/piece/leagueCost/recovery.
		return MakeBaseMoonPieceURL(GetLeagueLifeRecoveryURLPart());
	}

	#endregion

	#region multi-price

	/// <summary>
	/// ガチャの抽選を切り替える
	/// </summary>
	/// <returns></returns>
	private string MakeGachaSheetChangeURL()
	{
		// Root-level path with no currency prefix: APP_SERVER_DOMAIN + "gacha/sheet/change".
		return MakeURLBase(GetGachaSheetChangeURLPart());
	}

	/// <summary>
	/// ガチャを回す
	/// </summary>
	/// <returns></returns>
	private string MakeGachaDoURL()
	{
		// Root-level gacha/do, used by _GachaDo.
		return MakeURLBase(GetGachaDoURLPart());
	}

	private string MakeShopBuyItemURL()
	{
		// Root-level shop/buyItem.
		return MakeURLBase(GetShopBuyItemURLPart());
	}

	#endregion

	#region add item
	/// <summary>
	/// アイテム使用
	/// </summary>
	/// <returns></returns>
	private string MakeItemUseURL()
	{
		// The item use path, item/use.
		return MakeURLBase("item/use");
	}

	#endregion add item

	#region add asset
	/// <summary>
	/// サルベージアセット
	/// </summary>
	/// <returns></returns>
	private string MakeAssetNewURL()
	{
		// The asset path, asset/new.
		return MakeURLBase("asset/new");
	}

	#endregion add asset

	private string MakeURLFilter(string url)
	{
		// ドメイン部分の除外
		var idx = url.IndexOf('/', 8);
		url = url.Substring(idx).Replace('/' , ' ');
		return url;
	}

	#endregion API URL

	#region internal method

	protected override byte[] Compress(byte[] data)
	{
		// Null and zero-length arrays are returned unchanged, so GZipUtil is never called with
		// them.
		if (data == null || data.LongLength == 0)
			return data;

		return GZipUtil.Compress(data);
	}

	protected override byte[] Decompress(byte[] data)
	{
		// The same pass-through rule as Compress applies on the way back.
		if (data == null || data.LongLength == 0)
			return data;

		return GZipUtil.Decompress(data);
	}

	protected override byte[] Decrypt(byte[] bytes)
	{
		if (bytes == null || bytes.LongLength == 0)
			return bytes;

		// A new crypt is built on every call from the fields' values at that moment, not from
		// values saved when this request's header was built.
		var crypt = UhihimeCryptManager.CreateAPICrypt(_sessionKey, _sessionNo);

		byte[] decrypted = crypt.Decrypt(bytes);
		return decrypted;
	}
	protected override byte[] DecryptError(byte[] bytes)
	{
		if (bytes == null || bytes.LongLength == 0)
			return bytes;

		// Error bodies use CreateAuthorizeCrypt, which takes no session values, so they can be
		// read even when no session key is set.
		var crypt = UhihimeCryptManager.CreateAuthorizeCrypt();

		byte[] decrypted = crypt.Decrypt(bytes);
		return decrypted;
	}

	protected override byte[] Encrypt(byte[] bytes)
	{
		if (bytes == null || bytes.LongLength == 0)
			return bytes;

		// Same key source as Decrypt, so a request and its success response use matching session
		// values as long as the fields have not changed in between.
		var crypt = UhihimeCryptManager.CreateAPICrypt(_sessionKey, _sessionNo);

		byte[] encrypted = crypt.Encrypt(bytes);
		return encrypted;
	}

	protected override T _JsonToObject<T>(string json)
	{
		// Null or empty JSON yields null without calling JsonReader.
		if (string.IsNullOrEmpty(json))
			return null;

		return JsonReader.Deserialize<T>(json);
	}

	protected override string _ObjectToJson(object obj)
	{
		// A null object yields a null string without calling JsonWriter.
		if (obj == null)
			return null;

		return JsonWriter.Serialize(obj);
	}

	#endregion internal method

	/// <summary>
	/// ヘッダー作成
	/// </summary>
	private Dictionary<string, string> CreateHeader(bool keyFlg = true, bool lanrorioToken = false, string loadticket = null, string newGtz = null)
	{
		// Besides returning the header, this sets _sessionNo and _sessionKey as side effects.
		// Every API method calls it just before _Request, and the values stay until the next call.
		var header = new Dictionary<string, string>();
		// A load ticket means there is no user id yet: _sessionNo goes to 0 and the ticket goes
		// into X-loadticket.
		if (loadticket != null)
		{
			_sessionNo = 0;
			header["X-loadticket"] = loadticket;
		}
		else
		{
			// Otherwise the session number is the account's user id, read fresh for each header.
			_sessionNo = AccountManager.GetUserId();
		}

		// With keyFlg false, none of the token logic runs and the key is cleared in the else
		// branch.
		if (keyFlg)
		{
			// An explicit new token takes priority over both stored game tokens.
			if (newGtz != null)
			{
				_sessionKey = newGtz;
			}
			else
			{
				string newGameToken = string.Empty;

				// lanrorioToken chooses which stored token becomes the session key: Parrot by
				// default, Lanrorio when true.
				if (lanrorioToken == false)
				{
					newGameToken = AccountManager.GetParrotGameToken();
				}
				else
				{
					newGameToken =  AccountManager.GetLanrorioGameToken();
				}

				// In every case this condition covers, _sessionKey ends up equal to newGameToken,
				// so a null token leaves the key null and the session-key header is not written.
				if (newGameToken == null || _sessionKey == null || _sessionKey.CompareTo(newGameToken) != 0)
				{
					//すでにあるゲームトークンと違っている場合は上書き
					_sessionKey = newGameToken;
				}
			}
			// The session-key header is written only for a non-null key; an empty string would
			// still be sent.
			if (_sessionKey != null)
			{
				header["X-uh.amebaspgame.com"] = _sessionKey;
			}
		}
		else
		{
			// Clearing the key here also changes what Encrypt and Decrypt receive for this
			// request.
			_sessionKey = null;
		}
		// Logs the session number on every header build.
		UnityEngine.Debug.Log("sessionNo="+_sessionNo);

		// X-client-token is added whenever a Parrot game token exists, whatever keyFlg is.
		if (string.IsNullOrEmpty(AccountManager.GetParrotGameToken()) == false)
		{
			header["X-client-token"] = AccountManager.GetParrotGameToken();
		}

		//デバイスID
		if (string.IsNullOrEmpty(NativePlatformManager.Instance.device_id) == false)
		{
			header["X-device-id"] = NativePlatformManager.Instance.device_id;
		}

		// User-Agent, device model and OS version are set on every request with no null checks.
		header["User-Agent"] = ASU.Bindings.ASFoundationGetUserAgent();
		header["X-device-model"] = UnityEngine.SystemInfo.deviceModel;
		header["X-os-version"] = UnityEngine.SystemInfo.operatingSystem;

		return header;
	}

	private void _Request<T>(
		ResponseProtocolType protocolType,
		int retry,
		string token,
		string url = null,
		Dictionary<string, object> data = null,
		Action<T> onSuccess = null,
		Action<SgApiErrorInfo> onFail = null,
		Dictionary<string, string> header = null,
		float timeoutSec = 0,
		int timeoutRetry = 0
		) where T : class
	{
		// A null body, as some API methods pass, is replaced here so the shared fields can always
		// be added.
		if (data == null)
			data = new Dictionary<string, object>();

		// アプリバージョン
		if (!data.ContainsKey("appVer"))
		{
			// Each shared field is filled only when the caller has not already set that key, so
			// values set by the API method take priority.
			data["appVer"] = DeviceInfo.BundleVersion;
		}

		//デバイスタイプ
		if (!data.ContainsKey("deviceType"))
		{
			// The same constant string is sent for every request.
			data["deviceType"] = "ANDROID";
		}
		
		//デバイストークン
		if (!data.ContainsKey("deviceToken"))
		{
			// Added only when the service returns a non-empty token; otherwise the body carries no
			// deviceToken at all.
			var deviceToken = UchihimeNotificatonService.GetDeviceToken();
			if (!string.IsNullOrEmpty(deviceToken))
			{
				data["deviceToken"] = deviceToken;
			}
		}

		//ルート状態
		object cachedRoot = CacheManager.Instance.Get(CacheManager.CacheKey.APPROOT);
		// appRoot is the one shared field written without a ContainsKey check, so any value set by
		// the caller is replaced.
		if (cachedRoot!=null)
		{
			data["appRoot"] = cachedRoot;
		}
		else
		{
			// On a cache miss the root check runs synchronously on this call, and the bool is
			// stored for 1800 seconds; later requests in that window reuse the cached value.
			bool appRoot = HardwareInfo.IsRootSystem(); //ここはSyncで
			cachedRoot = appRoot;
			//っ端末状態は30分
			CacheManager.Instance.Add(CacheManager.CacheKey.APPROOT, cachedRoot, 1800);
			data["appRoot"] = cachedRoot;
		}

		// 個人ごとにユニークなリクエストトークン割り当てる
		if (!data.ContainsKey("token"))
		{
			//とりあえず一意になればいい
			if (string.IsNullOrEmpty(token))
			{
				// Keeps the digits after the seventh; a ten-digit Unix time keeps its last three,
				// so 9876543210 becomes "210".
				string curtime = DataManager.GetNowUnixTime().ToString().Substring(7);
				int urllen = url.Length;
				int domainlen = GameDefine.APP_SERVER_DOMAIN.Length;
				// Removes the domain prefix by length, leaving a path such as "quest/end"; a URL
				// no longer than the domain is used whole.
				string requrl = (urllen > domainlen) ? url.Substring(domainlen) : url;
				// Uses the local user's counter when local data exists, otherwise a random value
				// from 0 to 127, since the int overload of Random.Range excludes its maximum.
				byte randumInt = DataManager.GetLocalUserData() != null ? DataManager.GetLocalUserData().count : (byte)UnityEngine.Random.Range(0, 128);
				// Takes five characters starting at index 3, so the game token needs at least
				// eight characters. With no token the fixed "abc" is used.
				var gtoken = AccountManager.GetGameToken() == null ? "abc" : AccountManager.GetGameToken().Substring(3, 5);
				// Example: domain + "quest/end", user 42, token characters "ABCDE", time digits
				// "210" and counter 7 give "quest/end_42_ABCDE_210_7".
				token = requrl + "_" + AccountManager.GetUserId() + "_" + gtoken + "_" + curtime + "_" + randumInt;
				// Advancing and saving the counter makes the next generated token differ even when
				// the time digits match.
				if (DataManager.GetLocalUserData() != null) { DataManager.GetLocalUserData().AddCount(); DataManager.SaveLocalData(); }
			}

			// A caller-supplied token is used as is. The same variable is captured by the failure
			// callback, so the error carries the token that was sent.
			data["token"] = token;
		}

		//リクエストヘッダ「requestId」に添付する利用者の情報　ゲストのときそれが無いので。ルート状態も
		if (!data.ContainsKey("userId"))
		{
			// userId is the _sessionNo set by the last CreateHeader call, which is 0 for
			// load-ticket requests.
			data["userId"] = _sessionNo;
		}

		// 通信ログ（開始）
		Stopwatch sw = new Stopwatch();
		// The stopwatch runs from here until one of the two callbacks stops it, so the logged time
		// covers the whole base Request, including any retries it performs.
		sw.Start();
		// The positional order here is protocol, url, body, callbacks, header, timeoutSec,
		// timeoutRetry, then retry last.
		Request<T>(
			protocolType,
			url,
			data,
			(arg) =>
			{
				// 通信ログ（成功）
				sw.Stop();
				// Logs the shortened URL and the elapsed milliseconds before clearing the
				// maintenance flag and calling onSuccess.
				MonoBehaviourSingleton<UchihimeLogger>.Instance.Log("API_SUCCESS\t{0}\tTime:{1}", MakeURLFilter(url), sw.ElapsedMilliseconds);

				//正常系
				_systemMaintenance = false;

				// A null onSuccess is allowed; the flag update and the log still happen.
				if (onSuccess != null)
					onSuccess(arg);
			},
			(SgApiErrorInfo errorInfo) =>
			{
				// 通信ログ（失敗）
				sw.Stop();
				// Attaches the request token to the error so onFail can read exactly what was
				// sent.
				errorInfo.token = token;
				// Without responseInfo the log carries the HTTP status code and message; with it,
				// the server's code and detail type.
				if (errorInfo.responseInfo == null)
				{
					MonoBehaviourSingleton<UchihimeLogger>.Instance.ErrorLog("API_ERROR\t{0}\tTime:{1}\tTYPE:{2}\tSTATUS_CODE:{3}\tMSG:{4}",
						MakeURLFilter(url),
						sw.ElapsedMilliseconds,
						errorInfo.errorType,
						errorInfo.statusCode,
						errorInfo.errorMsg);
				}
				else
				{
					MonoBehaviourSingleton<UchihimeLogger>.Instance.ErrorLog("API_ERROR\t{0}\tTime:{1}\tTYPE:{2}\tCODE:{3}\tDETAIL_TYPE:{4}",
						MakeURLFilter(url),
						sw.ElapsedMilliseconds,
						errorInfo.errorType,
						errorInfo.responseInfo.code,
						errorInfo.responseInfo.type);
				}

				// Only SYSTEM_MAINTENANCE sets the flag; any other error clears it, just as a
				// success does.
				if (errorInfo.errorType == SgApiClient.ApiErrorType.SYSTEM_MAINTENANCE)
				{
					_systemMaintenance = true;
				}
				else
				{
					_systemMaintenance = false;
				}

				// onFail is optional; the log and the flag update happen whether or not it is
				// given.
				if (onFail != null)
					onFail(errorInfo);
			},		  	
			header,
			timeoutSec,
			timeoutRetry,
			retry
		);
	}

}
