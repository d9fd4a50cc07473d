/*
 * Debug screen that starts a quest from typed area and stage numbers. When user and master data
 * are loaded, it sends QuestStart. On success it fades out the BGM and changes to the game scene.
 * A flag blocks further requests while one is outstanding, and the failure callback clears it.
 */
using UnityEngine;
using TalsaRa;

public class TestQuestSelectScene : MonoBehaviour
{
	[SerializeField] private UILabel _resultLabel;
	[SerializeField] private UILabel _infoLabel;
	[SerializeField] private UIInput _areaNumberInput;
	[SerializeField] private UIInput _stageNumberInput;
	[SerializeField] private UIInput _mapIdInput;
	[SerializeField] private UIInput _monsterIdInput;

	/// <summary>
	/// Set when a request is sent and cleared only by the failure callback, so after a success the
	/// quest button does nothing more.
	/// </summary>
	bool _apiRequest = false;
	
	// Use this for initialization
	void Start ()
	{
		_resultLabel.text = "Please Quest No Input!";
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	private void OnClickBackButton()
	{
		GameManager.ChangeScene(GameManager.Scenes.DebugSelect);
	}

	private void OnClickQuest()
	{
		// Missing data stops the request here, before the flag is checked or set, so the button
		// can be pressed again later.
		if(DataManager.GetUserStatus() == null || DataManager.GetMasterData() == null)
		{
			_resultLabel.text = "Not yet ready. (Data Nothing.)";
			Debug.LogError("Not yet ready. (Data Nothing.)" );
			return;
		}
	
		if(!_apiRequest)
		{		
			// Empty fields keep these values. For example, area "2030" with an empty stage field
			// sends area 2030 and stage 1.
			int areaNumber = 1011;
			int stageNumber = 1;

			if(_areaNumberInput.value != string.Empty)
			{
				areaNumber = int.Parse(_areaNumberInput.value);
			}
			if(_stageNumberInput.value != string.Empty)
			{
				stageNumber = int.Parse(_stageNumberInput.value);
			}

			// The flag is set before the call, so a second click while the request is pending is
			// ignored.
			_resultLabel.text = "Request Start - AreaNo." + areaNumber + ", StageNo." + stageNumber;
			_apiRequest = true;
            UchihimeGameService.Instance.QuestStart(
				area: areaNumber, 
				stage: stageNumber,	
				onSuccess: () =>
				{
					Debug.Log("onSuccess!! - DataManager.QuestStart");
                    SoundManager.StopBGMFadeOut(1.0f);
                    _resultLabel.text = "Success!! - AreaNo." + areaNumber + ", StageNo." + stageNumber;
                    // The callback, which logs endfade, unloads all BGM files. The later arguments
                    // are passed unchanged to ChangeScene.
                    GameManager.ChangeScene(GameManager.Scenes.Game, () =>
                        {
                            Debug.Log("endfade");
                            SoundManager.UnLoadAllBGMFile();
                        },
                        true,
                        false,
                        GameBattleObjectContainer.Load,
                        GameScene.InitProgress
                    );
				},
				
				onFail: (SgApiErrorInfo errorInfo) =>
				{
					_resultLabel.text = "Fail!! - AreaNo." + areaNumber + ", StageNo." + stageNumber;
					Debug.Log("onFail!! - DataManager.QuestStart");
					// Clearing the flag here lets the same button retry with the current input
					// values.
					_apiRequest = false;
                    return;
				}
			);
		}
	}
}
