/*
 * Plays the enhancement sequence, using the icons and results handed in by SetData, which must be
 * called before OnEnableComplete starts the coroutine. On enable, the "Enhance" sound group is
 * loaded and the header and footer are hidden. AnimeCoroutine then blocks input with the dummy hit
 * area, moves the icons into place, and runs a HOTween sequence: effects appear on each material,
 * the materials fly into the base and are hidden, and an effect plays on the base. After that, a
 * fade passes the stored results to the manager's information screen. On disable, the display
 * unregisters itself and destroys its GameObject, so each instance runs once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using GameMessage;


/// <summary>
/// ヒメ機能拡張実行画面
/// </summary>
public class PartyEnhanceExecuteDisplay : DisplayBase
{
	public GameObject						enhanceFlyFxPrefab;
	public GameObject						enhanceBaseFxPrefab;

	private HomeSceneManager				_manager;
	private PrincessIconController			_baseIcon;
	private List<PrincessIconController>	_materialIconList;
	private HimeWork						_enhancedHime;

	private List<HimeLevelUpStatus>			_levelupStatus;
	private float							_ratio;

	public override void OnAwake()
	{
		GetDisplayAnchor().relativeOffset = Vector2.zero;
	}

	public override void OnStart()
	{
		// OnEnableStart and the coroutine both dereference _manager, so this display must sit
		// under a HomeSceneManager.
		_manager = NGUITools.FindInParents<HomeSceneManager>(gameObject);
	}

	/// <summary>
	/// 実行データの設定
	/// </summary>
	/// <param name="baseIcon">Base icon.</param>
	/// <param name="materialIconList">Material icon list.</param>
	/// <param name="enhancedHime">Hime.</param>
	public void SetData(PrincessIconController baseIcon, List<PrincessIconController> materialIconList, HimeWork enhancedHime, List<HimeLevelUpStatus> levelupStatus, float ratio)
	{
		_baseIcon = baseIcon;
		_materialIconList = materialIconList;
		_enhancedHime = enhancedHime;
		_levelupStatus = levelupStatus;
		_ratio = ratio;
	}

	/// <summary>
	/// 進化を実行する画面のアクティブ化前処理
	/// </summary>
	public override void OnEnableStart()
	{
		SoundManager.LoadSEGroup("Enhance");

		// ヘッダーの非表示
		_manager.GetHeaderComponent().SetHeaderState(HomeHeaderGroup.HeaderState.HIDE);
		_manager.GetHeaderComponent().HideTitleButton();

		// フッターの非表示
		_manager.GetFooterComponent().SetFooterState(HomeFooterGroup.FooterState.HIDE);
	}

	/// <summary>
	/// 進化を実行する画面のアクティブ化後処理
	/// </summary>
	public override void OnEnableComplete()
	{
		StartCoroutine(AnimeCoroutine());
	}

	/// <summary>
	/// 進化を実行する画面の非アクティブ化後処理
	/// </summary>
	public override void OnDisableComplete()
	{
		SoundManager.UnLoadSEGroup("Enhance");
		_manager.UnRegistDisplay(HomeSceneManager.DisplayState.PARTY_ENHANCE_EXECUTE);
		Destroy(gameObject);
	}

	/// <summary>
	/// 進化実行シーンアニメーションコルーチン
	/// </summary>
	private IEnumerator AnimeCoroutine()
	{
		// ダミー操作できな区にしておく
		ScreenManager.SetUIDammyHitArea(true);

		// ベースを中央
		Vector3 v3 = _baseIcon.transform.localPosition;
		v3.x = 0;
		HOTween.To(_baseIcon.transform, 0.5f, new TweenParms().Prop("localPosition", v3).Ease(EaseType.EaseInOutCubic));

		// The layout row is chosen by material count minus one, so 3 materials use row 2. At least
		// one material icon is required.
		Vector3[] iconPositions = HomeSceneDefine.ENHANCE_ICON_POSITION[_materialIconList.Count - 1];
		for (int i = 0; i < _materialIconList.Count; ++i)
		{
			PrincessIconController icon = _materialIconList[i];
			v3 = iconPositions[i];
			// Materials start 200 units below their layout slot, at z -5 so they draw in front.
			v3.y -= 200;
			v3.z = -5;
			HOTween.To(icon.transform, 0.5f, new TweenParms().Prop("localPosition", v3).Ease(EaseType.EaseInOutCubic));
		}

		// The 1.0 s wait lets the 0.5 s placement tweens finish before the sequence starts.
		yield return new WaitForSeconds(1.0f);

		// アニメーション
		Sequence seq = new Sequence();
		seq.AppendCallback(() => {
			SoundManager.PlaySE("Enhance", "shine");
		});
		for (var i = 0; i < _materialIconList.Count; ++i)
		{
			seq.AppendInterval(0.06f);
			// The icon is passed through parms[0] instead of reading _materialIconList[i] in the
			// lambda, because the shared loop variable i equals Count by the time the callback
			// runs.
			seq.AppendCallback(new TweenDelegate.TweenCallbackWParms((p_callbackData) => {
				GameObject obj = (GameObject)Instantiate(enhanceFlyFxPrefab);
				GameUtility.InitializeLocalTransform((GameObject)p_callbackData.parms[0], obj);
				obj.transform.localPosition = new Vector3(0.0f, 0.0f, -5.0f);
			}), _materialIconList[i].gameObject);
		}
		seq.AppendInterval(0.1f);
		seq.AppendCallback(() => {
			SoundManager.PlaySE("Enhance", "move");
		});

		// 素材達の移動
		for (var i = 0; i < _materialIconList.Count; ++i)
		{
			Transform target = _materialIconList[i].transform;
			seq.AppendInterval(0.03f);
			// The target is the base's localPosition at append time, which is already centred.
			// Each material is hidden once it arrives.
			seq.Append(HOTween.To(target, 0.12f, new TweenParms().Ease(EaseType.EaseInCubic).Prop("localPosition", _baseIcon.transform.localPosition).OnComplete((p_callbackData) => {
				GameObject obj = (GameObject)p_callbackData.parms[0];
				obj.SetActive(false);
			}, target.gameObject)));
		}

		seq.AppendCallback(() => {
			SoundManager.PlaySE("Enhance", "after");
			GameObject obj = (GameObject)Instantiate(enhanceBaseFxPrefab);
			GameUtility.InitializeLocalTransform(_baseIcon.gameObject, obj);
			obj.transform.localPosition = new Vector3(0.0f, 0.0f, -5.0f);
		});
		seq.AppendInterval(1.5f);
		seq.Play();

		// The total length grows with material count: for 3 it is 3×0.06 + 0.1 + 3×(0.03 + 0.12) +
		// 1.5 = 2.23 s.
		yield return StartCoroutine(seq.WaitForCompletion());

		// The first action switches to the information screen with the enhanced hime, the base
		// icon's work, the level-up data and the ratio. The second action re-enables input.
		CommonFadePanel.Create(_manager.gameObject, -200, 0.3f, 0.7f, () =>
			{
				_manager.SwitchHimeInformationEnhance(_enhancedHime, _baseIcon.Work, _levelupStatus, _ratio, 0.8f);
			}, () =>
			{
				// ダミー操作を元に戻す
				ScreenManager.SetUIDammyHitArea(false);
			});
	}
}
