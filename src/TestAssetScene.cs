/*
 * Debug screen for asset data. One button sends the AssetNew request, whose success logs the asset
 * count and the result as JSON. Another loads local asset data. Both then check whether
 * AssetDataBaseManager holds any info. The base button opens the title scene only when user and
 * master data are loaded.
 */
using UnityEngine;
using TalsaRa;

public class TestAssetScene : MonoBehaviour
{
	[SerializeField] private UILabel _assetListLabel ;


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
		if(DataManager.GetUserStatus() == null || DataManager.GetMasterData() == null)
		{
			Debug.LogError("Not yet ready. (Data Nothing.)" );
			return;
		}
			
		GameManager.ChangeScene(GameManager.Scenes.Title);
	}
	
	private void DataCheck()
	{
        var infoData = AssetDataBaseManager.Instance.GetInfo();
        // Only the missing case writes the label; when info exists, the label keeps its previous
        // text.
        if(infoData == null)
        {
            _assetListLabel.text = "Asset Data None.";
        }

	}
	
	private void OnClickDataCheck()
	{
		DataCheck();
	}

    private void OnClickLoadAsset()
    {
        AssetDataBaseManager.Instance.LoadData();

        DataCheck();
    }
	
	private void OnClickAssetNew()
	{

        // isAddDiff is passed as false. The success callback receives the result dto, logs
        // dto.assets.Count and its whole JSON serialization, and then rechecks the data.
        UchihimeGameService.Instance.AssetNew(
			onDofallback: dto =>
			{
				Debug.Log("OtaTest AssetNew Success!");
				Debug.LogWarning("AssetNew Set. :" + dto.assets.Count);
                string json = JsonFx.Json.JsonWriter.Serialize(dto);
                Debug.Log("AssetNew:" + json);
				DataCheck();
			},
			onFail: (SgApiErrorInfo errorInfo) =>
			{
				Debug.LogError("OtaTest AssetNew Fail!");
			},
            isAddDiff:false
		);
        



	}
	


	
	private void SetLabel()
	{

	}



}
