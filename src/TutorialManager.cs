/*
 * Keeps tutorial progress in PlayerPrefs under two keys: one holds the main state as an integer,
 * the other holds bit flags for sub tutorials. Both setters save straight away. IsTutorialEnd
 * compares the stored state with TUTORIAL_COMP. DoesQuestSubTutorial also reads the user's quest
 * data.
 */
using UnityEngine;

/// <summary>
/// チュートリアルの進行状態を管理する(端末に保存)
/// </summary>
public static class TutorialManager
{
	private const string TUTORIAL_STATE_KEY = "TutorialState";
	private const string TUTORIAL_FLAG_KEY = "TutorialStateFlag";

	/// <summary>
	/// チュートリアルが終了しているか
	/// </summary>
	public static bool IsTutorialEnd
	{
		// Relies on the enum's order, so any state at or after TUTORIAL_COMP counts as finished.
		get { return GetTutorialState() >= GameDefine.TutorialState.TUTORIAL_COMP; }
	}

	/// <summary>
	/// チュートリアル後、最初のクエストへ案内するか(チュートリアル外のステージを未クリア)
	/// </summary>
	public static bool DoesQuestSubTutorial
	{
		get
		{
			// True when the tutorial is done and no area outside the tutorial areas has a cleared
			// stage yet.
			return IsTutorialEnd && !DataManager.GetUserStatus().userQuest.Exists(area =>
				!GameDefine.IsTutorialArea(area.id) && area.stage.Exists(stage => stage.questState == GameDefine.QuestBaseState.CLEAR));
		}
	}

	public static GameDefine.TutorialState GetTutorialState()
	{
		// When the key is missing, the state is TUTORIAL_NONE.
		return (GameDefine.TutorialState)PlayerPrefs.GetInt(TUTORIAL_STATE_KEY, (int)GameDefine.TutorialState.TUTORIAL_NONE);
	}

	public static void SetTutorialState(GameDefine.TutorialState state)
	{
		PlayerPrefs.SetInt(TUTORIAL_STATE_KEY, (int)state);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// サブチュートリアルを済ませたか
	/// </summary>
	public static bool IsTutorialFlag(GameDefine.TutorialStateFlag flag)
	{
		// Every bit in flag must be set, so a combined flag needs all of its parts.
		return ((GameDefine.TutorialStateFlag)PlayerPrefs.GetInt(TUTORIAL_FLAG_KEY, 0) & flag) == flag;
	}

	/// <summary>
	/// サブチュートリアルを済ませた
	/// </summary>
	public static void AddTutorialFlag(GameDefine.TutorialStateFlag flag)
	{
		// OR keeps earlier flags: a stored 1 with flag 4 added becomes 5.
		PlayerPrefs.SetInt(TUTORIAL_FLAG_KEY, PlayerPrefs.GetInt(TUTORIAL_FLAG_KEY, 0) | (int)flag);
		PlayerPrefs.Save();
	}
}
