using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 各画面のOpen時の各情報と削除時に生成時の情報を保持し
/// 比較して得られた新着情報を保持する。
/// HomeSceneMgr上のフッターへ渡すインターフェース
/// </summary>
public class NewInfoManager : MonoBehaviour {
    private int _newEventQuestCount;

    /// <summary>
    /// Use this for initialization
    /// </summary>
    private void Start()
    {
    }

    /// <summary>
    /// Update is called once per frame
    /// </summary>
    private void Update()
    {
         
    }

    /// <summary>
    /// インターフェース
    /// </summary>
    /// <param name="questManager"></param>
    public void CreateDailyExec(QuestManager questManager)
    {
        UpdataNewEventQuestCt(questManager);
    }

    /// <summary>
    /// 他画面で新着情報が更新された場合
    /// </summary>
    /// <param name="questManager"></param>
    public void UpdateNewInfo(QuestManager questManager)
    {
        UpdataNewEventQuestCt(questManager);
    }

    /// <summary>
    /// OpenCt情報を取得
    /// </summary>
    /// <returns></returns>
    public int GetPostCt()
    {
        return DataManager.GetPostCt();
    }

    /// <summary>
    /// ガチャポイント情報を取得
    /// </summary>
    /// <returns></returns>
    public int GetPointGachaCt()
    {
        int point = DataManager.GetPoint();
        // This also keeps a negative balance from producing a negative count.
        if(point < GameDefine.GACHA_POINT_ONE)
        {
            return 0;
        }

        // Integer division drops the remainder: with 100 points per draw, 250 points gives 2.
        return point / GameDefine.GACHA_POINT_ONE;
    }

    /// <summary>
    /// イベント情報の更新
    /// </summary>
    /// <param name="questManager"></param>
    public void UpdataNewEventQuestCt(QuestManager questManager)
    {
        // A null manager leaves the previous count untouched instead of resetting it to zero.
        if(questManager == null)
        {
            return;
        }

        int newCt = 0;

        IList<QuestManagerData.AreaData> eventQuests = questManager.GetEventAreaList();

        if(eventQuests != null && eventQuests.Count > 0)
        {
            foreach(QuestManagerData.AreaData area in eventQuests)
            {
                UserQuestAreaStatus state = DataManager.GetUserStatus().GetUserQuestAreaByID(area.AreaId);
                
                if(area.Quest.IsOpen() )
                {
                    // An area with no status record has never been visited, so it counts as new
                    // alongside areas whose status reports new.
                    if(state == null || state.IsNew())
                    {
                        newCt++;
                    }
                }
            }
        }

        // The count is replaced on every call, not accumulated.
        _newEventQuestCount = newCt;
    }

    /// <summary>
    /// 新着イベントクエスト数を取得
    /// </summary>
    /// <returns></returns>
    public int GetNewEventQuestCt()
    {
        return _newEventQuestCount;
    }
}
