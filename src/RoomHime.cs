/*
 * Shows a princess on the home room screen. SetHimeImage places her from her stored layout info
 * and plays an entrance tween, which then starts her first talk bubble; touch and release
 * callbacks start later talks. _CreateHimeTalk allows one talk at a time through
 * is_hime_touch_enable, which opens again only when the bubble finishes its text. Each frame,
 * Update passes her drag offset to the wallpaper, and RemoveHimeImage kills the tween and destroys
 * the bubble and picture.
 */
using UnityEngine;

public class RoomHime : MonoBehaviour
{
	private UIPanel _himeUIPanel;
	[SerializeField]
	private UIAnchor _speakAnchor;
	
	private PrincessFullController _full;
	private Holoville.HOTween.Sequence _seq;
	private CommonTextSpeak _speak;

	[SerializeField]
	private RoomWallpaper _roomWallpaper;

	private HimeWork _showHime;

	public float showHimeAnimTime1 = 0.02f;
	public float showHimeAnimTime2 = 0.35f;
	public float showHimeAnimTime3 = 0.15f;
	public float showHimeAnimTime4 = 0.3f;
	public float showHimeYOffset = 30f;
	public float showHimeXScaleOffset = 1.08f;
	public float showHimeYScaleOffset = 0.92f;

	private HomeSceneManager _manager;

	/// <summary>
	/// Clear while a talk is running; it is set again by the bubble's text-end callback.
	/// </summary>
	private bool is_hime_touch_enable;
	/// <summary>
	/// Suppresses the tap sound for the first talk after SetHimeImage, since that talk comes from
	/// the entrance tween and not from a touch.
	/// </summary>
	private bool _isFirstCreateTalk;

	// Use this for initialization
	private void Start ()
	{
		_manager = NGUITools.FindInParents<HomeSceneManager>(gameObject);
		_himeUIPanel = this.gameObject.GetComponent<UIPanel>();
	}
	
	// Update is called once per frame
	private void Update ()
	{
		// A zero offset is sent whenever there is no picture or its animation is off, so the
		// wallpaper returns to rest.
		if (_full != null && _full.GetAnimEnable())
		{
			_roomWallpaper.SetHimeDragContrastyPos(_full.GetDragPos());
		}
		else
		{
			_roomWallpaper.SetHimeDragContrastyPos(Vector3.zero);
		}
	}

	public void SetHimeImage(HimeWork w)
	{
		is_hime_touch_enable = true;
		_isFirstCreateTalk = true;

		var info = DataManager.GetGameData().GetHimeInformation(w.HimeId);

		Vector2 pos = new Vector2(0, -512);
		// A positive scale means stored layout data exists; otherwise the default position (0,
		// -512) and scale 1.5 are used.
		if (info.scale > 0)
		{
			pos = new Vector2(info.x, info.y);
		}

		float scale_val = info.scale > 0 ? 1.0f * info.scale / 100 : 1.5f;
		Vector2 showScale = Vector2.one * scale_val * 0.9f;
		// The shown size is 90% of the stored scale, and the position shrinks with it: a scale of
		// 120 gives scale_val 1.2 and showScale 1.08, so (0, -400) becomes (0, -360).
		Vector3 showPos = new Vector3(pos.x * showScale.x / scale_val, pos.y * showScale.y / scale_val);
		// The entrance starts well below the visible area, at y -1500.
		Vector3 defaultShowPos = new Vector3(showPos.x, -1500, 1);

		string fullPath = ResourceManager.FILE_PRINCESS_FULL_SIZE + w.HimeId;
		var loadFullSized = MonoBehaviourSingleton<AssetDataBaseManager>.Instance.IsDownloaded(fullPath);
		// The high-resolution image is used from the start only when it is already downloaded and
		// the setting allows it; otherwise a low-resolution image is shown and the full one is
		// requested after the entrance.
		var isImmediatelyLoadeHighRes = loadFullSized && DataManager.IsLoadFullSizeHimeImage();

		if (isImmediatelyLoadeHighRes)
		{
			Debug.Log("Show hime : 1. High Res Image >>>> 2. Animation >>>>  3. Show Speak Text.");
		}
		else
		{
			Debug.Log("Show hime : 1. Low Image >>>> 2. Animation >>>>  3. High Res Image >>>>  4. Show Speak Text.");
		}

		_full = PrincessFullController.Create(w, _himeUIPanel.gameObject, 
			() => {
				_full.color = new Color(1, 1, 1, 0);
				_full.localPosition = defaultShowPos;
				_full.localScale = showScale;

				_seq = new Holoville.HOTween.Sequence(new Holoville.HOTween.SequenceParms().OnComplete(() => {

					// much time to laded a image. need wake load full image.
					if (isImmediatelyLoadeHighRes == false && _full != null) _full.RequestFullResolution();

					_CreateHimeTalk(w, w.BaseInfo.GetHomeTouchTalkType(w));
				}));

				// With the default fields, the entrance fades in, rises to 30 units above the
				// target, then settles onto it while squashing to 108% width and 92% height, and
				// finally springs back to the plain scale.
				_seq.Append(Holoville.HOTween.HOTween.To(_full, showHimeAnimTime1, new Holoville.HOTween.TweenParms().Prop("color", Color.white).Ease(Holoville.HOTween.EaseType.EaseInOutCirc)));
				_seq.Append(Holoville.HOTween.HOTween.To(_full, showHimeAnimTime2,
					new Holoville.HOTween.TweenParms().Prop("localPosition",
						new Holoville.HOTween.Plugins.PlugVector3Y(showPos.y + showHimeYOffset, Holoville.HOTween.EaseType.EaseInOutExpo))));
				_seq.Append(Holoville.HOTween.HOTween.To(_full, showHimeAnimTime3,
					new Holoville.HOTween.TweenParms().Prop("localPosition",
						new Holoville.HOTween.Plugins.PlugVector3X(showPos.x, Holoville.HOTween.EaseType.EaseInOutExpo))
						.Prop("localPosition", new Holoville.HOTween.Plugins.PlugVector3Y(showPos.y, Holoville.HOTween.EaseType.EaseInOutExpo))
						.Prop("localScale",
						new Holoville.HOTween.Plugins.PlugVector3X(showScale.x * showHimeXScaleOffset,
						                                           Holoville.HOTween.EaseType.EaseInCirc))
						.Prop("localScale",
						new Holoville.HOTween.Plugins.PlugVector3Y(showScale.y * showHimeYScaleOffset,
						                                           Holoville.HOTween.EaseType.EaseInCirc))));
				_seq.Append(Holoville.HOTween.HOTween.To(_full, showHimeAnimTime4, new Holoville.HOTween.TweenParms().Prop("localScale", new Vector3(showScale.x, showScale.y, 1)).Ease(Holoville.HOTween.EaseType.EaseOutBack)));
				_seq.Play();
			},
			isImmediatelyLoadeHighRes
		);

		_full.IsAntiScrollCut = true;
		_full.SetDraggable(true);
		// The angry reaction is only set up when the princess has a touch word.
		if (!string.IsNullOrEmpty(w.BaseInfo.GetWord(GameDefine.HimeWordType.TOUCH)))
		{
			_full.SetAngryAction(() => {
				_CreateHimeTalk(w, w.BaseInfo.GetHomeTouchAngryTalkType(w));
			});
		}
		_full.SetReleaseAction(() => {
			_CreateHimeTalk(w, w.BaseInfo.GetHomeTouchTalkType(w));
		});
	}

	private void _CreateHimeTalk(HimeWork w, GameDefine.HimeWordType talkType)
	{
		if (!is_hime_touch_enable)
		{
			return;
		}

		is_hime_touch_enable = false;
		
		if (!_isFirstCreateTalk)
		{
			SoundManager.PlaySE("Common", "tap");
		}
		_isFirstCreateTalk = false;
		
		// Any voice still playing and the previous bubble are cleared first, so only one talk is
		// heard and shown.
		_StopOldVoice();

		_speak = CommonTextSpeak.HomeHimeTalk(_speakAnchor.gameObject, w, talkType, !_manager.NoticeWindowOpen, "main");
		_speak.SetTextStepEndAction(() =>
			{
				is_hime_touch_enable = true;
			});
	}

	private void _StopOldVoice()
	{
		if (SoundManager.IsPlaySE(PrincessVoiceManager.VoiceDefaultLayer))
		{
			SoundManager.StopSE(PrincessVoiceManager.VoiceDefaultLayer);
		}

		if (_speak != null)
		{
			Destroy(_speak.gameObject);
			_speak = null;
		}
	}

	/// <summary>
	/// Only stops the entrance tween; the picture and bubble stay until RemoveHimeImage.
	/// </summary>
	public void RemoveHimeImageStart()
	{
		if (_seq != null)
		{
			_seq.Kill();
		}
	}

	public void RemoveHimeImage()
	{
		if (_seq != null)
		{
			_seq.Kill();
		}

		if (_speak != null)
		{
			_speak.gameObject.SetActive(false);
			Destroy(_speak.gameObject);
			_speak = null;
		}

		if (_full != null)
		{
			Destroy(_full.gameObject);
			_full = null;
		}

		if (_showHime != null)
		{
			PrincessVoiceManager.UnLoadAllVoice(_showHime.HimeId);
			_showHime = null;
		}
	}
}
