/*
 * Builds and runs the quest stage-select screen. On enable it fills a CommonDragArea with
 * StageSelectCell rows from the current area's stage list, pads normal areas with extra cells up
 * to a multiple of QuestBlockCount, and then appends a mission cell and a banner cell. The
 * QuestDisplayBase lifecycle overrides hide and show the scroll bar around transitions and play an
 * unlock effect for a newly opened stage once enabling completes. While the tutorial is
 * unfinished, enabling takes a separate path that removes the back button and points a cursor at a
 * cell. OnQuestStart must run before the other handlers, because it is the only place _dragArea is
 * assigned.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class QuestStageDisplay : QuestDisplayBase
{
	// Instance
	#region Instance
	public static int QuestBlockCount = 4;
	public static int QuestBlockLastID = 12;
	
	#region Quest State
	protected override void OnQuestStart()
	{
		// Every cell-list method in this class goes through this drag area. The 135 cell height
		// sets the row spacing for stage, mission and banner cells alike.
		_dragArea = CommonDragArea.Create(this.gameObject);
		_dragArea.CellHeight = 135.0f;
	}

	public override void OnUpdate()
	{
	}

	public override void OnDisableStart()
	{
		// The scroll bar can be absent, so it is null-checked. It is hidden during the disable
		// transition and shown again in OnEnableComplete.
		if(_dragArea.DragPanel.scrollBar != null)
		{
			_dragArea.DragPanel.scrollBar.SetHide();
		}
		if(_tutorialCursor != null)
		{
			_tutorialCursor.Delete();
		}
	}

	public override void OnEnableStart()
	{
		// Before the tutorial ends, ExecuteTutorial builds the stage list itself and sets a header
		// with no back button. The normal path sets BACK wired to OnBackButton.
		if (TutorialManager.IsTutorialEnd == false) 
		{
			ExecuteTutorial();
				
		} 
		else 
		{
			SetActive(true);
			SetStage();
			
			// 헤더 탭 설정
			questManager.GetHomeSceneManager().GetHeaderComponent().SetTitleBar(
				Localize.Get("quest_stage_title"),
				HomeHeaderButton.LeftType.BACK, OnBackButton,
				HomeHeaderButton.RightType.NONE, null);

			// This check must stay after SetStage, because ExecuteSubTutorial searches the freshly
			// built cells for stage id 1.
			if(TutorialManager.DoesQuestSubTutorial 
				&& questManager.AreaStatus.Quest.questType == GameDefine.QuestType.NORMAL)
			{
				ExecuteSubTutorial();
			}
		}
	}
	
	public override void OnEnableComplete()
	{
		if (_dragArea.DragPanel.scrollBar != null)
		{
			_dragArea.DragPanel.scrollBar.SetShow();
		}
		// Only the first cell matching both NewOpenStageID and NewOpenAreaID gets the effect. Its
		// callback calls ResetLastCleredInfo.
		if (TutorialManager.IsTutorialEnd == true 
			&& DataManager.Instance.IsNewStageBlockOpen)
		{
			foreach (var cellBase in _dragArea.GetCellList()) {
				StageSelectCell cell = cellBase as StageSelectCell;
				// Mission and banner cells share the list, and the failed cast skips them.
				if (cell == null) continue;
				if(cell.Status.StageId == DataManager.Instance.NewOpenStageID 
					&& cell.Status.AreaId == DataManager.Instance.NewOpenAreaID)
				{
					StartCoroutine(cell.ShowUnlockStageEffect(()=>{
							DataManager.Instance.ResetLastCleredInfo();
							}));
					break;
				}
			}

		}
	}

	/// <summary>
	/// Collects the cells whose StageId is in [NewOpenStageID, NewOpenStageID + QuestBlockCount).
	/// For example, with id 5 and block size 4 that is stages 5 to 8. The sequential unlock only
	/// plays when the new id is the first of a block (5 % 4 == 1). After that, the effect plays on
	/// the NewOpenStageID cell, matched by stage id only, not by area.
	/// </summary>
	public IEnumerator ShowUnlockedStageAnimation()
	{
		List<StageSelectCell> animationCellList = new List<StageSelectCell>(QuestBlockCount);
		
		foreach (var cellBase in _dragArea.GetCellList()) {
			StageSelectCell cell = cellBase as StageSelectCell;
			if (cell == null) continue;
				
			Debug.Log("Cell  ========= Stage ID = "+cell.Status.StageId);
			if (cell.Status.StageId >= DataManager.Instance.NewOpenStageID && cell.Status.StageId < DataManager.Instance.NewOpenStageID + QuestBlockCount) {
				Debug.Log ("ShowUnlockedStageAnimation ========= Stage ID = " + cell.Status.StageId);
				animationCellList.Add (cell);
			}
		}

		if (animationCellList.Count == 0)
			yield break;

		if (DataManager.Instance.NewOpenStageID % QuestBlockCount == 1) {
			// Sorting by ascending StageId makes the unlocks play in stage order. Each
			// ShowUnlockStage is awaited before the next one starts.
			animationCellList.Sort(delegate(StageSelectCell cellX, StageSelectCell cellY) {
				return (cellX.Status.StageId - cellY.Status.StageId);
			});
			
			for(int i = 0;i<animationCellList.Count;i++)
			{
				StageSelectCell cell = animationCellList[i];
				Debug.Log ("Cell  ========= Stage ID = " + cell.Status.StageId);
				yield return StartCoroutine (cell.ShowUnlockStage(null));
			}
		}
		// 새로운 스테이지 이펙트
		foreach (var cellBase in _dragArea.GetCellList()) {
			StageSelectCell cell = cellBase as StageSelectCell;
			if (cell == null) continue;
			if(cell.Status.StageId == DataManager.Instance.NewOpenStageID)
			{
				StartCoroutine(cell.ShowUnlockStageEffect(()=>{
					DataManager.Instance.ResetLastCleredInfo();
				}));
				break;
			}

		}
		yield return null;
	}

	public override void OnDisableComplete()
	{
		SetActive(false);
	}
	#endregion
	
	#region Button Event
	public void OnBackButton()
	{
		// Ranking and tower entry points return through their own top-screen switches. Otherwise
		// the quest type picks between the normal and the event area list.
		if(questManager.GetHomeSceneManager().questState == HomeSceneManager.DisplayState.QUEST_RANKING_TOP
			&& questManager.IsRankingAreaView() == true)
		{
			questManager.GetHomeSceneManager().SwitchRankingTop((1.0f), HomeSceneManager.DisplayState.QUEST_AREA, false);
		}
		else if(questManager.GetHomeSceneManager().questState == HomeSceneManager.DisplayState.QUEST_TOWER_TOP
			&& questManager.IsTowerAreaView() == true)
		{
			questManager.GetHomeSceneManager().SwitchTowerTop(1.0f, HomeSceneManager.DisplayState.QUEST_AREA);
		}
		else if (questManager.AreaStatus.Quest.questType == GameDefine.QuestType.NORMAL)
		{
			questManager.GetHomeSceneManager().SwitchDisplay(HomeSceneManager.DisplayState.QUEST_AREA, 1.0f);
		}
		else
		{
			questManager.GetHomeSceneManager().SwitchDisplay(HomeSceneManager.DisplayState.QUEST_AREA_EVENT , 1.0f);
		}
	}

	#endregion
	
	#region Method
	public GameObject _bannerCellPrefab;
	public GameObject _missionInfoCell;

	private QuestAreaInfo _info;
	private CommonDragArea _dragArea;


	#region Set Stage Cell
	/// <summary>
	/// Returns early in the QUEST_FRIEND state without clearing the list. Stage cells get
	/// descending Index values from stageList.Count down to 1, so startIndex ends at 0. Any
	/// padding, mission and banner cells then continue below that.
	/// </summary>
	private void SetStage()
	{
		if(questManager.GetHomeSceneManager().currentState == HomeSceneManager.DisplayState.QUEST_FRIEND)
			return;

		_dragArea.ListClear();
		List<QuestManagerData.StageData> stageList = questManager.AreaStatus.GetStageList();
		if (stageList != null)
		{
			if(stageList.Count > 0)
			{
				int startIndex = stageList.Count;
				int areaId = -1;
				int maxStageId = -1;

				foreach (QuestManagerData.StageData data in stageList)
				{
					GameObject uGuiObject = (GameObject)Instantiate(questManager.stageCellPrefab);
					StageSelectCell component = uGuiObject.GetComponent<StageSelectCell>();
					component.SetStatus(data);
					component.ClickAction = questManager.OnStageCell;
					component.Index = startIndex--;
					uGuiObject.name = string.Empty + component.Index;
					_dragArea.CellAdd(component);

					// These keep the last entry's values, so padding stage ids continue from the
					// final element's StageId.
					areaId = data.AreaId;
					maxStageId = data.StageId;
				}

				if (TutorialManager.IsTutorialEnd) 
				{
					QuestAreaInfo areaInfo = DataManager.GetGameData().GetQuestInformation(areaId);

					if (areaInfo != null &&
					    areaInfo.questType == GameDefine.QuestType.NORMAL &&
					    QuestBlockCount != 0 &&
					    stageList.Count % QuestBlockCount != 0) 
					{
						// Rounds up to the next multiple of QuestBlockCount. For example, 6 stages
						// with a block of 4 gives (1+1)*4-6 = 2 cells, built from stage info
						// maxStageId+1 and +2. They get Index 0 and -1, which leaves startIndex at
						// -2, so the mission cell takes -2 and the banner takes -3.
						int count = (stageList.Count / QuestBlockCount + 1) * QuestBlockCount - stageList.Count;
						
						if (count >= 0) 
						{
							for (int i = 0; i < count; i++) 
							{
								GameObject uGuiObject = (GameObject)Instantiate (questManager.stageCellPrefab);
								StageSelectCell component = uGuiObject.GetComponent<StageSelectCell> ();
								QuestStageInfo stageInfo = areaInfo.GetStageInformation(maxStageId + i + 1);
								component.SetStatus (new QuestManagerData.StageData (null, stageInfo, areaId));
								component.SetupStageCell();
								component.ClickAction = questManager.OnStageCell;
								component.Index = -i;
								startIndex =  -i - 1;
								uGuiObject.name = string.Empty + component.Index;
								_dragArea.CellAdd (component);
							}
						}
					}

					// 퀘스트 미션 셋팅
					SetMissionInfoCell(startIndex, areaId);

					// 배너 셋팅
					SetBunnerCell(startIndex-1, areaId);
				}
		
			}
		}
		// Runs even when no cells were added, so the panel is always reinitialized after
		// ListClear.
		_dragArea.SetDefaultDragPanel();
		_dragArea.SetInitialize();
	}
	#endregion

	#region 배너 정보 셋팅
	/// <summary>
	/// Keeps only the banners whose optParam equals areaId. It adds one cell only if at least one
	/// banner survives. IgnoreCell is set, as for the mission cell.
	/// </summary>
	private void SetBunnerCell(int index, int areaId)
	{
		List<BannerInfo> bunners = DataManager.GetBannerAddressList(DataManager.Banner.QUEST_STAGE_SELECT);
		if (bunners != null && bunners.Count > 0) 
		{
			bunners.RemoveAll(
			delegate(BannerInfo info) 
			{
				return info.optParam != areaId;
			});
			if (bunners.Count > 0)
			{
				GameObject reviewObject = (GameObject)Instantiate (_bannerCellPrefab);
				HomeTopBannerCell component = reviewObject.GetComponent<HomeTopBannerCell> ();
				component.Index = index;
				reviewObject.name = string.Empty + component.Index;
				component.IgnoreCell = true;
				_dragArea.CellAdd (component);
				component.SetBanner(bunners);
			}
		}
	}
	#endregion

	#region 퀘스트 미션 정보 셋팅
	/// <summary>
	/// Filled by SelectMissionList and then read by SetMissionInfoCell, so the two must run in that
	/// order.
	/// </summary>
	private List<MissionInfoDto> data;

	private List<MissionInfoDto> missions_normal;
	private List<MissionInfoDto> missions_daily;
	private List<MissionInfoDto> missions_special;

	/// <summary>
	/// Adds a single cell for all opened missions of the area, at the given index. It adds nothing
	/// when none match.
	/// </summary>
	private void SetMissionInfoCell(int index, int areaId)
	{
		SelectMissionList(areaId);

		if ((data != null) && (data.Count > 0)) 
		{
			GameObject reviewObject = (GameObject)Instantiate (_missionInfoCell);
			MissionInfoCell component = reviewObject.GetComponent<MissionInfoCell> ();

			component.Index = index;
			reviewObject.name = string.Empty + component.Index;
			component.IgnoreCell = true;

			component.SetMissionInfo(data);
			_dragArea.CellAdd (component);
		}
	}

	/// <summary>
	/// Rebuilds data on every call. Each type's list is sorted by ascending displayOrder, and the
	/// lists are then joined in the order normal, daily, special, which sets the display order.
	/// Only missions with OPENED status and a matching areaId are kept.
	/// </summary>
	private void SelectMissionList(int areaId)
	{
		data = new List<MissionInfoDto>();
		
		missions_normal = DataManager.GetMissionInfoList(GameDefine.MissionType.NORMAL);
		missions_daily = DataManager.GetMissionInfoList(GameDefine.MissionType.DAILY);
		missions_special = DataManager.GetMissionInfoList(GameDefine.MissionType.SPECIAL);

		List<MissionInfoDto> missionInfos = new List<MissionInfoDto>();
		if (missions_normal != null)
		{
			missions_normal.Sort(delegate(MissionInfoDto A, MissionInfoDto B) 
			                     {
			                     	if (A.displayOrder > B.displayOrder) return 1;
			                     	else if (A.displayOrder < B.displayOrder) return -1;
			                     	return 0;
			                     });
			missionInfos.AddRange(missions_normal);
		}
		
		if (missions_daily != null)
		{
			missions_daily.Sort(delegate(MissionInfoDto A, MissionInfoDto B) 
			                    {
			                    	if (A.displayOrder > B.displayOrder) return 1;
			                    	else if (A.displayOrder < B.displayOrder) return -1;
			                    	return 0;
			                    });
			missionInfos.AddRange(missions_daily);
		}

		if (missions_special != null)
		{
			missions_special.Sort(delegate(MissionInfoDto A, MissionInfoDto B) 
			                      {
			                      	if (A.displayOrder > B.displayOrder) return 1;
			                      	else if (A.displayOrder < B.displayOrder) return -1;
			                      	return 0;
			                      });
			missionInfos.AddRange(missions_special);
		}

		if (missionInfos != null && missionInfos.Count > 0) 
		{
			GameDefine.MissionHistoryStatusType missionStatus = GameDefine.MissionHistoryStatusType.NONE;

			foreach(MissionInfoDto target in missionInfos) {
				missionStatus = DataManager.GetMissionStatus(target.id);

				if(missionStatus == GameDefine.MissionHistoryStatusType.OPENED
					&& target.areaId == areaId) 
				{
					Debug.Log("##### SelectMissionList type : "+missionStatus);
					data.Add(target);
				}
			}
		}
	}
	#endregion

	// Tutorial
	private TutorialCursor _tutorialCursor;
	/// <summary>
	/// Tutorial variant of enable. It sets a header with no buttons, sets the footer black and
	/// builds the stage list. Both stage-select states open the same speech bubble. Only after it
	/// ends is a cursor placed at the first cell's global position, shifted by -200 on x and +90 on
	/// y, with z set to -100.
	/// </summary>
	private void ExecuteTutorial()
	{
		// Init Setting
		SetActive(true);
		
		// 헤더 탭 설정
		questManager.GetHomeSceneManager().GetHeaderComponent().SetTitleBar(
			Localize.Get("quest_stage_title"),
			HomeHeaderButton.LeftType.NONE, null,
			HomeHeaderButton.RightType.NONE, null);
		
		questManager.GetHomeSceneManager().GetFooterComponent().SetBlack(HomeFooterTab.TabType.NONE);
		
		// 스테이지
		SetStage();
	
		// 1-1 - 스테이지 선택하기
		if (TutorialManager.GetTutorialState() == GameDefine.TutorialState.TUTORIAL_STAGE_SELECT_1)
		{
			CommonTextSpeak component = CommonTextSpeak.OpenTalk(this.gameObject, 
			Localize.Get("tutorial_stage_select_1b"),
				CommonTextSpeak.SkipBtnLocation.Default, GameDefine.HimeVoiceType.NONE,
				"main");

			component.transform.localPosition = new Vector3(0, -200.0f, -75);
			component.endAction = delegate() 
			{
				Vector3 pos = GameUtility.GetNGUIGlobalPosition(_dragArea.GetCellList()[0].gameObject);
				pos.x -= 200.0f;

				pos.y += 90.0f;
				pos.z = -100.0f;
				
				_tutorialCursor = TutorialCursor.Create(this.gameObject, pos, 225.0f);
			};
		}
		else if(TutorialManager.GetTutorialState() == GameDefine.TutorialState.TUTORIAL_STAGE_SELECT_2)
		{
			CommonTextSpeak component = CommonTextSpeak.OpenTalk(this.gameObject, 
			                                                     Localize.Get("tutorial_stage_select_1b"),
			                                                     CommonTextSpeak.SkipBtnLocation.Default, GameDefine.HimeVoiceType.NONE,
			                                                     "main");
			
			component.transform.localPosition = new Vector3(0, -200.0f, -75);
			component.endAction = delegate() 
			{
				Vector3 pos = GameUtility.GetNGUIGlobalPosition(_dragArea.GetCellList()[0].gameObject);
				pos.x -= 200.0f;
				
				pos.y += 90.0f;
				pos.z = -100.0f;
				
				_tutorialCursor = TutorialCursor.Create(this.gameObject, pos, 225.0f);
			};
		}
	}

	/// <summary>
	/// Finds the cell whose StageId is 1 and creates the cursor as a child of it, offset by (-160,
	/// 75, -1) from its world position.
	/// </summary>
	private void ExecuteSubTutorial()
	{
		List<CommonCellBase> lst = _dragArea.GetCellList() as List<CommonCellBase>;

		CommonCellBase _targetCell = lst.Find(_cell => (_cell as StageSelectCell).Status.StageId == 1);

		Vector3 pos = _targetCell.transform.position;
		pos += new Vector3(-160, 75f, -1);
		
		_tutorialCursor = TutorialCursor.Create(_targetCell.gameObject, pos, 225.0f);
	}
	#endregion
	#endregion
}
