/*
 * STR cheer skill. On run it starts a duration from the table entry at AmountIndex and sets an
 * added STR equal to the selected princess's STR times that entry's Amount, rounded; it then marks
 * the CHEER_STR group as running. Each result spends subSkillPoint. When the duration reaches
 * zero, the added STR is set back to 0, all STR labels are refreshed, the group is released and
 * isRun is cleared.
 */
using UnityEngine;
using System.Collections.Generic;   

public class GameSkillCheerSTR : GameSkillAttackBase
{
	protected override void	_OnInitialize()
	{
		skillAmountList = new List<SkillAmount<float>>();
		skillAmountList.Add(new SkillAmount<float>( 1, 1.0f ));
		skillAmountList.Add(new SkillAmount<float>( 1, 1.4f ));
		skillAmountList.Add(new SkillAmount<float>( 1, 1.8f ));
		MaxCapacity = skillAmountList.Count;
		DisableSkillInit();
	}

	protected override void DisableSkillInit (){
		SetDisableList(GameSkillCommonData.SkillGroupType.CHEER_STR);
	}
	
	protected override void	_OnRun()
	{
		SetTempSkillDuration(skillAmountList[ AmountIndex ].Count);
		
		// With STR 250 at index 1 this gives RoundToInt(250 * 1.4) = 350; index 0 gives the STR
		// unchanged. RoundToInt sends exact halves to the even integer.
		int cheerSTR = Mathf.RoundToInt(GetSelectedSTR() * skillAmountList[ AmountIndex ].Amount);
		Debug.LogWarning("cheerSTR: " + cheerSTR + " /SerialNumber: " + SerialNumber + "  /GetSelectedSTR(): " + GetSelectedSTR());

		GameInGameDataManager.GetInGameDataRatio().SetAddSTR(cheerSTR);
		// Refreshes the label of the princess GameNGUIManager reports, which is looked up apart
		// from this skill's SerialNumber.
		GameNGUIManager.RefreshIndexSTRLabel(GameNGUIManager.GetPrincessSerialNumber());
		
		//ここからスキル発動
		DisableSkill();
	}
	
	protected override void _OnShot()
	{
	}
	
	protected override void	_OnShotComp()
	{
	}
	
	protected override void	_OnResult()
	{
		Debug.Log("Finish");
		// Spends subSkillPoint, which Start sets to 1, then lets StopSkillFunc decide whether the
		// bonus ends.
		SubTempSkillDuration(subSkillPoint);
		StopSkillFunc();
	}

	/// <summary>
	/// サブスキルを中断した時の処理
	/// </summary>
	protected override void StopSkillFunc() {
		GameNGUIManager.PrincessSetSkillCounter(GetTempSkillDuration(), SerialNumber);
		// The added STR stays in place while turns remain and is removed only at zero.
		if (GetTempSkillDuration() == 0) {
			
			GameInGameDataManager.GetInGameDataRatio().SetAddSTR(0);
			
			GameNGUIManager.RefreshAllSTRLabel();
			
			//ここからスキル対応終わり
			EnableSkill();

			//stop checker.
			isRun=false;
		}
	}
	
	protected override void	_OnDamaged()
	{
	}

	private int GetSelectedSTR()
	{
		return GameInGameDataManager.GetPlayerData().GetSelectedPrincessSTR(SerialNumber);
	}

	private int GetCurrentSTR()
	{
		return GameInGameDataManager.GetPlayerData().GetCurrentPrincessSTR();
	}
}
