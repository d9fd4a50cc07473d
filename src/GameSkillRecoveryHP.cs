/*
 * Heals the player by a share of maximum HP the moment the skill launches. Init fills five levels,
 * each lasting one use with 20 to 100 percent, sets MaxCapacity to that count and blocks the HEAL
 * skill group. Launch reads the level at AmountIndex, loads its Count as the duration and spends
 * subSkillPoint. It then adds the heal through GameInGameDataManager, refreshes the HP bar, plays
 * an effect whose grade rises with the level and clears isRun.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameSkillRecoveryHP : GameSkillRecoveryBase
{
	protected override void Init()
	{
		this.skillAmountList = new List<SkillAmount<float>>();
		this.skillAmountList.Add(new SkillAmount<float>(1, 20f));
		this.skillAmountList.Add(new SkillAmount<float>(1, 40f));
		this.skillAmountList.Add(new SkillAmount<float>(1, 60f));
		this.skillAmountList.Add(new SkillAmount<float>(1, 80f));
		this.skillAmountList.Add(new SkillAmount<float>(1, 100f));
		this.MaxCapacity = this.skillAmountList.Count;
		this.DisableSkillInit();
	}

	protected override void DisableSkillInit()
	{
		this.SetDisableList(GameSkillCommonData.SkillGroupType.HEAL);
	}

	protected override void Launch()
	{
		Debug.Log("RecoveryHP_amountList: " + this.skillAmountList[this.AmountIndex].Amount);
		if (GameCommonStatus.StageClearState == GameCommonStatus.GameStageClearState.GAME_OVER)
		{
			return;
		}
		base.SetTempSkillDuration(this.skillAmountList[this.AmountIndex].Count);
		GameNGUIManager.PrincessSetSkillCounter(base.GetTempSkillDuration(), this.SerialNumber);
		if (base.GetTempSkillDuration() > 0)
		{
			base.SubTempSkillDuration(this.subSkillPoint, false);
			GameNGUIManager.PrincessSetSkillCounter(base.GetTempSkillDuration(), this.SerialNumber);
			// Percent of max HP, rounded: max HP 1234 at index 1 (40) gives 493.6, which
			// RoundToInt makes 494.
			GameInGameDataManager.PlayerHP(Mathf.RoundToInt((float)this.GetMaxHP() * this.skillAmountList[this.AmountIndex].Amount / 100f));
			GameNGUIManager.SetPlayerHP(this.GetHP(), this.GetMaxHP(), true);
			GameNGUIManager.SetPlayerHPDelay(0f);
			Vector3 position = GameCommonReference.PlayerTransform.position;
			position.y += 1f;
			string str = string.Empty;
			// Indices 0–1 use grade C, 2–3 grade B and 4 grade A; any other index falls back to C.
			switch (this.AmountIndex)
			{
			case 0:
			case 1:
				str = "C";
				break;
			case 2:
			case 3:
				str = "B";
				break;
			case 4:
				str = "A";
				break;
			default:
				str = "C";
				break;
			}
			string effectName = "FxHeal_" + str;
			GameCommonAnimation.GetEffectPool(effectName, GameCommonReference.FxSkillPath, GameCommonReference.PlayerTransform.gameObject).PlayEffect(position, 0f, 0.1f, 0f, 1);
			SoundManager.PlaySE("Game", "player_recover", false);
		}
		this.isRun = false;
	}

	protected int GetHP()
	{
		return GameInGameDataManager.GetPlayerData().GetPlayerHp();
	}

	protected int GetMaxHP()
	{
		return GameInGameDataManager.GetPlayerData().GetPlayerMaxHp();
	}
}
