/*
 * Plays the ability-enhance animation. SetData must run before the display is enabled, because the
 * coroutine reads the icons, hime and ability it stores. Once enabling completes, a coroutine
 * slides the base icon to the horizontal centre and the material icons to preset slots, then
 * spawns an ability sprite over each material. Effects play while each sprite flies into the base
 * icon, and the display then fades to the hime information screen. Input stays blocked by a dummy
 * hit area until the fade's end callback, and disabling unloads the sounds, unregisters the
 * display and destroys it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using GameMessage;

public class PartyAbilityExecuteDisplay : DisplayBase
{
	//----------------------------------------

	public GameObject enhanceFlyFxPrefab;
	public GameObject enhanceBaseFxPrefab;

	//----------------------------------------

	private HomeSceneManager _manager;

	private PrincessIconController _baseIcon;
	private List<PrincessIconController> _materialIconList;
	private HimeWork _enhancedHime;
	private List<HimeLevelUpStatus> _levelupStatus;
	private float _ratio;

	private List<UISprite> _materialSpriteList;

	private HimeAbilityInfo _selectedHimeAbilityInfo;

	//----------------------------------------
	public override void OnAwake()
	{
		GetDisplayAnchor().relativeOffset = Vector2.zero;
	}

	public override void OnStart()
	{
		_manager = NGUITools.FindInParents<HomeSceneManager>(gameObject);
	}

	public void SetData(
		HimeAbilityInfo himeAbilityInfo,
		PrincessIconController baseIcon,
		List<PrincessIconController> materialIconList,
		HimeWork enhancedHime,
		List<HimeLevelUpStatus> levelupStatus,
		float ratio)
	{
		_baseIcon = baseIcon;
		_materialIconList = materialIconList;
		_enhancedHime = enhancedHime;
		_levelupStatus = levelupStatus;
		_ratio = ratio;
		_selectedHimeAbilityInfo = himeAbilityInfo;

		// The list is recreated on every SetData so it starts empty; the coroutine adds exactly
		// one sprite per material icon.
		_materialSpriteList = new List<UISprite>();
	}

	public override void OnEnableStart()
	{
		// Loads the group that holds the "shine", "move" and "after" effects played below;
		// OnDisableComplete unloads it.
		SoundManager.LoadSEGroup("Enhance", null);

		// 共通UIの制御
		_manager.GetHeaderComponent().SetHeaderState(HomeHeaderGroup.HeaderState.HIDE);
		_manager.GetHeaderComponent().HideTitleButton();
		_manager.GetFooterComponent().SetFooterState(HomeFooterGroup.FooterState.HIDE);

	}

	public override void OnEnableComplete()
	{
		StartCoroutine(AnimeCoroutine());
	}

	public override void OnDisableComplete()
	{
		SoundManager.UnLoadSEGroup("Enhance");
		// Unregistering before Destroy keeps the manager from holding a reference to a destroyed
		// display.
		_manager.UnRegistDisplay(HomeSceneManager.DisplayState.PARTY_ABILITY_EXECUTE);
		Destroy(gameObject);
	}

	private IEnumerator AnimeCoroutine()
	{
		// Blocks UI input for the whole animation; it is only released in the fade's completion
		// callback at the end of this coroutine.
		ScreenManager.SetUIDammyHitArea(true);

		Vector3 v3 = _baseIcon.transform.localPosition;
		v3.x = 0f;
		HOTween.To(_baseIcon.transform, 0.5f, new TweenParms().Prop("localPosition", v3).Ease(EaseType.EaseInOutCubic));

		// The table row is chosen by material count minus one, so at least one material icon is
		// required; with three materials, row 2 gives the three slot positions used below.
		Vector3[] iconPositions = HomeSceneDefine.ENHANCE_ICON_POSITION[_materialIconList.Count - 1];
		for (int i = 0; i < _materialIconList.Count; i++)
		{
			PrincessIconController icon = _materialIconList[i];
			v3 = iconPositions[i];
			// Icons rest 200 units below their slot, while the ability sprites later stop 50 below
			// it, so each sprite sits above its icon; z of -5 draws them in front.
			v3.y -= 200f;
			v3.z = -5f;
			HOTween.To(icon.transform, 0.5f, new TweenParms().Prop("localPosition", v3).Ease(EaseType.EaseInOutCubic));
		}

		// Waits past the 0.5 s tweens so the sprites below are created at the icons' settled
		// positions.
		yield return new WaitForSeconds(1f);

		// 指定のスキルが生成されるべき場所に、アイコンを生成する
		GameDefine.AbilityType abilityType = GameDefine.AbilityTypeWithString(_selectedHimeAbilityInfo.type);
		string spriteName = GameDefine.GetAbilitySprite(abilityType);

		for (int i = 0; i < _materialIconList.Count; i++)
		{
			PrincessIconController icon = _materialIconList[i];
			GameObject abilityIcon = new GameObject("AbilityIcon");
			GameUtility.InitializeLocalTransform(gameObject, abilityIcon);
			abilityIcon.AddComponent("UISprite");
			UISprite uiSprite = abilityIcon.GetComponent("UISprite") as UISprite;
			// Each sprite gets its own instantiated atlas object, parented under the sprite
			// itself.
			GameObject atlasobj = Instantiate(Resources.Load("Game/Data/InGameAbility")) as GameObject;
			GameUtility.InitializeLocalTransform(abilityIcon, atlasobj);
			UIAtlas atlas = atlasobj.GetComponent("UIAtlas") as UIAtlas;
			uiSprite.atlas = atlas;
			uiSprite.spriteName = spriteName;
			// The sprite starts at the material icon's current x and y, with z reset to 0, and
			// tweens up to 50 below the slot.
			uiSprite.transform.localPosition = new Vector3(icon.transform.localPosition.x, icon.transform.localPosition.y);
			uiSprite.transform.localScale = new Vector3(120, 120);

			_materialSpriteList.Add(uiSprite);

			v3 = iconPositions[i];
			v3.y -= 50f;
			v3.z = -5f;
			HOTween.To(uiSprite.transform, 0.5f, new TweenParms().Prop("localPosition", v3).Ease(EaseType.EaseInOutCubic));
		}

		yield return new WaitForSeconds(1f);

		// Steps run strictly in order; with two sprites the total is 0.06×2 + 0.1 + (0.03+0.12)×2
		// + 1.5 = 2.02 s.
		Sequence seq = new Sequence();
		seq.AppendCallback((p_callbackData) => { SoundManager.PlaySE("Enhance", "shine"); });

		for (int i = 0; i < _materialSpriteList.Count; i++)
		{
			// 強化素材アイコンに対して、エンハンスエフェクトを生成する
			seq.AppendInterval(0.06f);
			seq.AppendCallback((p_callbackData) =>
			{
				GameObject fx = Instantiate(enhanceFlyFxPrefab) as GameObject;
				// The sprite's GameObject comes in as the callback parameter, so each effect is
				// parented under its own sprite.
				GameUtility.InitializeLocalTransform((GameObject)p_callbackData.parms[0], fx);
				fx.transform.localPosition = new Vector3(0f, 0f, -5f);
			}, _materialSpriteList[i].gameObject);
		}

		seq.AppendInterval(0.1f);
		seq.AppendCallback((p_callbackData) => { SoundManager.PlaySE("Enhance", "move"); });

		for (int i = 0; i < _materialSpriteList.Count; i++)
		{
			Transform t = _materialSpriteList[i].transform;
			seq.AppendInterval(0.03f);
			// The target is the base icon's position when the sequence is built, which is already
			// centred by the first tween.
			seq.Append(
				HOTween.To(t, 0.12f, new TweenParms().Ease(EaseType.EaseInCubic).
					Prop("localPosition", _baseIcon.transform.localPosition).
					OnComplete((p_callbackData) => {
						GameObject obj = (GameObject)p_callbackData.parms[0];
						// Hiding the sprite on arrival makes it appear absorbed into the base
						// icon.
						obj.SetActive(false);
					}, t.gameObject)
			    )
				);
		}
		seq.AppendCallback((p_callbackData) =>
		{
			SoundManager.PlaySE("Enhance", "after");
			GameObject fx = Instantiate(enhanceBaseFxPrefab) as GameObject;
			GameUtility.InitializeLocalTransform(_baseIcon.gameObject, fx);
			fx.transform.localPosition = new Vector3(0f, 0f, -5f);
		});
		seq.AppendInterval(1.5f);
		seq.Play();

		// 合体完了まで待機
		yield return StartCoroutine(seq.WaitForCompletion());

		// The first callback swaps in the hime information view with the enhanced hime, the base
		// icon's work, the level-up status and the ratio; the second lifts the input block.
		CommonFadePanel.Create(_manager.gameObject, -200f, 0.3f, 0.7f, delegate {
				// アビリティここで変更
			_manager.SwitchHimeInformationAbility(_enhancedHime, _baseIcon.Work, _levelupStatus, _ratio, 0.8f);
			},() => {
				ScreenManager.SetUIDammyHitArea(false);
			});
	}
}
