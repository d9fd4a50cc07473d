/*
 * Debug screen for account, user data and master data. The register, user-load and remove buttons
 * need two clicks: the first arms a flag and SetLabel adds "Sure?" to that button, and the second
 * runs the action. Each of these handlers clears every other flag, so pressing a different button
 * cancels a pending one. DataCheck reads AccountManager and DataManager into three status labels,
 * and the server callbacks call it again to refresh them. The back and base buttons change scenes,
 * and master load runs at once without any confirmation.
 */
using UnityEngine;
using TalsaRa;

public class OtaScene : MonoBehaviour
{
	[SerializeField] private UILabel _dataCheckLabel ;
	[SerializeField] private UILabel _registNewLabel ;
	[SerializeField] private UILabel _userLoadLabel ;
	[SerializeField] private UILabel _removeUUIDLabel ;
	[SerializeField] private UILabel _removeUserLabel ;
	[SerializeField] private UILabel _removeMasterDataLabel ;
	[SerializeField] private UILabel _masterLoad ;
	[SerializeField] private UILabel _keychainLabel ;
	[SerializeField] private UILabel _userDataLabel ;
	[SerializeField] private UILabel _masterDataLabel ;
    [SerializeField] private UIInput _userIDInput;

	
	/// <summary>
	/// Each flag marks a button armed by its first click. At most one is true after any handler
	/// runs, because every handler that sets one clears the others.
	/// </summary>
	private bool _registNew = false;
	private bool _userLoad = false;
	private bool _removeUUID = false;
	private bool _removeSaveData = false;
	private bool _removeMasterData = false;
	
	// Use this for initialization
	void Start ()
	{
		SetLabel();
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	private void OnClickBackButton()
	{
		GameManager.ChangeScene(GameManager.Scenes.DebugSelect);
	}
	
	private void OnClickBaseButton()
	{
		// The title scene needs both user status and master data loaded. If either is missing, an
		// error is logged and the scene stays here.
		if(DataManager.GetUserStatus() == null || DataManager.GetMasterData() == null)
		{
			Debug.LogError("Not yet ready. (Data Nothing.)" );
			return;
		}
			
		GameManager.ChangeScene(GameManager.Scenes.Title);
	}
	
	private void DataCheck()
	{
		string keychain,userData,masterData;
		
		// With no stored registration, all three labels read None and DataManager is not checked
		// at all.
		if(!AccountManager.IsUserRegistrationExist())
		{
			keychain = "Account None.";
			userData = "UserData None.";
			masterData = "MasterData None.";
		}
		else
		{
			// When a registration exists, the ID and token come from AccountManager whether or not
			// user or master data are loaded.
			keychain = "UserID - " + AccountManager.GetUserId() + "\ngameToken - " + AccountManager.GetGameToken();
			
			IUserStatus user = DataManager.GetUserStatus();
			if(user == null)
			{
				userData = "UserData None.";
			}
			else
			{
                userData = "UserID - " + AccountManager.GetUserId() + "\nUserName - " + user.name;
			}
			
			if(DataManager.GetMasterData() == null)
			{
				masterData = "MasterData None.";
			}
			else
			{
				ulong version = DataManager.Instance.GetMasterVersion();
				masterData = "Master Ver." + version;
			}
		}
		
		_keychainLabel.text = keychain;
		_userDataLabel.text = userData;
		_masterDataLabel.text = masterData;

	}
	
	private void OnClickDataCheck()
	{
		DataCheck();
	}
	
	private void OnClickRegistNew()
	{
		// Registering is refused while user status is loaded. This check runs before arming, so
		// the flags stay as they were.
		if(DataManager.GetUserStatus() != null)
		{
			Debug.LogError("Regist New Error - UserData Exist!");
			return;
		}
		
		if(_registNew)
		{
			UchihimeGameService.Instance.UserRegist(
				onSuccess: () =>
				{
                    Debug.Log("OtaTest UserRegist Success!");
					// After a successful registration, local master data is removed and its armed
					// flag cleared, then the labels are refreshed.
					DeleteMasterData();
					_removeMasterData = false;
					DataCheck();
				},
				onFail: (SgApiErrorInfo errorInfo) =>
				{
					Debug.LogError("OtaTest UserRegist Fail!");
				}
			);
			// The flag is cleared as soon as the request is sent, before either callback arrives.
			_registNew = false;
		}
		else
		{
			_registNew = true;
		}
		
		_userLoad = false;
		_removeUUID = false;
		_removeSaveData = false;
		_removeMasterData = false;
		
		SetLabel();
	}
	
	private void OnClickUserLoad()
	{
		// Loading needs a stored registration. Without one, nothing is armed and the labels stay
		// as they were.
		if(!AccountManager.IsUserRegistrationExist())
		{
			Debug.LogError("User Load Error - Registration None!");
			return;
		}
		
		if(_userLoad)
		{
            UchihimeGameService.Instance.LoadUserStatus(
				onSuccess: () =>
				{
                    Debug.Log("OtaTest UserLoad Success!");
					DataCheck();
				},
				onFail: (SgApiErrorInfo  errorInfo) =>
				{
                    Debug.LogError("OtaTest UserLoad Fail!");
				}
			);
			
			_userLoad = false;
		}
		else
		{
			_userLoad = true;
		}
		
		_registNew = false;
		_removeUUID = false;
		_removeSaveData = false;
		_removeMasterData = false;
		
		SetLabel();
	}
	
	private void OnClickRemoveUUID()
	{
		if(_removeUUID)
		{
			// The second click resets the account at once, with no callback, and the labels are
			// not refreshed by DataCheck.
			AccountManager.Instance.AccountReset();
			_removeUUID = false;
		}
		else
		{
			_removeUUID = true;
		}
		
		_registNew = false;
		_userLoad = false;
		_removeSaveData = false;
		_removeMasterData = false;
		
		SetLabel();
	}
	
	private void OnClickRemoveUser()
	{
		if(_removeSaveData)
		{
			DeleteSaveData();
			_removeSaveData = false;
		}
		else
		{
			_removeSaveData = true;
		}
		
		
		_registNew = false;
		_userLoad = false;
		_removeUUID = false;
		_removeMasterData = false;
		SetLabel();
	}
	
	private void OnClickRemoveMaster()
	{
		if(_removeMasterData)
		{
			DeleteMasterData();
			_removeMasterData = false;
		}
		else
		{
			_removeMasterData = true;
		}
		
		
		_registNew = false;
		_userLoad = false;
		_removeUUID = false;
		_removeSaveData = false;
		SetLabel();
	}
	
	private void OnClickMasterLoad()
	{
        // The request runs on a single click and leaves every armed flag unchanged. Success
        // refreshes the status labels.
        UchihimeGameService.Instance.GetMaster(
			false,
			onSuccess: () =>
			{
                Debug.Log("OtaTest GetMaster Success!");
				DataCheck();
			},
			onFail: (SgApiErrorInfo errorInfo) =>
			{
				Debug.LogError("OtaTest GetMaster Fail!");
			}
		);
	}

	private void OnClickDecryptSupportData()
	{
	}

	/// <summary>
	/// Button labels follow the flags: an armed button shows "Sure?", and the others show their
	/// plain text.
	/// </summary>
	private void SetLabel()
	{
		_dataCheckLabel.text = "Data Check";
		_registNewLabel	.text = _registNew ? "1. Regist New Sure?" : "1. Regist New";
		_userLoadLabel.text = _userLoad ? "User Load Sure?" : "User Load";
		_removeUUIDLabel.text = _removeUUID ? "Remove Account Sure?" : "Remove Account";
		_removeUserLabel.text = _removeSaveData ? "Remove UserData Sure?" : "Remove UserData";
		_removeMasterDataLabel.text = _removeMasterData ? "Remove MasterData Sure?" : "Remove MasterData";
	}
	
	private void DeleteSaveData()
	{
		DataManager.RemoveSaveData();
	}
	
	/// <summary>
	/// Also called from the registration success callback, not only from the remove-master button.
	/// </summary>
	private void DeleteMasterData()
	{
		DataManager.RemoveMasterData();	
	}

}
