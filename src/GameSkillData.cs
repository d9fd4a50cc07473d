using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ゲーム中のスキル情報を取得する
/// </summary>
public class GameSkillData
{

    private TempHimeStatus tempHimeStatus;
    private GameSkillController skillController;


    /// <summary>
    /// ゲーム中のスキルを取得する
    /// </summary>
    /// <param name="ths">Ths.</param>
    public GameSkillData(TempHimeStatus ths)
    {

        tempHimeStatus = ths;
        IsMax = tempHimeStatus.IsGaugeMax();

    }

    /// <summary>
    /// スキル名
    /// </summary>
    /// <value>The name of the skill.</value>
    public string SkillName
    {

        get
        {

            IHimeSkillInfo skillInfo = GameInGameDataManager.GetPrincessSkill(tempHimeStatus.serialNo);
            if (skillInfo == null || skillInfo.name == null || skillInfo.GetHimeSkillType() == GameDefine.HimeSkillType.None)
            {
                return string.Empty;
            }
            return skillInfo.name;
        }
    }

    /// <summary>
    /// スキルの効果説明
    /// </summary>
    /// <value>The skill message.</value>
    public string SkillMessage
    {

        get
        {

            IHimeSkillInfo skillInfo = GameInGameDataManager.GetPrincessSkill(tempHimeStatus.serialNo);
            if (skillInfo == null || skillInfo.mesg == null || skillInfo.GetHimeSkillType() == GameDefine.HimeSkillType.None)
            {
                return Localize.Get("hime_skill_nothing");
            }
            return skillInfo.mesg;
        }
    }

    /// <summary>
    /// スキルタイプ
    /// </summary>
    /// <value>The type of the skill.</value>
    public GameDefine.HimeSkillType SkillType
    {

        get
        {
            if (skillController == null)
            {
                skillController = GameCommonReference.PlayerController.GetSkillController();
            }
            return skillController.GetSkillType(tempHimeStatus.serialNo);
        }
    }

    /// <summary>
    /// スキルグループ
    /// </summary>
    /// <value>The type of the skill.</value>
    public List<GameSkillCommonData.SkillGroupType> SkillGroupList
    {

        get
        {
            if (skillController == null)
            {
                skillController = GameCommonReference.PlayerController.GetSkillController();
            }
            return skillController.GetSkillGroupList(tempHimeStatus.serialNo);
        }
    }

    /// <summary>
    /// ゲームスキル情報取得
    /// </summary>
    /// <returns>The skill list.</returns>
    public IHimeInfo GetHimeInfomation()
    {

        return GameInGameDataManager.GetPrincessInfo(tempHimeStatus.serialNo);
    }

    /// <summary>
    /// スキル溜まっている値
    /// </summary>
    /// <returns>The now gauge.</returns>
    public int GetNowGauge()
    {

        return tempHimeStatus.skillGauge;
    }

    /// <summary>
    /// Gets the max gauge.
    /// </summary>
    /// <returns>The max gauge.</returns>
    public int GetMaxGauge()
    {

        return tempHimeStatus.skillGaugeMax;
    }

    /// <summary>
    /// 現在、発動中のスキルカウンター
    /// </summary>
    /// <value>The now duration gauge.</value>
    public int NowDurationGauge
    {

        get
        {

            return tempHimeStatus.GetSkillDuration();
        }
    }

    /// <summary>
    /// ゲージ満タンフラグ
    /// </summary>
    /// <value><c>true</c> if this instance is max; otherwise, <c>false</c>.</value>
    public bool IsMax { get; private set; }


    /// <summary>
    /// スキルゲージのコントロール
    /// </summary>
    /// <returns><c>true</c>, if controller was gauged, <c>false</c> otherwise.</returns>
    /// <param name="subPoint">Sub point.</param>
    public bool GaugeController(int subPoint)
    {

        int serialNo = tempHimeStatus.serialNo;
        float total = GameInGameDataManager.GetInGameDataRatio().GetSkillMaxGaugeRatio(serialNo);
        tempHimeStatus.SubGauge(subPoint, total);
        IsMax = tempHimeStatus.IsGaugeMax();
        return IsMax;
    }

    /// <summary>
    /// ゲージのリセット
    /// </summary>
    public void ResetGauge()
    {

        int serialNo = tempHimeStatus.serialNo;
        this.ResetGauge(GameInGameDataManager.GetInGameDataRatio().GetSkillMaxGaugeRatio(serialNo));
    }

    /// <summary>
    /// ゲージのリセット
    /// </summary>
    /// <param name="ratio">Ratio.</param>
    public void ResetGauge(float ratio)
    {

        tempHimeStatus.ResetGauge(ratio);
        IsMax = tempHimeStatus.IsGaugeMax();
    }
}
