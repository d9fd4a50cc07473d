/*
 * Shows the open event quest areas in a scroll list and, on enable, sets the header's right button
 * to reach the ranking top, the tower top or the normal area list. The base class calls
 * OnQuestStart once to create the shared _dragArea, then the enable and disable hooks around each
 * display switch; OnEnableStart rebuilds the list every time it runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class QuestAreaEventDisplay : QuestDisplayBase
{
    /// <summary>
    /// 表示に使われるドラッグエリア
    /// </summary>
    private CommonDragArea _dragArea;

    /// <summary>
    /// 初期化
    /// </summary>
    protected override void OnQuestStart()
    {
        //クエストドラッグエリア生成
        _dragArea = CommonDragArea.Create(gameObject);
        // Rows are 145 high here, against 150 on the normal area list.
        _dragArea.CellHeight = 145.0f;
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
        SetActive(true);

        LoadAreaGroup();

        var manager = questManager.GetHomeSceneManager();
        if (manager != null)
        {
            // Records QUEST_AREA_EVENT as the home scene's current quest state.
            manager.questState = HomeSceneManager.DisplayState.QUEST_AREA_EVENT;
        }

        // Ranking takes priority over tower, and either one over the NORMAL button. Only a
        // non-null result is checked here, whereas the normal area list also requires
        // IsViewRanking or IsViewTower.
        if (DataManager.GetActiveRankingQuest() != null)
        {
            questManager.GetHomeSceneManager().GetHeaderComponent().SetTitleBar(
            Localize.Get("quest_event_area_title"),
            HomeHeaderButton.LeftType.NONE, null,
            HomeHeaderButton.RightType.RANKING_TOP, () =>
            {
                // The ranking top is handed QUEST_AREA, while the tower top below is handed
                // QUEST_AREA_EVENT.
                questManager.GetHomeSceneManager().SwitchRankingTop(-1.0f, HomeSceneManager.DisplayState.QUEST_AREA);
            });
        }
        else if (DataManager.GetActiveTowerQuest() != null)
        {
            questManager.GetHomeSceneManager().GetHeaderComponent().SetTitleBar(
            Localize.Get("quest_event_area_title"),
            HomeHeaderButton.LeftType.NONE, null,
            HomeHeaderButton.RightType.TOWER, () =>
            {
                questManager.GetHomeSceneManager().SwitchTowerTop(-1.0f, HomeSceneManager.DisplayState.QUEST_AREA_EVENT);
            });
        }
        else
        {
            questManager.GetHomeSceneManager().GetHeaderComponent().SetTitleBar(
            Localize.Get("quest_event_area_title"),
            HomeHeaderButton.LeftType.NONE, null,
            HomeHeaderButton.RightType.NORMAL, () =>
            {
                questManager.GetHomeSceneManager().SwitchDisplay(HomeSceneManager.DisplayState.QUEST_AREA);
            });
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
        // Uses the event list as returned, without the QuestManager.isAreaOpen filter the normal
        // list applies; only Quest.IsOpen in the loop decides which areas get a cell.
        IList<QuestManagerData.AreaData> areaDataList = questManager.GetEventAreaList();

        if (_dragArea != null)
        {
            _dragArea.ListClear();
        }

        // Indices count down from the list length and skip closed areas. For example, four areas
        // with the last one closed give 4, 3 and 2.
        var index = areaDataList.Count;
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
        }
        
        //ドラッグエリア設定完了
        _dragArea.SetDefaultDragPanel();
        _dragArea.SetInitialize();
    }
}
