/*
 * List cell for one quest area. SetStatus must run before Start, because Start reads Status to
 * fill the name, the lock, the NEW and clear markers, and then sets Ready. ShowUnlockAreaEffect
 * plays a sound, removes the lock and springs the cell from 1.2x back to normal scale before
 * calling onEnd.
 */
using UnityEngine;
using System;
using System.Collections;
using Holoville.HOTween;

/// <summary>
/// クエストエリア選択セル
/// </summary>
public class AreaSelectCell : CommonCellBase
{
	[SerializeField]
	private UILabel _areaNameLabel; //エリア名
	[SerializeField]
	private UISprite _newSprite; //NEW表示
	[SerializeField]
	private UISprite _clearSprite; //クリア表示
	[SerializeField]
	private GameObject _lockObject; //未開放表示

	/// <summary>
	/// 表示しているエリア
	/// </summary>
	public QuestManagerData.AreaData Status { get; private set; }

	IEnumerator Start()
	{
		SetCellArea();
		_areaNameLabel.text = Status.Quest.name;
		_lockObject.SetActive(!QuestManager.isAreaOpen(Status.AreaId));
		// With no user data for the area, both the NEW and clear markers stay hidden.
		_newSprite.enabled = Status.User != null && Status.User.IsNew();
		_clearSprite.enabled = Status.User != null && Status.User.IsAllClear();
		Ready = true;
		yield break;
	}

	public void SetStatus(QuestManagerData.AreaData status)
	{
		Status = status;
	}

	/// <summary>
	/// エリア解放の演出
	/// </summary>
	public IEnumerator ShowUnlockAreaEffect(Action onEnd)
	{
		SoundManager.PlaySE("Home", "open_area", false);
		_lockObject.SetActive(false);
		transform.localScale = new Vector3(1.2f, 1.2f, 1f);
		Tweener tw = HOTween.To(transform, 0.3f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack));
		// Waiting for the 0.3 s tween makes onEnd run only after the scale settles.
		yield return StartCoroutine(tw.WaitForCompletion());
		if (onEnd != null)
		{
			onEnd();
		}
	}
}
