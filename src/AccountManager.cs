/*
 * Keeps one account record in memory, loads it from SaveDataManager in Start (or creates an empty
 * one), and writes the whole record back with AccountSave right after each change. UserRegist
 * starts a new user: it clears continue and ranking data, stores the id and registration token,
 * saves, then resets user status and tutorial state. The connect methods, UpdateParrot and
 * AccountUpdate edit parts of the same record. AccountReset deletes both the saved and the
 * in-memory copy, so the static getters return 0 or null until a method recreates it. The
 * registration and connection checks ask NativePlatformManager and do not read the record.
 */
using UnityEngine;
using TalsaRa;

/// <summary>
/// アカウント管理
/// </summary>
public class AccountManager : MonoBehaviourSingleton<AccountManager>
{
    // アカウント情報
    private AccountDataDto _accountDto;

    private string _clientToken;
    #region unityイベント

    void Awake()
    {
    }
    void Start()
    {
        // 既存アカウント取得
        if (_accountDto == null)
        {
            // Loading happens only while the field is still null, so a record created by a call
            // that ran before Start is not replaced by saved data.
            _accountDto = SaveDataManager.Instance.AccountLoad();
            if (_accountDto == null)
            {
                // Nothing was saved yet, so an empty record is used and the getters return its
                // defaults instead of null.
                _accountDto = new AccountDataDto();
            }
        }
    }
    #endregion

    /// <summary>
    /// ユーザー登録
    /// </summary>
    public void UserRegist(ulong userId, string gameToken, UserStatus status)
    {
        Debug.Log(RichTextUtil.Orange("UserRegist - userId : " + userId));
        // ゲームデータ削除
        DataManager.RemoveContinueData();
        DataManager.RemoveRankingData();

        if (_accountDto == null)
        {
            _accountDto = new AccountDataDto();
        }
        // 接続状態をOFF
        _accountDto.connect = false;

        _accountDto.userId = userId;
        // The registration token fills these two fields; gameToken is left as it was and is set
        // later by AccountUpdate.
        _accountDto.parrotGameToken = gameToken;
        // 登録時に返却されるGameTokenでチーム切替時は表示しない
        _accountDto.registGameToken = gameToken;

        // アカウント更新
        SaveDataManager.Instance.AccountSave(_accountDto);
		// The status is applied only after the record has been saved.
		DataManager.Instance.SetUserStatusData(status, false);

        TutorialManager.SetTutorialState(GameDefine.TutorialState.TUTORIAL_NONE);

    }

    /// <summary>
    /// アカウント更新成功
    /// </summary>
    public void AccountConnectSuccess()
    {
        if (_accountDto != null)
        {
            // 接続中に設定
            _accountDto.connect = true;
            // アカウント更新
            SaveDataManager.Instance.AccountSave(_accountDto);
        }
    }

    /// <summary>
    /// アカウント更新失敗
    /// </summary>
    public void AccountConnectFail()
    {
        if (_accountDto != null)
        {
            // 接続状態をOFF
            _accountDto.connect = false;
            // Only gameToken is cleared; userId and registGameToken stay, so GetUserId and
            // GetRegistToken still return them.
            _accountDto.gameToken = null;
            // アカウント更新
            SaveDataManager.Instance.AccountSave(_accountDto);
        }
    }

    /// <summary>
    /// Parrotパス更新
    /// </summary>
    public void UpdateParrot(ParrotConnectDto dto)
    {
        if (_accountDto == null)
        {
            _accountDto = new AccountDataDto();
        }
        // The record applies the dto to itself, and then the whole record is saved.
        _accountDto.UpdateParrot(dto);
        // アカウント更新
        SaveDataManager.Instance.AccountSave(_accountDto);
    }

    /// <summary>
    /// アカウント更新
    /// </summary>
    public void AccountUpdate(string gameToken, ulong userId = 0, bool connectFlg = false)
    {
        if (_accountDto == null)
        {
            _accountDto = new AccountDataDto();
        }
        // A false connectFlg never clears the flag; it leaves the stored value as it is.
        if (connectFlg)
        {
            _accountDto.connect = true;
        }
        // A userId of 0 keeps the stored id, so AccountUpdate("t") changes only the token fields.
        if (userId > 0)
        {
            _accountDto.userId = userId;
        }
        _accountDto.gameToken = gameToken;
        // 登録時に返却されたGameTokenを保存
        if (_accountDto.registGameToken == null)
        {
            // Only the first token is kept here, but UserRegist overwrites registGameToken every
            // time.
            _accountDto.registGameToken = gameToken;
        }

        // アカウント更新
        SaveDataManager.Instance.AccountSave(_accountDto);
    }

    /// <summary>
    /// アカウントリセット
    /// </summary>
    public  void AccountReset()
    {
        // Start runs only once, so the record is not reloaded; it comes back only when a method
        // such as AccountUpdate creates a new one.
        SaveDataManager.Instance.AccountRemove();

        // メモリも削除
        _accountDto = null;
    }

    /// <summary>
    /// アカウント取得
    /// </summary>
    public AccountDataDto GetAccount()
    {
        return _accountDto;
    }

    /// <summary>
    /// ユーザー登録済みか
    /// </summary>
    public static bool IsUserRegistrationExist()
    {
        // 端末登録用GameTokenを持たないか
        if (!NativePlatformManager.Instance.IsNeedDeviceRegister() &&
            // 端末にユーザー登録済みか
            !NativePlatformManager.Instance.IsNeedApplicationCreate()
            )
        {
            // A user counts as registered only when neither device registration nor application
            // creation is still needed.
            return true;
        }
        return false;
    }

    /// <summary>
    /// UserId取得
    /// </summary>
    public static ulong GetUserId()
    {
        // Returns 0 when there is no record, which is the same value as an unset id.
        return (ulong)(Instance._accountDto == null ? 0 : Instance._accountDto.userId);
    }

    /// <summary>
    /// GameToken取得
    /// </summary>
    public static string GetGameToken()
    {
        // The token is read through the record's GetGameToken method, not from the gameToken
        // field.
        return Instance._accountDto == null ? null : Instance._accountDto.GetGameToken();
    }

    /// <summary>
    /// GameToken取得
    /// </summary>
    public static string GetParrotGameToken()
    {
        return Instance._accountDto == null ? null : Instance._accountDto.GetParrotGameToken();
    }
    public static string GetLanrorioGameToken()
    {
        return Instance._accountDto == null ? null : Instance._accountDto.GetLanrorioGameToken();
    }
    /// <summary>
    /// ユーザー登録時にもらったゲームトークン取得
    /// </summary>
    public static string GetRegistToken()
    {
        return Instance._accountDto == null ? null : Instance._accountDto.registGameToken;
    }

    /// <summary>
    /// ゲーム接続成功しているか
    /// </summary>
    public static bool IsConnect()
    {
        // This ignores the connect flag stored in the record.
        return !NativePlatformManager.Instance.IsNeedApplicationCreate();
    }
}
