/*
 * Extends the STR boost so each shot taken while it runs also raises the attribute bonus by 0.125,
 * and the bonus is cleared when the shot completes. It disables the ATTRIBUTE group as well as
 * STR_UP, and each of its three entries lasts a count of 1. Its stop check also zeroes the
 * attribute bonus when the duration reaches 0.
 */
using System.Collections.Generic;

using UnityEngine;

public class GameSkillAttackSTRAddAttribute : GameSkillAttackSTR {

	#region === Fuction ===

	protected override void _OnInitialize()
	{
		// Skill回数の初期化

		skillAmountList = new List<SkillAmount<float>>();
        //MinMaxDamageLeverage

        skillAmountList.Add(new SkillAmount<float>(1, 1.3f));
        skillAmountList.Add(new SkillAmount<float>(1, 1.6f));
        skillAmountList.Add(new SkillAmount<float>(1, 1.9f));

		MaxCapacity = skillAmountList.Count;

		DisableSkillInit();
	}



	protected override void DisableSkillInit()
	{
		base.DisableSkillInit ();
		SetDisableList(GameSkillCommonData.SkillGroupType.ATTRIBUTE);
	}

	protected virtual float GetAddAttributeRatio()
	{
		return 0.125f;
	}

	protected override void _OnShot()
	{
		// Uses +=, so two shots before a completion would stack to 0.25.
		GameInGameDataManager.GetInGameDataRatio().AttributeAddRatio += GetAddAttributeRatio();
	}

	protected override void _OnShotComp()
	{
		GameInGameDataManager.GetInGameDataRatio().AttributeAddRatio = 0;
	}

	protected override void StopSkillFunc()
	{
		GameNGUIManager.PrincessSetSkillCounter (GetTempSkillDuration (), SerialNumber);
		if( GetTempSkillDuration () == 0 ){
			EnableSkill ();
			GameInGameDataManager.ResetPlayerSTRLeverage ();
			GameNGUIManager.RefreshAllSTRLabel();
			isRun = false;
			GameInGameDataManager.GetInGameDataRatio().AttributeAddRatio = 0;
		}
	}


	#endregion
}
