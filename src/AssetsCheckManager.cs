/*
 * Checks and downloads game assets before an asset-checking screen starts. On start it makes sure
 * the user status is loaded, asks the game service for new assets, and then loads the "Shared"
 * bundle. UpdateAssetsList downloads the needed asset bundles when the list has changed and shows
 * a progress window while they arrive. Complete is called once for each finished download and
 * updates counters that the polling loop reads. After that, the UI manager is initialized. The
 * static GetHimeName helper is also used by the list cells.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AssetsCheckManager : MonoBehaviour
{
	[SerializeField]
	public AssetsCheckUIManager uiManager;
	
	[SerializeField]
	public AssetsCheckBGContainer bgContainer;
	
	[SerializeField]
	public AssetsCheckBattleObjectContainer battleObjectContainer;
	
	private DownloadStatusWindow	_status;
	private bool					_isUserdata;
	private bool					_isUpdate;
	/// <summary>
	/// Progress state shared by Complete, which runs for each finished download, and the polling
	/// loop in UpdateAssetsList; _isUpdate marks that _count changed since the window was last
	/// refreshed.
	/// </summary>
	private int						_count;
	private int						_allCount;
	
	/// <summary>
	/// If user data is already present, LoadUser does nothing and the asset request and Shared load
	/// start here; otherwise LoadUser fetches the status, and its success callback repeats both
	/// steps.
	/// </summary>
	private IEnumerator Start()
	{
		LoadUser();
		LoadAssetNew();
		if(IsUserdata())
			yield return StartCoroutine(LoadShared());
		yield return null;
	}
	
	private void LoadUser()
	{
		if(IsUserdata() == false){
			ScreenManager.ShowLoading();
			UchihimeGameService.Instance.LoadUserStatus(
				() => { ScreenManager.HideLoading();	LoadAssetNew();	if(IsUserdata()) StartCoroutine(LoadShared());	},
				( errorInfo ) =>{ ScreenManager.HideLoading();			});
		}
	}

	private void LoadAssetNew()
	{
		if(IsUserdata())
		{
			ScreenManager.ShowLoading();
			UchihimeGameService.Instance.AssetNew(
				( dto ) => { ScreenManager.HideLoading();	StartCoroutine(UpdateAssetsList());},
				( errorInfo ) =>{ ScreenManager.HideLoading();	}, false);
		}
	}

	private void Initialize()
	{
		uiManager.Initialize(this);
	}
	
	private IEnumerator UpdateAssetsList()
	{
		List<string> fileNames = AssetDataBaseManager.GetNeedAssetNameList();
		bool isUpdatteNeedAsset = AssetDataBaseManager.UpdateNeedAssetNameList();
		
		// If the list needs no update, the download and the window are skipped and only Initialize
		// runs.
		if(isUpdatteNeedAsset){
			var ado	= new AssetDownloadObject(fileNames);
			var isDone = false;
			ado.complete = Complete;
			ado.StartDownloadAssetBundle(this,() =>{isDone = true;});
	
			while(isDone == false){
				yield return null;
			}
			
			_count = 0;
			_allCount = ado.TotalCount;
			
			if(0<_allCount){
			_status = DownloadStatusWindow.Open(gameObject, _count, _allCount);
			
			string title = TutorialManager.IsTutorialEnd ?  GameDefine.GetLocalString("download_status_title") : GameDefine.GetLocalString("download_status_title_first");
			_status.SetMainText (title);
			
			// Polls once per frame: a pending _isUpdate pushes the new count to the window, and
			// once the download object reports Done the window is set to its TotalCount.
			while(ado.Done == false){
				yield return null;
				if(_isUpdate){
					_status.SetCount(_count, _allCount);
					_isUpdate = false;
				}
				else if(ado.Done){
					_status.SetCount(ado.TotalCount, _allCount);
				}
			}
			
			MonoBehaviourSingleton<AssetDataBaseManager>.Instance.SetChanged();
			MonoBehaviourSingleton<AssetDataBaseManager>.Instance.SaveData();
			// Keeps the final count on screen for 0.2 seconds after saving, before the window
			// closes.
			yield return new WaitForSeconds(0.2f);
			
			_status.Close();
			}
		}


		Initialize();
	}
	
	public IEnumerator LoadShared()
	{
		if(ResourceManager.IsAssetBundleLoaded("Shared") == false)
		{
			// 0 while waiting, 1 after success, -1 after failure; the loop below yields each frame
			// until the callback changes it.
			int state = 0;
			ResourceManager.LoadAssetBundle("Shared", ResourceManager.Instance
			                                ,(isSuccess) => {
				if(isSuccess){
					Debug.Log("Successs AssetDonload - shared");
					state = 1;
				}
				else{
					Debug.Log("Fail AssetDonload - shared");
					state = -1;
				}
			});
			
			while(state == 0){ yield return null; }
			if(state == 1)
			{
				AssetBundle assetbundle = ResourceManager.GetAssetBundle("Shared");
				assetbundle.LoadAll();
				Shader.WarmupAllShaders();
			}
		}
	}
	
	public void Complete(bool success)
	{
		// Runs whether or not the download succeeded, and the count is capped: with _allCount 3, a
		// fourth call leaves _count at 3.
		if(_count < _allCount)
			_count++;
		_isUpdate = true;
	}
	
	protected bool IsUserdata()
	{
		bool ret = true;
		// True only when a user status exists and the USER_LOAD error flag is not set; ret is
		// true, so the test reads flag != true.
		return DataManager.GetUserStatus() != null && DataManager.GetLocalUserData().IsErrorActionFlag(GameDefine.ErrorActionStateFlag.USER_LOAD) != ret;
	}
	
	public static string GetHimeName(UH.HimeInfo himeInfo, string type)
	{
		// Returns the mesg of the first word whose type matches exactly, or "none" when himeInfo,
		// its word list or a match is missing.
		var ret = "none";
		if (himeInfo != null && himeInfo.word != null)
		{
			var word = himeInfo.word.Find(obj => { return string.Equals(obj.type, type); } );
			if (word != null)
				ret = word.mesg;
		}
		return ret;
	}
}
