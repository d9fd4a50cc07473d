/*
 * Runs when the scene starts: it picks which asset bundles to fetch based on tutorial progress,
 * then prepares image downloads from the master data. If anything needs fetching, it shows tips.
 * It downloads changed bundles and then images, showing both in one progress window. Finally it
 * hides the tips and changes to the main menu or the tutorial scene. Complete writes _count and
 * _isUpdate from the bundle download, and Start's polling loop reads them, so the window refreshes
 * at most once per frame.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class DownloadScene : MonoBehaviour 
{
	/// <summary>
	/// Opened by the asset phase or, failing that, by the image phase; the image phase reuses an
	/// already open window.
	/// </summary>
	private DownloadStatusWindow _status = null;
	private int _count = 0;
	private int _allCount = 0;
	/// <summary>
	/// Set by Complete and cleared by the polling loop after it pushes the new count to the window.
	/// </summary>
	private bool _isUpdate = false;
	

	protected IEnumerator Start()
	{
		// check and wait for update
		List<string> fileNames;
				
		if(TutorialManager.IsTutorialEnd) {
			fileNames = AssetDataBaseManager.GetNeedAssetNameList();
		} else {
			fileNames = AssetDataBaseManager.GetFirstAssetDownloadNameList();
		}

        //-----image
        List<DownloadImageDto> images = DataManager.GetMasterData().image;
        // A null image list becomes an empty id list, so PrepareDownloadImages still runs and
        // returns a count.
        List<int> imageIds = null;
        if(null == DataManager.GetMasterData().image) {
            imageIds = new List<int>();
        } else {
            imageIds = images.ConvertAll<int>((DownloadImageDto img) => {
                return (int)img.imageId;
            }
            );
        }

        // イメージのダウンロードの前準備
        var needDownloadImageCount = ImageResourceManager.Instance.PrepareDownloadImages(imageIds);

		// アセットをバージョンが変わったものだけ落す
		var existUdateNeedAsset = AssetDataBaseManager.UpdateNeedAssetNameList();

		// イメージがダウンロードするもしくはアセットの更新があるならTips表示
		if(existUdateNeedAsset || 0 < needDownloadImageCount) {
			// Started without waiting, so the download below runs while the tips appear after
			// their delay.
			StartCoroutine(ShowTips());
		}

		if(existUdateNeedAsset) {
	        AssetDownloadObject ado = new AssetDownloadObject(fileNames);
			bool isDone = false;
			ado.complete = Complete;
	        // This first loop waits only for the callback passed here; the later loop waits on
	        // ado.Done.
	        ado.StartDownloadAssetBundle(this, () => { isDone = true; });		
			while (!isDone) {
				yield return 0;
			}
		
			_count = 0;
	       	// Bundles and images share one total, e.g. 5 bundles and 3 images give 8.
	       	_allCount = ado.TotalCount + needDownloadImageCount;
		
			if(_allCount > 0) {
				_status = DownloadStatusWindow.Open(gameObject, _count, _allCount);
				
				string title = TutorialManager.IsTutorialEnd ? GameDefine.GetLocalString("download_status_title") : GameDefine.GetLocalString("download_status_title_first");
				_status.SetMainText(title);
				
				float st = Time.time;
				bool showTips = false;
				// Also holds while the tips wait time is positive, so the tips stay up for their
				// minimum time even after the bundles finish.
				while(!ado.Done || ScreenManager.GetTipsWaitTime() > 0.0f){
					yield return 0;
					if(_isUpdate) {
						_status.SetCount(_count, _allCount);
						_isUpdate = false;
					} else if (ado.Done) {
						// 件数の辻褄合わせ
						_status.SetCount(ado.TotalCount, _allCount);
					}
				}

				// データベースを再構築する
				AssetDataBaseManager.Instance.SetChanged();
            	AssetDataBaseManager.Instance.SaveData();
			
				yield return new WaitForSeconds(0.2f);
				// When images follow, the window stays open for the image phase to continue on.
				if(needDownloadImageCount == 0)
				{
					_status.Close();
				}
			}
		}

		if(needDownloadImageCount != 0)
		{
	        // Only reached without an open window when the asset phase opened none, so the total
	        // is the image count alone.
	        if(_status == null) {
	            _count = 0;
	            _allCount = needDownloadImageCount;
	            _status = DownloadStatusWindow.Open(gameObject, _count, _allCount);
	        }

	        if(existUdateNeedAsset) {
	            _count--;
	        }

			yield return StartCoroutine(DownloadImageWithProgressPanel(ImageResourceManager.Instance.requestImageURLDict));					
		}
		
		ScreenManager.HideTips();

		yield return new WaitForSeconds(0.5f);
		
		if(TutorialManager.IsTutorialEnd) {
			GameManager.ChangeScene(GameManager.Scenes.MainMenu, null, false, false);
		} else {
			GameManager.ChangeScene(GameManager.Scenes.Tutorial, null, true, false);
		}
	}
	
	/// <summary>
	/// Counts one finished bundle, capped at _allCount; the success flag is not used.
	/// </summary>
	public void Complete(bool success) {
		if(_count < _allCount) {
			_count = _count+1;
		}
		_isUpdate = true;
	}

	/// <summary>
	/// Downloads each file name and URL pair one at a time. Every outcome (success, failure or save
	/// failure) bumps downloaded, so progress counts finished attempts.
	/// </summary>
	private IEnumerator DownloadImageWithProgressPanel(Dictionary<string, string> requestImageURLDict)
	{
		int saveFailedImageCount = 0;
        int downLoadSuccessImageCount = _count;
        int downLoadFailedImageCount = 0;
        int downloaded = 0;

		if(_allCount > 0) {
		    string title = TutorialManager.IsTutorialEnd ? GameDefine.GetLocalString("download_status_title") : GameDefine.GetLocalString("download_status_title_first");
		    _status.SetMainText(title);
		
		    yield return new WaitForSeconds(0.2f);
			
			bool showTips = false;
			float st = Time.time;

	        foreach( string fileName in requestImageURLDict.Keys ) 
	        {
	            var imageURL = requestImageURLDict[ fileName ]; 
				yield return StartCoroutine(ImageResourceManager.Instance.DownloadImageCoroutine(imageURL, fileName,              
	                () => { // SUCCESS  
	                    downLoadSuccessImageCount++;
	                    downloaded++;
	                    Debug.Log( string.Format( "Image download suceed. :{0} DownLoadedCount = {1}", imageURL, downLoadSuccessImageCount ) );
	                },
	                () => { // Failed
	                    downLoadFailedImageCount++;
	                    downloaded++;
	                    Debug.LogError( string.Format( "Image download failed : {0} DownLoadedCount = {1}", imageURL, downLoadFailedImageCount ) );
	                },
	                () => { // SaveFailed
	                    saveFailedImageCount++;
	                    downloaded++;
	                    Debug.LogError( string.Format( "Image Save failed : {0} DownLoadedCount = {1}", imageURL, downLoadFailedImageCount ) );
	                }
				)
				);
	            // After 2 of 3 images, for example, the window shows 2 of _allCount.
	            _status.SetCount(downloaded, _allCount);
			} 

			 // Fills the bar to the total before closing, even if some images failed.
			 _status.SetCount(_allCount, _allCount);

        	 yield return new WaitForSeconds(0.2f);		
			 _status.Close();
		}
	}

	private IEnumerator ShowTips()
	{
		// Delays the tips by half a second before showing the download tips.
		yield return new WaitForSeconds(0.5f);
		ScreenManager.ShowTips(GameDefine.TipsType.DOWNLOAD, null, true, false, true);	
	}
}
