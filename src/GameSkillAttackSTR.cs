/*
 * Turns the selected entry of a table of (count, multiplier) pairs into a temporary STR boost.
 * _OnRun sets the skill duration from the entry's Count, stores Amount minus 1 as the STR skill
 * ratio, refreshes every STR label and disables the STR_UP group. Each _OnResult subtracts
 * subSkillPoint from the duration, then StopSkillFunc updates the counter. Only when the duration
 * reaches exactly 0 is the group re-enabled, the STR leverage reset and isRun cleared. The size
 * hooks are empty here so subclasses can override them.
 */
using System.Collections.Generic;

using UnityEngine;
public class GameSkillAttackSTR : GameSkillAttackBase {

	#region === Fuction ===

	protected virtual void LargeSize()
	{

	}

	protected virtual void DefaultSize()
	{

	}

	protected virtual void ReadySize()
	{

		DefaultSize ();
	}

	protected virtual void ReadySizeImmediately()
	{
		DefaultSize ();
	}

	protected override void _OnInitialize()
	{
		// Skill回数の初期化
		
		skillAmountList = new List<SkillAmount<float>>();
		//MinMaxDamageLeverage
		
		skillAmountList.Add(new SkillAmount<float>(2, 1.3f));
		skillAmountList.Add(new SkillAmount<float>(2, 1.6f));
		skillAmountList.Add(new SkillAmount<float>(2, 1.9f));

		// From index 3 onward entries have a count of 3; AmountIndex picks the row, so index 4
		// gives (3, 1.6).
		skillAmountList.Add(new SkillAmount<float>(3, 1.3f));
		skillAmountList.Add(new SkillAmount<float>(3, 1.6f));
		skillAmountList.Add(new SkillAmount<float>(3, 1.9f));
		skillAmountList.Add(new SkillAmount<float>(3, 2.2f));
		skillAmountList.Add(new SkillAmount<float>(3, 2.5f));
		skillAmountList.Add(new SkillAmount<float>(3, 2.8f));

		MaxCapacity = skillAmountList.Count;

		DisableSkillInit();
	}

	protected override void DisableSkillInit()
	{
		SetDisableList(GameSkillCommonData.SkillGroupType.STR_UP);
	}

	protected override void _OnRun()
	{
		SetTempSkillDuration(skillAmountList[AmountIndex].Count);

		Debug.Log(InGameLogUtility.HimeSkill("SkillAttackSTR"));
		upSTR ();
		GameNGUIManager.RefreshAllSTRLabel ();
		DisableSkill();
		ReadySize();
	}

	protected virtual void upSTR()
	{
		// Amount is a multiplier, so only the excess is stored: entry (3, 1.9f) stores about 0.9.
		float value = skillAmountList[AmountIndex].Amount - 1;
		GameInGameDataManager.GetInGameDataRatio().SetSTRSkillRatio(value);
		GameNGUIManager.RefreshAllSTRLabel ();
	}

	protected virtual void resetSTR()
	{
		GameInGameDataManager.ResetPlayerSTRLeverage ();
		GameNGUIManager.RefreshAllSTRLabel();
	}

	protected override void _OnShot()
	{

	}

	protected override void _OnShotComp()
	{
		ReadySizeImmediately();
	}
	protected override void _OnResult()
	{
		Debug.Log ("Finish");
		Debug.Log (GameInGameDataManager.GetInGameDataRatio ().STRSkillRatio);
		SubTempSkillDuration (subSkillPoint, false);
		Debug.Log (subSkillPoint);
		StopSkillFunc ();
	}

	protected override void StopSkillFunc()
	{
		GameNGUIManager.PrincessSetSkillCounter (GetTempSkillDuration (), SerialNumber);
		if( GetTempSkillDuration () == 0 ){
			EnableSkill ();
			resetSTR();
			isRun = false;
		}
	}

	protected override void _OnDamaged()
	{
	}
	#endregion
}
