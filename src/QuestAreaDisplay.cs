/*
 * Lists the normal quest areas in a scrollable drag area. While the tutorial is unfinished, it
 * shows a single scripted tutorial cell and a pointing cursor instead of that list. The base class
 * drives the lifecycle: OnQuestStart creates the drag area once, OnEnableStart fills it and sets
 * the header, OnEnableComplete plays the new-area unlock effect, and the two disable hooks hide
 * the scroll bar and remove the cursor. LoadAreaGroup, CreateTutorialArea and ExecuteSubTutorial
 * all clear or read the shared _dragArea, so OnQuestStart must have run before any of them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class QuestAreaDisplay : QuestDisplayBase
{
    /// <summary>
    /// 表示に使われるドラッグエリア
    /// </summary>
    private CommonDragArea _dragArea;
    /// <summary>
    /// Cursor created by the tutorial paths and deleted by OnDisableStart. The main tutorial
    /// assigns it only inside a talk's end callback, so it can still be null if the display is
    /// switched before the talk finishes.
    /// </summary>
    private TutorialCursor _tutorialCursor;
    /// <summary>
    /// Cell built by CreateTutorialArea; the talk end callbacks read its position later to place
    /// the cursor.
    /// </summary>
    private AreaSelectCell _tutorialCell;

    /// <summary>
    /// 初期化
    /// </summary>
    protected override void OnQuestStart()
    {
        //クエストドラッグエリア生成
        _dragArea = CommonDragArea.Create(gameObject);
        // Row height for each area cell in the scroll list; the two event displays use 145
        // instead.
        _dragArea.CellHeight = 150.0f;
    }

    /// <summary>
    /// 更新処理
    /// </summary>
    public override void OnUpdate()
    {
    }

    /// <summary>
    /// ディスプレイ切り替えを行った直後の処理
    /// </summary>
    public override void OnEnableStart()
    {
        // Before the tutorial ends only the scripted tutorial content is shown; returning here
        // skips the normal list, the questState update, the header button choice and the sub
        // tutorial.
        if (!TutorialManager.IsTutorialEnd)
        {
            ExecuteTutorial();
            return;
        }

        SetActive(true);

        // The list must be loaded before ExecuteSubTutorial at the end of this method, which reads
        // the first cell.
        LoadAreaGroup();

        var manager = questManager.GetHomeSceneManager();
        if (manager != null)
        {
            manager.questState = HomeSceneManager.DisplayState.QUEST_AREA;
        }

        // isEvent becomes true as soon as one event area's quest is open; an empty event list
        // leaves it false.
        var isEvent = false;
        var eventList = questManager.GetEventAreaList();
        foreach (var c in eventList)
        {
            if (c.Quest.IsOpen())
            {
                isEvent = true;
                break;
            }
        }

        var rankingQuest = DataManager.GetActiveRankingQuest();
        var isRanking = rankingQuest != null && rankingQuest.IsViewRanking();

        var towerQuest = DataManager.GetActiveTowerQuest();
        var isTower = towerQuest != null && towerQuest.IsViewTower();

        // Only one right header button is set, so the checks run in priority order: event, then
        // ranking, then tower, else none. For example, with an open event area and a viewable
        // ranking the header shows only the event button.
        if (isEvent)
        {
            questManager.GetHomeSceneManager().GetHeaderComponent().SetTitleBar(
                Localize.Get("quest_normal_area_title"),
                HomeHeaderButton.LeftType.NONE, null,
                HomeHeaderButton.RightType.EVENT, () =>
                {
                    questManager.GetHomeSceneManager()
                        .SwitchDisplay(HomeSceneManager.DisplayState.QUEST_AREA_EVENT);
                });
        }
        else if (isRanking)
        {
            questManager.GetHomeSceneManager().GetHeaderComponent().SetTitleBar(
                Localize.Get("quest_normal_area_title"),
                HomeHeaderButton.LeftType.NONE, null,
                HomeHeaderButton.RightType.RANKING_TOP, () =>
                {
                    questManager.GetHomeSceneManager().SwitchRankingTop(-1.0f, HomeSceneManager.DisplayState.QUEST_AREA);
                });
        }
        else if (isTower)
        {
            questManager.GetHomeSceneManager().GetHeaderComponent().SetTitleBar(
                Localize.Get("quest_normal_area_title"),
                HomeHeaderButton.LeftType.NONE, null,
                HomeHeaderButton.RightType.TOWER,
                () =>
                {
                    questManager.GetHomeSceneManager().SwitchTowerTop(-1.0f,HomeSceneManager.DisplayState.QUEST_AREA);
                });
        }
        else
        {
            questManager.GetHomeSceneManager().GetHeaderComponent().SetTitleBar(
                Localize.Get("quest_normal_area_title"),
                HomeHeaderButton.LeftType.NONE, null,
                HomeHeaderButton.RightType.NONE,
                null);
        }

        // Runs after LoadAreaGroup so the cursor can be attached to the first listed cell.
        if (TutorialManager.DoesQuestSubTutorial)
        {
            ExecuteSubTutorial();
        }
    }

    /// <summary>
    /// ディスプレイ切り替えを行った後の処理
    /// </summary>
    public override void OnEnableComplete()
    {
        if (_dragArea.DragPanel.scrollBar != null)
        {
            _dragArea.DragPanel.scrollBar.SetShow();
        }

        if (TutorialManager.IsTutorialEnd) // チュートリアル中は演出しない
        {
            if (DataManager.Instance.IsNewAreaOpen)
            {
                // Scans the freshly loaded cells for the one whose area id equals NewOpenAreaID;
                // only the first match plays the effect, and if no cell matches nothing happens.
                foreach (AreaSelectCell cell in _dragArea.GetCellList())
                {
                    if (cell.Status.AreaId == DataManager.Instance.NewOpenAreaID)
                    {
                        // When the unlock coroutine finishes it calls questManager.OnAreaCell with
                        // this cell, the same handler assigned as each cell's ClickAction.
                        StartCoroutine(cell.ShowUnlockAreaEffect(() =>
                        {
                            questManager.OnAreaCell(cell);
                        }));
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// ディスプレイ切り替えを行う直前の処理
    /// </summary>
    public override void OnDisableStart()
    {
        if (_dragArea.DragPanel.scrollBar != null)
        {
            _dragArea.DragPanel.scrollBar.SetHide();
        }

        // Needed because only the tutorial paths ever create a cursor.
        if (_tutorialCursor != null)
        {
            _tutorialCursor.Delete();
        }
    }

    /// <summary>
    /// ディスプレイ切り替えを行った後の処理
    /// </summary>
    public override void OnDisableComplete()
    {
        SetActive(false);
    }

    /// <summary>
    /// ドラッグエリアにロウを各エリアごとにまとめて読み込む
    /// </summary>
    public void LoadAreaGroup()
    {
        // Keeps only areas that QuestManager.isAreaOpen accepts; ToList materialises the filtered
        // sequence before the loop.
        IList<QuestManagerData.AreaData> areaDataList = questManager.GetNormalAreaList().Where(c => QuestManager.isAreaOpen(c.AreaId)).ToList();

        if (_dragArea != null)
        {
            // Clearing first lets this run on every enable without cells from the previous visit
            // remaining.
            _dragArea.ListClear();
        }

        if (areaDataList == null)
        {
            return;
        }

        // Indices count down from the filtered count and drop only for cells actually added.
        // Example: three areas with the second one closed give indices 3 and 2.
        var index = areaDataList.Count;
        // Holds the id of the last area added; it stays -1 when no area is open, and that -1 is
        // what the preview lookup below receives.
        var areaId = -1;
        foreach (var status in areaDataList)
        {
            //オープンでないため、表示を行わず次へ
            if (!status.Quest.IsOpen())
            {
                continue;
            }

            var cellObj = (GameObject)UnityEngine.Object.Instantiate(questManager.areaCellPrefab);
            var selectCell = cellObj.GetComponent<AreaSelectCell>();
            selectCell.SetStatus(status);
            selectCell.ClickAction = questManager.OnAreaCell;
            selectCell.Index = index--;
            _dragArea.CellAdd(selectCell);
            // Object name is areaId_index, so area 5 with index 3 is named "5_3".
            cellObj.name = string.Empty + status.AreaId + "_" + selectCell.Index;
            areaId = status.AreaId;
        }

        //エリアの先読み
        if (TutorialManager.IsTutorialEnd) // チュートリアル中は非表示
        {
            // Preview cells for upcoming areas are added only when the last listed area's quest
            // type is NORMAL.
            var areaQuestInfo = DataManager.GetGameData().GetQuestInformation(areaId);
            if (areaQuestInfo != null && areaQuestInfo.questType == GameDefine.QuestType.NORMAL)
            {
                var questInfoList = DataManager.GetGameData().GetNextCommonQuestAreaInfo(areaId);
                if (questInfoList != null)
                {
                    for (int i = 0; i < questInfoList.Count; i++)
                    {
                        var cellObj = (GameObject)UnityEngine.Object.Instantiate(questManager.areaCellPrefab);
                        var selectCell = cellObj.GetComponent<AreaSelectCell>();
                        // Each preview entry's questBaseState is set to NONE on the object
                        // returned by GetNextCommonQuestAreaInfo before its cell is built.
                        questInfoList[i].questBaseState = GameDefine.QuestBaseState.NONE;
                        QuestAreaInfo questInfo;
                        UserQuestAreaStatus questStatus;
                        DataManager.GetQuestInformation(questInfoList[i].id, out questInfo, out questStatus);
                        // Entries whose area information is not found get no cell added to the
                        // list.
                        if (questInfo != null)
                        {
                            selectCell.SetStatus(new QuestManagerData.AreaData(questStatus, questInfo));
                            selectCell.ClickAction = questManager.OnAreaCell;
                            // Preview indices run 0, -1, -2 and so on, always below the open
                            // areas, whose indices end at 1 or higher.
                            selectCell.Index = -i;
                            cellObj.name = string.Empty + questInfo.id + "_" + selectCell.Index;
                            _dragArea.CellAdd(selectCell);
                        }
                    }
                }
            }
        }

        //ドラッグエリア設定完了
        _dragArea.SetDefaultDragPanel();
        // Runs after all cells are added so the panel is set up for the final list.
        _dragArea.SetInitialize();
    }

    /// <summary>
    /// チュートリアル
    /// </summary>
    private void ExecuteTutorial()
    {
        // The title bar gets no side buttons; tutorial states other than the three below get no
        // cell or cursor from this method.
        SetActive(true);

        questManager.GetHomeSceneManager().GetHeaderComponent().SetTitleBar(
            Localize.Get("quest_normal_area_title"),
            HomeHeaderButton.LeftType.NONE, null,
            HomeHeaderButton.RightType.NONE, null);

        // Stage select 1 shows area 2 and stage select 2 shows area 3, both with the same talk
        // text; the gacha step builds no cell and points at the footer instead.
        if (TutorialManager.GetTutorialState() == GameDefine.TutorialState.TUTORIAL_STAGE_SELECT_1)
        {
            questManager.GetHomeSceneManager().GetFooterComponent().SetBlack( HomeFooterTab.TabType.NONE );
            _tutorialCell = CreateTutorialArea(2);

            var textSpeak = CommonTextSpeak.OpenTalk(gameObject, Localize.Get("tutorial_stage_select_1a"));
            textSpeak.transform.localPosition = new Vector3(0.0f, -200.0f, -75.0f);
            // The cursor appears only after the talk ends, 200 left and 90 up from the tutorial
            // cell's NGUI global position, with z fixed at -100.
            textSpeak.endAction = () =>
            {
                Vector3 cursorPos = GameUtility.GetNGUIGlobalPosition(_tutorialCell.gameObject);
                cursorPos.x -= 200.0f;
                cursorPos.y += 90.0f;
                cursorPos.z = -100.0f;
                _tutorialCursor = TutorialCursor.Create(gameObject, cursorPos, 225.0f);
            };
        }
        else if (TutorialManager.GetTutorialState() == GameDefine.TutorialState.TUTORIAL_GACHA) 
        {
            questManager.GetHomeSceneManager().GetFooterComponent().SetBlack(  HomeFooterTab.TabType.NONE );

            var textSpeak = CommonTextSpeak.OpenTalk(gameObject, Localize.Get("tutorial_gacha_a"));
            textSpeak.transform.localPosition = new Vector3(0.0f, -200.0f, -75.0f);
            textSpeak.endAction = () =>
            {
                // After the talk the footer's SetBlack target switches from NONE to the GACHA tab,
                // and the cursor is placed 200 right and 150 up from the footer's NGUI global
                // position.
                questManager.GetHomeSceneManager().GetFooterComponent().SetBlack(  HomeFooterTab.TabType.GACHA );
                Vector3 cursorPos = GameUtility.GetNGUIGlobalPosition(questManager.GetHomeSceneManager().GetFooterComponent().gameObject);
                cursorPos.x += 200.0f;
                cursorPos.y += 150.0f;
                cursorPos.z = -100.0f;
                _tutorialCursor = TutorialCursor.Create(gameObject, cursorPos, 230.0f);
            };
        }
        else if (TutorialManager.GetTutorialState() == GameDefine.TutorialState.TUTORIAL_STAGE_SELECT_2) 
        {
            questManager.GetHomeSceneManager().GetFooterComponent().SetBlack( HomeFooterTab.TabType.NONE );
            _tutorialCell = CreateTutorialArea(3);

            var textSpeak = CommonTextSpeak.OpenTalk(gameObject, Localize.Get("tutorial_stage_select_1a"));
            textSpeak.transform.localPosition = new Vector3(0.0f, -200.0f, -75.0f);
            textSpeak.endAction = () =>
            {
                Vector3 cursorPos = GameUtility.GetNGUIGlobalPosition(_tutorialCell.gameObject);
                cursorPos.x -= 200.0f;
                cursorPos.y += 90.0f;
                cursorPos.z = -100.0f;
                _tutorialCursor = TutorialCursor.Create(gameObject, cursorPos, 225.0f);
            };
        }

    }

    /// <summary>
    /// チュートリアー用エリアセルの生成
    /// </summary>
    private AreaSelectCell CreateTutorialArea(int id)
    {
        // Empties the list so the tutorial cell is the only one shown.
        if (_dragArea != null)
        {
            _dragArea.ListClear();
        }

        var cellObj = (GameObject)UnityEngine.Object.Instantiate(questManager.areaCellPrefab);
        var selectCell = cellObj.GetComponent<AreaSelectCell>();

        QuestAreaInfo questInfo;
        UserQuestAreaStatus questStatus;
        DataManager.GetQuestInformation(id, out questInfo, out questStatus);
        // With no saved status for the area, a status holding a single stage 1 in ENTER state is
        // created and added to the user's quest list, so this changes user data. Otherwise every
        // existing stage of that area is set to ENTER.
        if(questStatus == null)
        {
            var stage = new List<UserQuestStageStatus>();
            stage.Add(new UserQuestStageStatus(1, GameDefine.QuestBaseState.ENTER));
            questStatus = new UserQuestAreaStatus(id, stage);
            DataManager.GetUserStatus().userQuest.Add(questStatus);
        }
        else
        {
            foreach(var stage in questStatus.stage)
            {
                stage.questState = GameDefine.QuestBaseState.ENTER;
            }
        }

        // Index is left at the cell's own value here, unlike in LoadAreaGroup.
        var status = new QuestManagerData.AreaData(questStatus, questInfo);
        selectCell.SetStatus(status);
        selectCell.ClickAction = questManager.OnAreaCell;
        _dragArea.CellAdd(selectCell);
        //ドラッグエリア設定完了
        _dragArea.SetDefaultDragPanel();
        _dragArea.SetInitialize();

        // Returned so ExecuteTutorial can aim the cursor at this cell.
        return selectCell;
    }

    /// <summary>
    /// サブチュートリアル
    /// </summary>
    private void ExecuteSubTutorial()
    {
        // Requires LoadAreaGroup to have added at least one cell; index 0 is the first open area
        // in list order, the one with the highest Index.
        var cell = _dragArea.GetCellList()[0];
        // Unlike the main tutorial, this offsets from the cell's world transform position and
        // parents the cursor to the cell instead of to this display.
        var targetPositionTop = cell.transform.position;
        targetPositionTop.x += -200.0f;
        targetPositionTop.y += 83.0f;
        targetPositionTop.z += -5.0f;
        _tutorialCursor = TutorialCursor.Create(cell.gameObject, targetPositionTop, 225.0f);
    }
}
