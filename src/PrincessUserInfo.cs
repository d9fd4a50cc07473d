/*
 * Shows one princess's name, level, experience bars and love values, and can preview gains. Both
 * UpdateStatus overloads switch the "after" areas on or off and then call _updateStatus. That
 * method stores the work, fills the labels, creates the icon once and reuses it later, and starts
 * a tween on the love-up board when the love cap rises. _resetLoveArea runs before any new tween,
 * so only one tween is kept in _upDownAnim.
 */
using UnityEngine;

using Holoville.HOTween;

public class PrincessUserInfo : MonoBehaviour
{
	// アイコンのデフォルトの位置
	public static readonly Vector3 ICON_POSITION = new Vector3(-205.0f, 0.0f, -1.0f);


	// ワーク
	private HimeWork _work = null;

	// アイコン生成用
	private PrincessIconController _icon = null;


	[SerializeField] private UILabel _himeName		= null;
	[SerializeField] private UILabel _himeLvBefore	= null;
	[SerializeField] private UILabel _himeLvAfter	= null;
	[SerializeField] private UILabel _exp			= null;
	[SerializeField] private UILabel _upExp			= null;
	[SerializeField] private CommonBarControll _expBar		= null;
	[SerializeField] private CommonBarControll _upExpBar	= null;
	[SerializeField] private UILabel _loveLabel			= null;
	[SerializeField] private UILabel _loveMaxLabel		= null;
	[SerializeField] private UILabel _loveUpLabel		= null;
	[SerializeField] private UILabel _loveMaxUpLabel	= null;

	[SerializeField] private GameObject _himeLvAfterArea		= null;
	[SerializeField] private GameObject _loveAfterArea			= null;
	[SerializeField] private GameObject _loveBeforeArea			= null;
	[SerializeField] private GameObject _loveUpBoard			= null;

	// アニメーション
	private Tweener _upDownAnim						= null;



	///////////////////////////////////////////////////////////////////////////
	// アクセサ

	/// <summary>Workを取得する</summary>
	public HimeWork Work { get { return _work; } }


	///////////////////////////////////////////////////////////////////////////
	// MonoBehaviourメソッド

	/// <summary>初期化</summary>
	void Awake()
	{
	}

	/// <summary>開始</summary>
	void Start()
	{
	}

	/// <summary>毎フレーム更新</summary>
	void Update()
	{
	}



	///////////////////////////////////////////////////////////////////////////
	// メソッド

	/// <summary>ステータスを更新する</summary>
	public void UpdateStatus(HimeWork work)
	{
		_himeLvAfterArea.SetActive(false);
		_loveAfterArea.SetActive(false);
		_updateStatus(work, 0, 0, 0, false);
	}

	/// <summary>ステータスを更新する</summary>
	public void UpdateStatus(HimeWork work, int upExpParameter, int upLove, int upLoveMax, bool isSameHimeLoveMax)
	{
		_himeLvAfterArea.SetActive(true);
		_loveAfterArea.SetActive(true);
		_updateStatus(work, upExpParameter, upLove, upLoveMax, isSameHimeLoveMax);
	}

	/// <summary>ステータスを更新</summary>
	private void _updateStatus(HimeWork work, int upExpParameter, int upLove, int upLoveMax, bool isSameHimeLoveMax)
	{
		// ワークがない場合はアイコンを解除
		if(work == null)
		{
			// A null work only clears the icon, while the labels and _work keep their previous
			// values.
			if(_icon != null)
			{
				_icon.UpdateIcon(null, PrincessIconController.IconMode.NONE);
			}
			return;
		}
		// ワークを更新
		_work = work;

		// At max level the bar and label show MaxExp, so they read as full.
		int exp = _work.IsLevelMax() ? _work.MaxExp : _work.Exp;

		_himeName.text = _work.GetHimeWord(GameDefine.HimeWordType.NAME);
		_himeLvBefore.text = _work.Lv.ToString();
		// The preview level comes from total experience plus the gain, so it can be several levels
		// above Lv.
		_himeLvAfter.text = _work.BaseInfo.GetLevel(_work.TotalExp + upExpParameter).ToString();
		_exp.text = GameUtility.ConvertCommaNumberString(exp)
					+ "/" + GameUtility.ConvertCommaNumberString(_work.MaxExp);
		if(0 < upExpParameter)
		{
			_upExp.text = "+" + GameUtility.ConvertCommaNumberString(upExpParameter);
		}
		else
		{
			_upExp.text = string.Empty;
		}
		_expBar.SetTarget((_work.MaxExp != 0) ? (float)exp / (float)_work.MaxExp : 0.0f, false);
		// The preview bar adds the gain to the current experience, and the ratio is not clamped
		// here, for example exp 300, gain 900 and MaxExp 1000 passes 1.2.
		_upExpBar.SetTarget((_work.MaxExp != 0) ? (float)(upExpParameter + exp) / (float)_work.MaxExp : 0.0f, false);

		// The icon is created only on the first call with a work; later calls refresh the same
		// icon.
		if(_icon == null)
		{
			_icon = PrincessIconController.CreateFull(gameObject, _work, PrincessIconController.IconMode.LV, true);
			_icon.transform.localPosition = ICON_POSITION;
			_icon.LongPressAction = (obj => {
				HomeSceneManager mng = NGUITools.FindInParents<HomeSceneManager>(gameObject);
				mng.SwitchHimeInformation(obj.Work);
			});
			_icon.SetDepth(10);
		}
		else
		{
			_icon.UpdateIcon(_work, PrincessIconController.IconMode.LV);
		}

		_loveLabel.text = _work.Love.ToString();
		_loveMaxLabel.text = _work.LoveMax.ToString();

		// レベルの桁数によって位置を変える
		Vector3 loveBeforeLocPos = _loveBeforeArea.transform.localPosition;
		// The area shifts 14 units for each digit beyond the first, so Love 123 gives x = 28.
		loveBeforeLocPos.x = (_work.Love.ToString().Length - 1) * 14;
		_loveBeforeArea.transform.localPosition = loveBeforeLocPos;

		int loveStatus = _work.Love + upLove;
		int loveMaxStatus = _work.LoveMax + upLoveMax;

		//プリンセスのLoveMaxが上限値に達している場合は、上限値で表示する
		if(loveMaxStatus>GameDefine.HIME_LOVE_MAX_LIMIT)
		{
			loveMaxStatus = GameDefine.HIME_LOVE_MAX_LIMIT;
		}



		//プリンセスのLove値がLoveMaxより大きい場合は、LoveMaxを表示する
		if(loveStatus > loveMaxStatus ){
			loveStatus =loveMaxStatus;
		}

		// This flag overrides the clamped value and always shows love as full.
		if(isSameHimeLoveMax){
			loveStatus = loveMaxStatus;
		}

		
		_loveUpLabel.text = loveStatus.ToString();
		_loveMaxUpLabel.text = loveMaxStatus.ToString();
		// Hides the board and kills any earlier tween before deciding whether to start a new one.
		_resetLoveArea();

		// The board appears only when the previewed maximum is higher than the current LoveMax.
		if(_work.LoveMax >= loveMaxStatus)
		{
			return;
		}
		_loveUpBoard.SetActive(true);
		_upDownAnim = H0TweenUtil.StartUpDownAnim(_loveUpBoard.transform, 0.4f, 5.0f, LoopType.Yoyo);
	}

	// アイコンを削除
	public void RemoveIcon()
	{
		if(_icon != null) {
			_icon.UpdateIcon(null, PrincessIconController.IconMode.NONE);
		}
	}


	public void ResetDisplay()
	{
		_resetLoveArea();
		_updateStatus(null, 0, 0, 0, false);
	}

	/// <summary>
	/// ポジションを取得
	/// </summary>
	/// <returns>The icon position.</returns>
	public Vector3 GetIconPosition()
	{
		// Adds up local positions through every parent, ignoring rotation and scale, then offsets
		// the sum by the icon's default position.
		Transform g = transform.parent;
		Vector3 localpos = transform.localPosition;
		while(g != null) {
			localpos += g.localPosition;
			g = g.parent;
		}
		return localpos + ICON_POSITION;
	}

	/// <summary>愛アップエリアをリセットする</summary>
	private void _resetLoveArea()
	{
		_loveUpBoard.SetActive(false);
		// Putting y back to 0 means the next StartUpDownAnim starts from the rest position.
		Vector3 locPos = _loveUpBoard.transform.localPosition;
		locPos.y = 0.0f;
		_loveUpBoard.transform.localPosition = locPos;
		
		if(_upDownAnim != null)
		{
			_upDownAnim.Kill();
		}
	}
}
