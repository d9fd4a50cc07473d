/*
 * Starts the asset bundle load for each distinct asset across the quest's merged battle list. It
 * then waits frame by frame until each reports loaded. IsLoaded is false for the whole wait, so
 * callers can poll it.
 */
using System.Collections;
using System.Collections.Generic;

public partial class GameBattleObjectContainer
{
	/// <summary>
	/// クエストに出るバトルオブジェクトのアセットバンドルを読み込む (シーン切り替え中に実行)
	/// Resourcesにあるものは読み込まない
	/// </summary>
	public static IEnumerator Load()
	{
		IsLoaded = false;
		load_list = new List<string>();
		foreach (TempBattleStatus battle in GameInGameDataManager.GetTempQuestStatus().GetMergedBattleList())
		{
			foreach (int id in battle.GetObjectIds())
			{
				string assetName = GameInGameDataManager.GetAssetName(id);
				if (load_list.Contains(assetName) || IsResourceAsset(assetName))
				{
					continue;
				}
				load_list.Add(assetName);
				ResourceManager.LoadAssetBundle(assetName, null, null);
			}
		}
		foreach (string assetName in load_list)
		{
			while (!ResourceManager.IsAssetBundleLoaded(assetName))
			{
				yield return null;
			}
		}
		IsLoaded = true;
	}
}
