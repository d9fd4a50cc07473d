/*
 * Singleton that holds the device and user credentials and the settings for native platform calls.
 * The device id, device token, user token, user id and migration setters write through to Keychain
 * under keys suffixed with the build type; user-scoped keys also include application_id. Start
 * reads those keys back. Settings come from a serialized object cast in OnAwake, and
 * application_id, the build-type suffix and GetHost all depend on it. Request wraps a request in a
 * connection bound to those settings, and Connect or Retry hands that connection to the shared
 * NetworkManager.
 */
using UnityEngine;
using NativePlatform;
using System.Security.Cryptography;

public class NativePlatformManager : TalsaRa.MonoBehaviourSingleton<NativePlatformManager> 
{
    private string _device_id;
    private string _device_token;
    private string _user_token;
    private string _user_id;
    private string _migration;
    private bool _canMakePayments;
    private string _tid;

    private string _productId;
    private string _model_name;
    private string _os_name;
    private string _os_version;

    [UnityEngine.SerializeField]
    private string _purchaseData;

    [UnityEngine.SerializeField]
    private string _signature;

    [UnityEngine.SerializeField]
    private UnityEngine.Object _settingObject;
    /// <summary>
    /// Stays null when _settingObject is missing or isn't a NativePlatformSettingsBase, which makes
    /// application_id empty and GetHost fail.
    /// </summary>
    private NativePlatformSettingsBase _settings;

    // ------------------------------------------
    public string application_id
    {
        get
        {
            // With no settings this returns an empty string, which also changes every user-scoped
            // Keychain key built from it.
            if (_settings != null)
            {
                return _settings.application_id;
            }
            return string.Empty;
        }
    }

    public string application_secret
    {
        get
        {
            if (_settings != null)
            {
                return _settings.application_secret;
            }
            return string.Empty;
        }
    }

    private string buildType
    {
        get
        {
            var buildType = NativePlatformBuildType.NONE;
            // Missing settings or a NONE build type fall back to RELEASE, whose suffix is empty.
            // With DEVELOP, the device id key becomes "device_iddevelop".
            if (_settings != null && _settings.buildType != NativePlatformBuildType.NONE)
            {
                buildType = _settings.buildType;
            }
			else {
				buildType = NativePlatformBuildType.RELEASE;
			}

            switch (buildType)
            {
                case NativePlatformBuildType.RELEASE:
                    return string.Empty;
                case NativePlatformBuildType.DEVELOP:
                    return "develop";
                case NativePlatformBuildType.STAGING:
                    return "staging";
                case NativePlatformBuildType.LOCAL:
                    return "local";
                default:
                    // Any enum value not listed above gets the suffix "xxx".
                    return "xxx";
            }
        }
    }

    public string device_id
    {
        get { return _device_id; }
        set
        {
            _device_id = value;
            // This key has no application_id, unlike the user_token, user_id and migration keys.
            Keychain.ItemAdd("device_id" + this.buildType, _device_id);
        }
    }
    public string device_token
    {
        get { return _device_token; }
        set
        {
            _device_token = value;
            // The current _device_id is passed as the third argument here and again when Start
            // reads the token, so device_id should be set before device_token.
            Keychain.ItemAdd("device_token" + this.buildType, _device_token, _device_id);
        }
    }
    public string user_token
    {
        get { return _user_token; }
        set
        {
            _user_token = value;
            // Keyed by application_id and build type, and also passed _device_id, like
            // device_token.
            Keychain.ItemAdd("user_token" + application_id + this.buildType, _user_token, _device_id);
        }
    }
    public string user_id
    {
        get { return _user_id; }
        set
        {
            _user_id = value;
            // Keyed by application and build type, with no device id argument.
            Keychain.ItemAdd("user_id" + application_id + this.buildType, _user_id);
        }
    }
    public string migration
    {
        get { return _migration; }
        set
        {
            _migration = value;
            // Keyed the same way as user_id.
            Keychain.ItemAdd("migration" + application_id + this.buildType, _migration);
        }
    }
    public bool canMakePayments
    {
        get { return _canMakePayments; }
        set
        {
            _canMakePayments = value;
        }
    }
    public string tid
    {
        get { return _tid; }
        set
        {
            _tid = value;
        }
    }
    public string productId
    {
        get { return _productId; }
        set
        {
            _productId = value;
        }
    }
    public string model_name
    {
        get { return _model_name; }
        set
        {
            _model_name = value;
        }
    }
    public string os_name
    {
        get { return _os_name; }
        set
        {
            _os_name = value;
        }
    }
    public string os_version
    {
        get { return _os_version; }
        set
        {
            _os_version = value;
        }
    }
    public string purchaseData
    {
        get { return _purchaseData; }
        set
        {
            _purchaseData = value;
        }
    }
    public string signature
    {
        get { return _signature; }
        set
        {
            _signature = value;
        }
    }
    public string client_ip
    {
        get { return Network.player.ipAddress; }
    }

    public bool IsNeedDeviceRegister()
    {
        // True when the token is null or empty, meaning the device has not been registered yet.
        return (string.IsNullOrEmpty(device_token)) ? true : false;
    }

    public bool IsNeedApplicationCreate()
    {
        // True when no user token is stored for the current application and build type.
        return (string.IsNullOrEmpty(user_token)) ? true : false;
    }

    public string GetHost()
    {
        // Logs and returns an empty host rather than throwing when settings are missing.
        if (_settings == null)
        {
            Debug.LogError("settings is null.");
            return string.Empty;
        }

        return _settings.GetHostName();
    }

    // ------------------------------------
    public static string GetModelName()
    {
        // Commas in the model string become periods, so "Model,2" becomes "Model.2".
        var result = SystemInfo.deviceModel;

        // カンマをピリオドに変更
        return result.Replace(',', '.');
    }

    public static string GetOsName()
    {
        var result = "Unknown";

        // The result is always "Android", whatever device the code runs on.
        result = "Android"; // android固定

        return result;
    }

    public static string GetOsVersion()
    {
        var result = SystemInfo.operatingSystem;
        if (string.IsNullOrEmpty(result))
        {
            return string.Empty;
        }

        // Picks the first space-separated token made only of digits, '.' and ',' that contains at
        // least one separator. "OS 10.1 API-29" gives "10.1", while "10" alone is skipped because
        // it has no separator.
        var seps = result.Split(new char[] { ' ' });
        if (seps == null)
        {
            return string.Empty;
        }

        if (seps.Length == 0)
        {
            return string.Empty;
        }

        foreach (var t in seps)
        {
            bool isOsVer = true;
            bool isSeparator = false;
            foreach (var c in t)
            {
                if (c >= '0' && c <= '9')
                {
                    continue;
                }
                
                if (c == '.' || c == ',')
                {
                    isSeparator = true;
                }
                else
                {
                    isOsVer = false;
                    break;
                }
            }

            if (isOsVer && isSeparator)
            {
                return t;
            }
        }

        // When no token qualifies, the whole operating system string is returned unchanged.
        return result;
    }
    
    // -------------------------------------------
    /// <summary>
    /// The Awake is called immediately when script loading (needs only one time)
    /// </summary>
    protected override void OnAwake()
    {
        // Keep alive when another scene loaded.
        DontDestroyOnLoad(this.gameObject);

        // チェック
        if (_settingObject == null)
        {
            Debug.LogError("please set settingObject.");
        }
        else
        {
            // The "as" cast yields null for an object of another type, leaving _settings null
            // without any log.
            _settings = (_settingObject as NativePlatformSettingsBase);
        }

    }

    /// <summary>
    /// The Start called when this script enable first time.
    /// ・You can set a starting value to the members.
    /// </summary>
    void Start()
    {
        // The device id is read first because the token reads below pass it as the third argument.
        // The user keys include application_id, so they depend on _settings from OnAwake.
        _device_id =  Keychain.GetItem("device_id" + this.buildType);
        _device_token =  Keychain.GetItem("device_token" + this.buildType, _device_id);
        _user_token = Keychain.GetItem("user_token" + application_id + this.buildType, _device_id);
        _user_id = Keychain.GetItem("user_id" + application_id + this.buildType);
        _migration = Keychain.GetItem("migration" + application_id + this.buildType);
    }

    // ------------------------------------------------------------------------------

    public TalsaRa.INetworkConnection Request<TRequest, TResponse, TResponseDto>(TRequest request) 
        where TRequest : NativePlatformRequestBase<TResponse, TResponseDto>
        where TResponse : NativePlatformResponseBase<TResponseDto>
        where TResponseDto : ResponseDtoBase
    {
        // ネットワーク通信用クラスを作成
        var connection = new TalsaRa.NetworkConnection<TRequest, TResponse, TResponseDto>(request, _settings);

        // The connection gets the current _settings, but nothing is sent until Connect is called
        // with it.
        return connection;
    }

    public void Connect(TalsaRa.INetworkConnection connection)
    {
        // ネットワーク管理クラス
        var manager = TalsaRa.MonoBehaviourSingleton<TalsaRa.NetworkManager>.Instance;
        // Without a NetworkManager instance nothing is sent and no callback fires.
        if (manager != null)
        {
            // リクエスト
            connection.Connect(manager);
        }
    }

    public void Retry(TalsaRa.INetworkConnection connection)
    {
        // ネットワーク管理クラス
        var manager = TalsaRa.MonoBehaviourSingleton<TalsaRa.NetworkManager>.Instance;
        // Retry does the same as Connect and reuses the same connection object, so its request,
        // callbacks and retryStep carry over.
        if (manager != null)
        {
            // リトライ
            connection.Connect(manager);
        }
    }
}
