/*
 * Turns each princess's ability list into components on this object and passes turn events to
 * them. Generate reads the lists for serial numbers 0 to himeCount-1 and keeps them for
 * GetHimeAbilitiesInfo. It adds one component for each ability whose type resolves to a
 * GameStatusBase subclass. The other hooks call the matching method on every added component, and
 * Release has them release before dropping both lists.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 姫の特性の管理（特性ごとに "GameAbility" + 特性名 のコンポーネントを持つ）
/// </summary>
public class GameAbilityController : MonoBehaviour
{
	private const string COMMON_ABILITY_NAME = "GameAbility";

	private List<List<HimeAbilityInfo>> himeAbilitiesInfo;

	private List<GameStatusBase> abilityList = new List<GameStatusBase>();

	/// <summary>
	/// 姫の数だけ特性を読み込み、動きのある特性のコンポーネントを付ける
	/// </summary>
	public void Generate(int himeCount)
	{
		himeAbilitiesInfo = new List<List<HimeAbilityInfo>>();
		for (int i = 0; i < himeCount; i++)
		{
			// A null list becomes an empty one, so each princess still holds an entry at her own
			// index.
			List<HimeAbilityInfo> infoList = GameInGameDataManager.GetPrincessAbilities(i) ?? new List<HimeAbilityInfo>();
			himeAbilitiesInfo.Add(infoList);

			foreach (HimeAbilityInfo info in infoList)
			{
				// The class is found by "GameAbility" plus the ability's type string. Types that
				// don't resolve, or aren't GameStatusBase, are skipped and stay only in the info
				// list.
				System.Type type = System.Type.GetType(COMMON_ABILITY_NAME + info.type);
				if (type == null || !typeof(GameStatusBase).IsAssignableFrom(type))
				{
					continue;
				}
				GameStatusBase ability = (GameStatusBase)gameObject.AddComponent(type);
				AbilityStatusParam param = new AbilityStatusParam();
				param.AmountIndex = info.index;
				param.SerialNumber = i;
				param.Turn = info.turn;
				param.Value1 = info.value1;
				param.Value2 = info.value2;
				param.Value3 = info.value3;
				ability.SetAbilityInfo(param);
				ability.StatusType = GameDefine.AbilityTypeWithString(info.type);
				ability.OnInitialize();
				abilityList.Add(ability);
			}
		}
	}

	public List<List<HimeAbilityInfo>> GetHimeAbilitiesInfo()
	{
		return himeAbilitiesInfo;
	}

	/// <summary>
	/// ターンの始めに特性を効かせる
	/// </summary>
	public void SetPrincessAbilities()
	{
		GameInGameDataManager.GetAbilityData().SetFirstAttack(true, GameNGUIManager.GetPrincessSerialNumber());
		foreach (GameStatusBase ability in abilityList) { ability.OnRun(); }
	}

	public void OnShotCompAbility()
	{
		foreach (GameStatusBase ability in abilityList) { ability.OnShotComp(); }
	}

	public void OnDamagedAbility()
	{
		foreach (GameStatusBase ability in abilityList) { ability.OnDamaged(); }
	}

	public void Release()
	{
		foreach (GameStatusBase ability in abilityList) { ability.OnRelease(); }
		abilityList.Clear();
		himeAbilitiesInfo = null;
	}
}
