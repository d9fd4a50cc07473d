/*
 * Keeps one persistent object that runs each scene switch as a coroutine: optional fade out, the
 * onEnd callback, optional tips screen, level load, the given wait coroutines in order, then
 * optional fade in. Static flags report whether a switch is running and whether a forced update
 * was requested. Each switch records the previous and next scene, and the renamed HomeScene and
 * IncrementalUpdateGameScene values are redirected to MainMenu and Title before loading.
 */
using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// シーン遷移を管理するクラス
/// (CommonSceneに置かれ、破棄されない)
/// </summary>
public class GameManager : MonoBehaviourSingleton<GameManager>
{
	#region Define

	/// <summary>
	/// シーン(シーン名と同じ)
	/// </summary>
	public enum Scenes
	{
		Title,
		BasePreparation,
		Download,
		Tutorial,
		MainMenu,
		Game,
		Novel,
		DebugSelect,
		HomeScene,					// 旧名: MainMenuへ
		IncrementalUpdateGameScene,	// 旧名: 更新のためTitleへ
	}

	/// <summary>
	/// 遷移中に待つ処理
	/// </summary>
	public delegate IEnumerator WaitFunction();

	#endregion

	#region Fields

	/// <summary>
	/// 遷移先のシーン
	/// </summary>
	public static Scenes NextScene;

	/// <summary>
	/// MainMenuで最初に表示するディスプレイ
	/// </summary>
	public static HomeSceneManager.DisplayState HomeSceneDisplay = HomeSceneManager.DisplayState.NONE;

	/// <summary>
	/// 遷移前のシーン
	/// </summary>
	public Scenes AgoScene;

	/// <summary>
	/// 初回のデイリーチェックを行うか
	/// </summary>
	public bool FirstDailyCheck;

	/// <summary>
	/// シーン遷移の通知(シーン名)
	/// </summary>
	public Action<string> sceneChangeNotificationDelegate;

	private static bool _isChangeScene;

	private static bool _isForceUpdate;

	#endregion

	protected override void SingletonAwake()
	{
		// If the singleton Instance is another object, this duplicate destroys its own object, so
		// only the first survives scene loads.
		if (Instance != this)
		{
			Destroy(gameObject);
			return;
		}
		DontDestroyOnLoad(gameObject);
	}

	#region Method(Static)

	/// <summary>
	/// シーン遷移中かどうか
	/// </summary>
	public static bool IsChangeScene()
	{
		return _isChangeScene;
	}

	/// <summary>
	/// 強制アップデートが必要かどうか
	/// </summary>
	public static bool IsForceUpdate()
	{
		return _isForceUpdate;
	}

	/// <summary>
	/// 強制アップデートが必要になった(APIのFORCE_UPDATEエラー時)
	/// </summary>
	public static void SetForceUpdate()
	{
		_isForceUpdate = true;
	}

	/// <summary>
	/// シーンを遷移する
	/// </summary>
	/// <param name="scene">遷移先</param>
	/// <param name="onEnd">フェードアウト後、読み込み前に呼ばれる</param>
	/// <param name="isFade">フェードするか</param>
	/// <param name="isTips">読み込み中にTipsを出すか</param>
	/// <param name="waitFunctions">読み込み後、表示前に待つ処理</param>
	public static void ChangeScene(Scenes scene, Action onEnd = null, bool isFade = true, bool isTips = false, params WaitFunction[] waitFunctions)
	{
		// These two values are only redirects; the scene actually loaded is MainMenu or Title.
		if (scene == Scenes.HomeScene)
		{
			scene = Scenes.MainMenu;
		}
		else if (scene == Scenes.IncrementalUpdateGameScene)
		{
			scene = Scenes.Title;
		}
		// Set before the coroutine starts, so IsChangeScene is true from the call until the
		// coroutine's last step.
		_isChangeScene = true;
		HomeSceneDisplay = HomeSceneManager.DisplayState.NONE;
		Instance.StartCoroutine(Instance.ChangeSceneCoroutine(scene, onEnd, isFade, isTips, waitFunctions));
	}

	/// <summary>
	/// 指定のディスプレイを表示するMainMenuへ遷移する
	/// </summary>
	public static void ChangeHomeScene(HomeSceneManager.DisplayState display, Action onEnd)
	{
		ChangeScene(Scenes.MainMenu, onEnd);
		// Must come after ChangeScene, because ChangeScene resets HomeSceneDisplay to NONE.
		HomeSceneDisplay = display;
	}

	/// <summary>
	/// ownerの処理を止めてシーン名のシーンへ遷移する
	/// </summary>
	public static void KillAndMoveScene(string sceneName, MonoBehaviour owner, WaitFunction[] waitFunctions)
	{
		// Stops every coroutine on owner so none of its work continues during the switch.
		owner.StopAllCoroutines();
		// The name must match a Scenes member exactly, or Enum.Parse throws before any switch
		// starts.
		ChangeScene((Scenes)Enum.Parse(typeof(Scenes), sceneName), null, true, false, waitFunctions);
	}

	#endregion

	#region Method

	/// <summary>
	/// クエスト開始後、ゲームシーンへ遷移する
	/// </summary>
	public void ChangeSceneToGameFromLeague()
	{
		ChangeScene(Scenes.Game, SoundManager.UnLoadAllBGMFile, true, true, GameBattleObjectContainer.Load, GameScene.InitProgress);
	}

	private IEnumerator ChangeSceneCoroutine(Scenes scene, Action onEnd, bool isFade, bool isTips, WaitFunction[] waitFunctions)
	{
		if (isFade)
		{
			ScreenManager.FadeOutStart();
			while (ScreenManager.IsFade())
			{
				yield return null;
			}
		}

		if (onEnd != null)
		{
			onEnd();
		}

		if (isTips)
		{
			ScreenManager.ShowTips(GameDefine.TipsType.QUEST_BEFORE, null);
			ScreenManager.ShowLoading(LoadingType.Load_Scene_Battle);
		}
		else
		{
			ScreenManager.TipsEnd = true;
		}

		// AgoScene takes the previously requested scene, e.g. going from Title to MainMenu leaves
		// AgoScene as Title.
		AgoScene = NextScene;
		NextScene = scene;
		if (sceneChangeNotificationDelegate != null)
		{
			sceneChangeNotificationDelegate(scene.ToString());
		}
		Application.LoadLevel(scene.ToString());
		// Waits one frame so the level load takes effect before the wait coroutines run in the new
		// scene.
		yield return null;

		foreach (WaitFunction func in waitFunctions)
		{
			// Each wait coroutine finishes before the next starts, e.g.
			// GameBattleObjectContainer.Load runs fully before GameScene.InitProgress.
			yield return StartCoroutine(func());
		}
		if (isTips)
		{
			yield return StartCoroutine(ScreenManager.TipsProgress());
			ScreenManager.HideLoading();
		}

		if (isFade)
		{
			ScreenManager.FadeInStart();
			while (ScreenManager.IsFade())
			{
				yield return null;
			}
		}
		_isChangeScene = false;
	}

	#endregion
}
