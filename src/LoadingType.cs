/*
 * Lists the loading jobs that can be requested and the project's scenes, with None and CommonScene
 * as zero.
 */
using UnityEngine;

public enum LoadingType
{
	None = 0,		// 何もしない
	Load_Common,	// 共通素材のロード.
	Download_Common,// 共通素材.ダウンロード.
	Load_Scene_Battle,// Battleシーンのロード.
}

public enum ProjectScene
{
	CommonScene = 0,
	TitleScene,
	TutorialScene,
	HomeScene,
	GameScene,
	DownloadScene,
	BasePreparationScene,
	SelectScene,
	NovelScene,
}
