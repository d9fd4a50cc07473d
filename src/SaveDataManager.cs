/// <summary>
/// Keeps one persistent instance that owns fourteen save-work objects, one per kind of stored data,
/// and forwards each save, load or remove call to the matching work. The Instance getter builds the
/// object on first use, and Awake creates the works, registers the instance and keeps it across
/// scene loads. Setup calls Setup on every work, starting with account and user data. A few
/// wrappers add behaviour: removing user data also removes continue data, an absent shop list loads
/// as empty, and daily data is saved without its gacha list.
/// </summary>
public class SaveDataManager : UnityEngine.MonoBehaviour
{
	private MasterSaveWork _masterSaveWork;

	private MasterHimeInfoSaveWork _masterHimeInfoSaveWork;

	private AssetSaveWork _assetSaveWork;

	private AccountSaveWork _accountSaveWork;

	private UserSaveWork _userSaveWork;

	private ContinueSaveWork _continueSaveWork;

	private ShopTransactionWork _shopTransactionWork;

	private PaySaveWork _paySaveWork;

	private PayLogSaveWork _payLogSaveWork;

	private LocalSaveWork _localSaveWork;

	private TipsSaveWork _tipsSaveWork;

	private EvolutionInfoSaveWork _evoInfoSaveWork;

	private DailyGetSaveWork _dailySaveWork;

	private SupportSendSaveWork _supportSaveWork;

	/// <summary>
	/// Makes Awake run its body at most once per component, whether Unity calls it or the Instance
	/// getter does.
	/// </summary>
	private bool _awake;

	/// <summary>
	/// Holds the single live instance. OnDestroy clears it, and the next Instance access then
	/// builds a fresh one.
	/// </summary>
	private static SaveDataManager _instance = null;

	public static SaveDataManager Instance
	{
		get
		{
			if (_instance == null)
			{
				// When no instance exists, a new GameObject hosts the component.
				UnityEngine.GameObject gameObject = new UnityEngine.GameObject("SaveDataManager");
				_instance = gameObject.AddComponent<SaveDataManager>();
				// Awake is called directly so the works exist before the getter returns. If Unity
				// has already run Awake during AddComponent, the _awake flag turns this call into
				// a no-op.
				_instance.Awake();
			}
			return _instance;
		}
	}

	private void Awake()
	{
		if (!_awake)
		{
			_awake = true;
			// A later copy destroys its own GameObject and keeps the first instance. Its _awake
			// flag is already set, so it never creates works of its own.
			if (_instance != null)
			{
				UnityEngine.Object.Destroy(base.gameObject);
				return;
			}
			_instance = this;
			_masterSaveWork = new MasterSaveWork();
			_masterHimeInfoSaveWork = new MasterHimeInfoSaveWork();
			_assetSaveWork = new AssetSaveWork();
			_accountSaveWork = new AccountSaveWork();
			_userSaveWork = new UserSaveWork();
			_continueSaveWork = new ContinueSaveWork();
			_shopTransactionWork = new ShopTransactionWork();
			_paySaveWork = new PaySaveWork();
			_payLogSaveWork = new PayLogSaveWork();
			_localSaveWork = new LocalSaveWork();
			_tipsSaveWork = new TipsSaveWork();
			_evoInfoSaveWork = new EvolutionInfoSaveWork();
			_dailySaveWork = new DailyGetSaveWork();
			_supportSaveWork = new SupportSendSaveWork();
			// Without this the instance and its works would be lost on the next scene load.
			UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
		}
	}

	public virtual void OnDestroy()
	{
		// Only the registered instance resets the static field, so destroying a duplicate copy
		// leaves the live one in place.
		if (_instance == this)
		{
			_instance = null;
			_awake = false;
		}
	}

	public void Setup(string userId, string gameToken = null)
	{
		_accountSaveWork.Setup();
		_userSaveWork.Setup();
		_masterSaveWork.Setup();
		_masterHimeInfoSaveWork.Setup();
		_assetSaveWork.Setup();
		_continueSaveWork.Setup();
		_shopTransactionWork.Setup();
		_paySaveWork.Setup();
		_payLogSaveWork.Setup();
		_localSaveWork.Setup();
		_tipsSaveWork.Setup();
		_evoInfoSaveWork.Setup();
		_dailySaveWork.Setup();
		_supportSaveWork.Setup();
	}

	public void UserSave(SaveDataDto saveData)
	{
		_userSaveWork.Save(saveData);
	}

	public SaveDataDto UserLoad()
	{
		return _userSaveWork.Load();
	}

	public void UserRemove()
	{
		_userSaveWork.Remove();
		// Continue data is cleared together with user data, so no continue state outlives the user
		// it belonged to.
		ContinueRemove();
	}

	public void MasterSave(MasterDataDto saveData)
	{
		_masterSaveWork.Save(saveData);
	}

	public MasterDataDto MasterLoad()
	{
		return _masterSaveWork.Load();
	}

	public void MasterRemove()
	{
		_masterSaveWork.Remove();
	}

	public void MasterHimeInfoSave(UH.HimeInfoList saveData)
	{
		_masterHimeInfoSaveWork.Save(saveData);
	}

	public UH.HimeInfoList MasterHimeInfoLoad()
	{
		return _masterHimeInfoSaveWork.Load();
	}

	public void MasterHimeInfoRemove()
	{
		_masterHimeInfoSaveWork.Remove();
	}

	public void ContinueSave(ContinueDataDto saveData)
	{
		_continueSaveWork.Save(saveData);
	}

	public ContinueDataDto ContinueLoad()
	{
		return _continueSaveWork.Load();
	}

	public void ContinueRemove()
	{
		_continueSaveWork.Remove();
	}

	public void ShopTransactionSave(System.Collections.Generic.List<ShopTransactionData> saveData)
	{
		_shopTransactionWork.Save(saveData);
	}

	public System.Collections.Generic.List<ShopTransactionData> ShopTransactionLoad()
	{
		System.Collections.Generic.List<ShopTransactionData> list = _shopTransactionWork.Load();
		// A missing list comes back empty rather than null, so callers can iterate it without a
		// null check.
		if (list == null)
		{
			list = new System.Collections.Generic.List<ShopTransactionData>();
		}
		return list;
	}

	public void PaySave(PayDataDto saveData)
	{
		_paySaveWork.Save(saveData);
	}

	public PayDataDto PayLoad()
	{
		PayDataDto result = _paySaveWork.Load();
		return result;
	}

	public void PayRemove()
	{
		_paySaveWork.Remove();
	}

	public void PayLogSave(PayDataDto saveData)
	{
		_payLogSaveWork.Save(saveData);
	}

	public PayDataDto PayLogLoad()
	{
		return _payLogSaveWork.Load();
	}

	public void LocalSave(LocalUserData saveData)
	{
		_localSaveWork.Save(saveData);
	}

	public LocalUserData LocalLoad()
	{
		return _localSaveWork.Load();
	}

	public void LocalRemove()
	{
		_localSaveWork.Remove();
	}

	public void TipsSave(TipsDataDto saveData)
	{
		_tipsSaveWork.Save(saveData);
	}

	public TipsDataDto TipsLoad()
	{
		return _tipsSaveWork.Load();
	}

	public void TipsRemove()
	{
		_tipsSaveWork.Remove();
	}

	public void EvolutionInfoSave(EvolutionMaterialDataDto saveData)
	{
		_evoInfoSaveWork.Save(saveData);
	}

	public EvolutionMaterialDataDto EvolutionInfoLoad()
	{
		return _evoInfoSaveWork.Load();
	}

	public void EvolutionInfoRemove()
	{
		_evoInfoSaveWork.Remove();
	}

	public void DailyDataSave(DailyDataDto saveData)
	{
		// The gacha list is detached, so the work saves the object with gacha set to null. The
		// list is then put back, leaving the caller's object as it was. If Save throws, the
		// reattachment is skipped and gacha stays null.
		System.Collections.Generic.List<DailyGachaInfo> gacha = saveData.gacha;
		saveData.gacha = null;
		_dailySaveWork.Save(saveData);
		saveData.gacha = gacha;
	}

	public DailyDataDto DailyDataLoad()
	{
		return _dailySaveWork.Load();
	}

	public void DailyDataRemove()
	{
		_dailySaveWork.Remove();
	}

	public void AssetDBSave(AssetDataBaseDto saveData)
	{
		_assetSaveWork.Save(saveData);
	}

	public AssetDataBaseDto AssetDBLoad()
	{
		return _assetSaveWork.Load();
	}

	public void AssetDBRemove()
	{
		_assetSaveWork.Remove();
	}

	public void AccountSave(AccountDataDto saveData)
	{
		_accountSaveWork.Save(saveData);
	}

	public AccountDataDto AccountLoad()
	{
		return _accountSaveWork.Load();
	}

	public void AccountRemove()
	{
		_accountSaveWork.Remove();
	}

	public void SupportCreateSave(string path, SgApiErrorInfo errorInfo)
	{
		// Both arguments pass unchanged to the support work, with no checks at this level.
		_supportSaveWork.CreateSave(path, errorInfo);
	}

	public void SupportCopyDecryptLoad(string basePath, string createPath)
	{
		// The two paths are forwarded as given; nothing here validates them or checks that they
		// differ.
		_supportSaveWork.CopyDecryptLoad(basePath, createPath);
	}
}
