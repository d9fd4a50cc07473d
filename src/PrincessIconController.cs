/*
 * A princess icon built from a HimeWork. It shows a face texture from an asset bundle, frame and
 * attribute sprites named after rarity and attribute, an optional ability badge, and a number
 * label that depends on the mode. UpdateIcon decides whether the face must be reloaded and sets
 * _needLoad. Update then starts LoadIconImage, which records the asset name first so repeated
 * starts end at once. UpdateView reruns whenever the work, the mode or a blank flag changes.
 * Holding still for over 0.4 s fires LongPressAction and suppresses the next click.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 姫アイコン: 顔画像・レア度の枠・属性と、モードごとの数値を表示し、クリックと長押しを通知する
/// </summary>
public class PrincessIconController : MonoBehaviour
{
	/// <summary>アイコンの下に出す数値</summary>
	public enum IconMode
	{
		NONE,
		LV,
		ABILITY,
		STR,
		HP,
		EVO,
		COST,
		LOVE,
	}

	private const string PREFAB_NAME = "PrincessIcon";
	private const float LONG_PRESS_TIME = 0.4f;
	private const float LONG_PRESS_DELTA_LENGTH = 5f;

	[SerializeField]
	private UITexture _image;
	[SerializeField]
	private UISprite _frame;
	[SerializeField]
	private UISprite _attribute;
	[SerializeField]
	private UISprite _ability;
	[SerializeField]
	private UISprite _blank;
	[SerializeField]
	private UILabel _label;

	private IconMode _mode;
	private string _assetName;
	/// <summary>
	/// Set by UpdateIcon, read by Update, and cleared by LoadIconImage.
	/// </summary>
	private bool _needLoad;
	private bool _isBlank;
	private bool _isPartyBlank;

	private bool _isPress;
	private bool _isLongPressed;
	private float _pressStartTime;
	private Vector3 _pressStartPos;

	public HimeWork Work { get; private set; }
	public Action<PrincessIconController> ClickAction { get; set; }
	public Action<PrincessIconController> LongPressAction { get; set; }
	/// <summary>顔画像を読み込んだとき</summary>
	public Action<PrincessIconController> LoadedAction { get; set; }
	public bool IsLoaded { get; private set; }
	/// <summary>進化素材として持っている数 (お気に入りを含む)</summary>
	public int MaterialCount { get; set; }
	/// <summary>
	/// Only stored here; GetModeText shows MaterialCount.
	/// </summary>
	public int MaterialFavoriteCount { get; set; }

	/// <summary>顔画像 (色をトゥイーンする)</summary>
	public UITexture Image { get { return _image; } }

	/// <summary>まだ出会っていない姫 (顔を伏せる)</summary>
	public bool IsBlank
	{
		get { return _isBlank; }
		set { _isBlank = value; UpdateView(); }
	}

	/// <summary>パーティーの空き枠</summary>
	public bool IsPartyBlank
	{
		get { return _isPartyBlank; }
		set { _isPartyBlank = value; UpdateView(); }
	}

	public Vector2 IconSize
	{
		set
		{
			// Only the face, frame and blank placeholder are resized, plus the collider if there
			// is one. The label, attribute and ability sprites keep their size.
			foreach (UIWidget widget in new UIWidget[] { _image, _frame, _blank })
			{
				widget.width = (int)value.x;
				widget.height = (int)value.y;
			}
			BoxCollider box = GetComponent<BoxCollider>();
			if (box != null)
			{
				box.size = new Vector3(value.x, value.y, 1f);
			}
		}
	}

	/// <summary>
	/// アイコンのプレハブをparentの下に作る。preloadなら顔画像をすぐ読み始める
	/// </summary>
	public static PrincessIconController CreateFull(GameObject parent, HimeWork work, IconMode mode, bool preload = false)
	{
		GameObject obj = (GameObject)Instantiate(Resources.Load(HomeSceneDefine.COMMON_PREFAB_DIRECTORY + PREFAB_NAME));
		obj.transform.parent = parent.transform;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localScale = Vector3.one;
		obj.layer = parent.layer;
		PrincessIconController icon = obj.GetComponent<PrincessIconController>();
		icon.UpdateIcon(work, mode);
		// Preloading starts only when the object is active. StartCoroutine runs LoadIconImage up
		// to its first yield at once, so _needLoad is already cleared and Update does not start a
		// second load.
		if (preload && obj.activeInHierarchy)
		{
			icon.StartCoroutine(icon.LoadIconImage());
		}
		return icon;
	}

	/// <summary>
	/// 姫IDだけのアイコン (報酬など)
	/// </summary>
	public static PrincessIconController CreateSimple(GameObject parent, int himeId, List<HimeAbilityInfo> abilities = null)
	{
		// Always preloads, and with IconMode.NONE it shows no number label.
		return CreateFull(parent, new HimeWork(himeId, HimeWork.IdType.HIME, abilities), IconMode.NONE, true);
	}

	/// <summary>
	/// 表示する姫とモードを変える。姫が変われば顔画像を読み直す
	/// </summary>
	public void UpdateIcon(HimeWork work, IconMode mode)
	{
		// A null on either side counts as a change. The same HimeId in a new work keeps the loaded
		// face, so switching from LV to STR for one princess only redraws the label. A null
		// _assetName means no face is loaded or loading, which also forces a reload.
		bool changed = (work == null || Work == null || work.HimeId != Work.HimeId);
		Work = work;
		_mode = mode;
		if (changed || _assetName == null)
		{
			UnLoadIconImage();
			// HimeId 0 means an empty icon, so nothing is loaded.
			_needLoad = (work != null && work.HimeId != 0);
		}
		UpdateView();
	}

	public void SetDepth(int depth)
	{
		_image.depth = depth;
		// Layers stack the face, then the frame, then attribute, ability and blank at +2, with the
		// label on top at +3.
		_frame.depth = depth + 1;
		_attribute.depth = depth + 2;
		_ability.depth = depth + 2;
		_blank.depth = depth + 2;
		_label.depth = depth + 3;
	}

	public void SetPrincessImageColor(Color color)
	{
		_image.color = color;
	}

	/// <summary>ランダム進化の先 (虹色の画像) にする</summary>
	public void SetRainbowTextuer()
	{
		// The rainbow texture has no _assetName. UnLoadIconImage clears it, and LoadIconImage can
		// replace it.
		_image.mainTexture = Resources.Load("Shared/Image/IconRainbow", typeof(Texture2D)) as Texture2D;
	}

	/// <summary>
	/// 顔画像のアセットバンドルを読んで表示する
	/// </summary>
	public IEnumerator LoadIconImage()
	{
		// Cleared first so Update does not start this coroutine again on the next frame.
		_needLoad = false;
		// 読み込み中か読み込み済み
		if (Work == null || Work.HimeId == 0 || _assetName != null)
		{
			yield break;
		}
		string assetName = ResourceManager.FILE_PRINCESS_ICON + Work.HimeId;
		// Recording the name before waiting marks the load as in progress for the check above. It
		// also lets UnLoadIconImage or a reload make this load stale.
		_assetName = assetName;
		bool loading = true;
		ResourceManager.LoadAssetBundle(assetName, this, (success) => { loading = false; });
		while (loading)
		{
			yield return null;
		}
		// When unloaded or changed to another princess while waiting, the result is dropped
		// without touching the texture, IsLoaded or LoadedAction.
		if (_assetName != assetName)
		{
			yield break;
		}
		AssetBundle bundle = ResourceManager.GetAssetBundle(assetName);
		if (bundle != null)
		{
			_image.mainTexture = bundle.mainAsset as Texture2D;
		}
		// IsLoaded and LoadedAction follow even when the bundle is missing, and unlike the
		// full-body image, LoadedAction fires on every completed load.
		IsLoaded = true;
		if (LoadedAction != null)
		{
			LoadedAction(this);
		}
	}

	/// <summary>
	/// 顔画像を外してアセットバンドルを解放する
	/// </summary>
	public void UnLoadIconImage()
	{
		if (!string.IsNullOrEmpty(_assetName))
		{
			ResourceManager.UnLoadAssetBundle(_assetName);
			_assetName = null;
		}
		_image.mainTexture = null;
		IsLoaded = false;
	}

	private void UpdateView()
	{
		// empty covers a missing princess or a party slot. _isBlank also hides the face, attribute
		// and label, but keeps the rarity frame visible.
		bool empty = (Work == null || Work.HimeId == 0 || _isPartyBlank);
		_image.enabled = !empty && !_isBlank;
		_frame.enabled = !empty;
		_attribute.enabled = !empty && !_isBlank;
		_blank.enabled = empty || _isBlank;
		_blank.spriteName = _isPartyBlank ? "party_icon_blank" : "princess_icon_blank";
		_label.text = (empty || _isBlank) ? string.Empty : GetModeText();
		_ability.enabled = false;
		if (empty)
		{
			return;
		}
		// Sprite names come from the lower-cased enum name; for example, rarity SR1 gives
		// "princess_icon_frame_sr1".
		_frame.spriteName = "princess_icon_frame_" + Work.Rarelity.ToString().ToLower();
		_attribute.spriteName = "princess_icon_attribute_" + Work.Attribute.ToString().ToLower();
		// The badge uses only the first entry of AbilityInfoList.
		if (_mode == IconMode.ABILITY && Work.hasAbility && !_isBlank)
		{
			_ability.spriteName = GameDefine.GetAbilitySprite(GameDefine.GetAbilityType(Work.AbilityInfoList[0]));
			_ability.enabled = true;
		}
	}

	private string GetModeText()
	{
		switch (_mode)
		{
			case IconMode.LV:		return "Lv" + Work.Lv;
			case IconMode.STR:		return Work.Str.ToString();
			case IconMode.HP:		return Work.Hp.ToString();
			case IconMode.EVO:		return MaterialCount.ToString();
			case IconMode.COST:		return Work.Cost.ToString();
			// Love 30 with LoveMax 100 shows "30/100". NONE and ABILITY fall through to empty
			// text.
			case IconMode.LOVE:		return Work.Love + "/" + Work.LoveMax;
		}
		return string.Empty;
	}

	void Update()
	{
		if (_needLoad)
		{
			StartCoroutine(LoadIconImage());
		}
		// 指が動かないまま押し続けたら長押し (離してもクリックにしない)
		if (_isPress && !_isLongPressed)
		{
			// Moving 5 units or more ends long-press tracking for this press while leaving
			// _isLongPressed false, so OnClick is not suppressed.
			if (Vector3.Distance(_pressStartPos, Input.mousePosition) >= LONG_PRESS_DELTA_LENGTH)
			{
				_isPress = false;
			}
			else if (Time.time - _pressStartTime > LONG_PRESS_TIME)
			{
				_isLongPressed = true;
				if (LongPressAction != null)
				{
					LongPressAction(this);
				}
			}
		}
	}

	void OnPress(bool isPress)
	{
		_isPress = isPress;
		if (isPress)
		{
			// Each new press resets the long-press state and records when and where the press
			// started.
			_isLongPressed = false;
			_pressStartTime = Time.time;
			_pressStartPos = Input.mousePosition;
		}
	}

	void OnClick()
	{
		if (!_isLongPressed && ClickAction != null)
		{
			ClickAction(this);
		}
		// Reset after every click, so a long press affects only the click that follows it.
		_isLongPressed = false;
	}
}
