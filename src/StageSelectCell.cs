/*
 * Fills a stage cell from the StageData passed to SetStatus. Start calls SetupStageCell and reads
 * Status, so SetStatus must come first. A stage with no User data is shown locked and its collider
 * is disabled, while the NEW and CLEAR marks follow the user's quest state. Two coroutines play
 * unlock effects: one shrinks the lock away and restores its scale, the other pops the cell from
 * 1.2 back to 1 with NEW shown. Each calls onEnd afterwards when it is given.
 */
using UnityEngine;
using System;
using System.Collections;
using Holoville.HOTween;

/// <summary>
/// クエストステージ選択セル
/// </summary>
public class StageSelectCell : CommonCellBase
{
	[SerializeField]
	private UILabel _stageNameLabel; //ステージ名
	[SerializeField]
	private UILabel _costLabel; //消費スタミナ
	[SerializeField]
	private UISprite _newSprite; //NEW表示
	[SerializeField]
	private UISprite _clearSprite; //クリア表示
	[SerializeField]
	private GameObject _lockObject; //未開放表示

	/// <summary>
	/// 表示しているステージ
	/// </summary>
	public QuestManagerData.StageData Status { get; private set; }

	IEnumerator Start()
	{
		SetupStageCell();
		yield break;
	}

	public void SetStatus(QuestManagerData.StageData status)
	{
		Status = status;
	}

	/// <summary>
	/// 表示の設定 (未開放のステージはUserがnull)
	/// </summary>
	public void SetupStageCell()
	{
		SetCellArea();
		// Missing User data counts as LOCK, so neither NEW nor CLEAR shows for it.
		GameDefine.QuestBaseState state = Status.User != null ? Status.User.questState : GameDefine.QuestBaseState.LOCK;
		_stageNameLabel.text = Status.Quest != null ? Status.Quest.name : string.Empty;
		// The cost comes from DataManager.GetCost, using the stage's area and the quest's cost
		// rather than the raw value, and is blank when there is no quest.
		_costLabel.text = Status.Quest != null ? DataManager.GetCost(Status.AreaId, Status.Quest.cost).ToString() : string.Empty;
		_newSprite.enabled = state == GameDefine.QuestBaseState.OPEN;
		_clearSprite.enabled = state == GameDefine.QuestBaseState.CLEAR;
		_lockObject.SetActive(Status.User == null);
		// Locked cells take no taps.
		collider.enabled = Status.User != null;
		Ready = true;
	}

	/// <summary>
	/// ブロック解放の演出 (鍵が外れる)
	/// </summary>
	public IEnumerator ShowUnlockStage(Action onEnd)
	{
		_lockObject.SetActive(true);
		Tweener tw = HOTween.To(_lockObject.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.zero).Ease(EaseType.EaseInBack));
		yield return StartCoroutine(tw.WaitForCompletion());
		_lockObject.SetActive(false);
		// Restores the scale so the lock shows at full size when it is activated again.
		_lockObject.transform.localScale = Vector3.one;
		if (onEnd != null)
		{
			onEnd();
		}
	}

	/// <summary>
	/// 新ステージの演出
	/// </summary>
	public IEnumerator ShowUnlockStageEffect(Action onEnd)
	{
		SoundManager.PlaySE("Home", "open_area", false);
		_newSprite.enabled = true;
		transform.localScale = new Vector3(1.2f, 1.2f, 1f);
		Tweener tw = HOTween.To(transform, 0.3f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack));
		yield return StartCoroutine(tw.WaitForCompletion());
		if (onEnd != null)
		{
			onEnd();
		}
	}
}
