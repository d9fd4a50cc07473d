/*
 * Wires the asset check menu to the manager's containers. It builds one name list per category
 * from every asset name in the database, sending background names to the field loader and the four
 * battle-object categories to the battle-object loader. It also hooks up the three weather effect
 * buttons, resets their labels and routes screen drags to rotate the loaded battle object.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// アセット確認ツールのUIとマネージャーの各コンテナをつなぐ
/// </summary>
public class AssetsCheckUIManager : MonoBehaviour
{
	[SerializeField]
	private AssetsCheckMenuController _menu;

	public void Initialize(AssetsCheckManager manager)
	{
		// DBInfo must already be loaded, since its obj keys are read here.
		ICollection<string> names = AssetDataBaseManager.Instance.DBInfo.obj.Keys;
		List<AssetsCheckList> lists = new List<AssetsCheckList>();
		lists.Add(new AssetsCheckList("BG", ResourceManager.FILE_MAP, names, manager.bgContainer.LoadField));
		lists.Add(new AssetsCheckList("Monster", ResourceManager.FILE_MONSTER, names, manager.battleObjectContainer.LoadBattleObject));
		lists.Add(new AssetsCheckList("Obstacle", ResourceManager.FILE_OBSTACLE, names, manager.battleObjectContainer.LoadBattleObject));
		lists.Add(new AssetsCheckList("Treasure", ResourceManager.FILE_TREASURE, names, manager.battleObjectContainer.LoadBattleObject));
		lists.Add(new AssetsCheckList("Recover", ResourceManager.FILE_RECOVER, names, manager.battleObjectContainer.LoadBattleObject));
		_menu.Form.SetAllAssetCheckList(lists);

		_menu.SetActionWeatherHighEffect(manager.bgContainer.OnHighEffect);
		_menu.SetActionWeatherMiddleEffect(manager.bgContainer.OnMiddleEffect);
		_menu.SetActionWeatherLowEffect(manager.bgContainer.OnLowEffect);
		_menu.ResetEffectBtnLabel();

		_menu.TouchController.dragAction = manager.battleObjectContainer.RotateBattleObject;
	}
}
