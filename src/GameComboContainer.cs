/*
 * Pops up a combo counter with the hit count and a burst effect, then slides it away on Hide.
 * ComboAnimation resets the children to a start state and kills any running tweens. It then starts
 * new ones and records them in the two lists so that KillTween, Hide, OnDisable and OnDestroy can
 * stop them. The burst size is chosen from the count and passed to GameComboBomb. Hide ends by
 * deactivating the parent object, which ComboAnimation reactivates.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using System.Collections.Generic;

public class GameComboContainer : MonoBehaviour
{

	private const float DROP_AMOUNT = -25;
	private const float OPEN_ANIMATION_TIME = 0.24f;
	private const float INTERVAL_TIME = 0.12f;
	private const float POP_UP_TIME = 0.4f;
	private const float TEXT_APPERE_TIME = 0.12f;
	private const float TARGET_POS_Y = -184f;

	private static readonly Vector3 DEFAULT_POSITION = new Vector3(0, -20, 0);
	private static readonly Vector3 ACTIVE_OFFSET = new Vector3(0, 18, 0);
	
	//爆発演出が変わるコンボ数
	private const int FIRST_BOMB_COUNT = 2;
	private const int SECOND_BOMB_COUNT = 6;
	private const int LAST_BOMB_COUT = 10;

	private Vector3 defaultPosition;
	private Transform offset;
	private Transform comboText;
	private GameComboBomb comboBomb;
	private UIDrawNumber comboNumber;

	private List<Sequence> _seqList;
	private List<Tweener> _tweenList;

	public List<Sequence> SeqList {
		get {
			if (_seqList == null) {
				_seqList = new List<Sequence>();
			}
			return _seqList;
		}
		set { _seqList = value; }
	}

	public List<Tweener> TweenList {
		get {
			if (_tweenList == null) {
				_tweenList = new List<Tweener>();
			}
			return _tweenList;
		}
		set { _tweenList = value; }
	}

	private void Awake ()
	{
		offset = transform.Find ("Offset");
		comboNumber = offset.Find ("ComboNumber/NumberLabel").GetComponent<UIDrawNumber> ();
		comboText = transform.FindChild ("ComboText");
		comboBomb = transform.FindChild ("ComboBg").GetComponent<GameComboBomb> ();

		// The position is captured before any tween moves it, so each ComboAnimation starts the
		// drop from the same place.
		defaultPosition = transform.localPosition;
	}

	private void Start ()
	{
		//コンポーネントの初期化
		comboNumber.color = new Color (1.0f, 1.0f, 1.0f, 0.0f);
		offset.localPosition = DEFAULT_POSITION;

		comboText.gameObject.SetActive (false);

	}
	/// <summary>
	/// 全てのTweenをキルする
	/// </summary>
	private void KillTween ()
	{

		// This reads the backing fields, not the properties, so no empty lists are created just to
		// be iterated.
		if (_tweenList != null) {
			foreach (Tweener _t in _tweenList) {
				_t.Kill ();
			}
		}

		if (_seqList != null) {
			foreach (Sequence _s in _seqList) {
				_s.Kill ();
			}
		}
	}

	/// <summary>
	/// コンボオブジェクトを出す
	/// </summary>
	/// <param name="count">Count.</param>
	public void ComboAnimation (int count)
	{
		//コンボが降ってきたらリターン
		if (count == -1)
			return;

		// Counts below 2, including -1, show nothing.
		if (count < 2)
			return;

		// Counts 2 to 5 give burst 1, 6 to 9 give burst 2, and 10 and above give burst 3. For
		// example, 7 gives burst 2, which GameComboBomb scales to 1.5.
		if (count == 2)
			comboBomb.SetBombNumber (1);
		else if (count < 6)
			comboBomb.SetBombNumber (1);
		else if (count < LAST_BOMB_COUT)
			comboBomb.SetBombNumber (2);
		else if (count >= LAST_BOMB_COUT)
			comboBomb.SetBombNumber (3);

		transform.parent.gameObject.SetActive (true);
		
		//コンポーネントの初期化
		comboNumber.color = new Color (1.0f, 1.0f, 1.0f, 0.0f);
		comboText.gameObject.SetActive (false);
		offset.localPosition = ACTIVE_OFFSET;
		transform.localPosition = defaultPosition;

		// Stops tweens from an earlier combo or Hide so they cannot fight the new ones over the
		// same transforms and color. The lists keep the killed entries.
		KillTween ();

		Sequence seq = new Sequence ();
		// Drops the container from its saved position to y = -184 in 0.4 s, keeping x and z.
		seq.Append (HOTween.To (transform, POP_UP_TIME, new TweenParms ()
		                        .Prop ("localPosition", new Vector3 (transform.localPosition.x, TARGET_POS_Y, transform.localPosition.z))
		                        .Ease (EaseType.EaseOutCubic)
		                        ));
		seq.AppendInterval (INTERVAL_TIME);
		seq.Play ();

		SeqList.Add (seq);
		
		// Slides the inner offset from (0, 18, 0) to zero in 0.24 s, then shows the text.
		TweenList.Add (HOTween.To (offset, OPEN_ANIMATION_TIME, new TweenParms ()
		                           .Prop ("localPosition", Vector3.zero)
		                           .Ease (EaseType.Linear)

		                           .OnComplete (() => {
			
			comboText.gameObject.SetActive (true);
			
		})));

		comboNumber.Number = count;
		
		Color col = comboNumber.color;
		col.a = 1.0f;
		TweenList.Add (HOTween.To(comboNumber, OPEN_ANIMATION_TIME, new TweenParms()
		                          .Prop("color", col)
		                          .Ease (EaseType.Linear)));

		// Shows the text after 0.12 s, which is sooner than the 0.24 s offset slide. The null
		// check covers the text object being gone when the callback runs.
		Sequence seq2 = new Sequence (new SequenceParms().OnComplete (() => {
			if (comboText != null) {
				comboText.gameObject.SetActive(true);
			}
		}));

		seq2.AppendInterval (INTERVAL_TIME);
		seq2.Play ();


		SeqList.Add (seq2);
		

	}

	private void OnDisable ()
	{
		KillTween ();
	}

	private void OnDestroy ()
	{
		KillTween ();
	}
	
	/// <summary>
	/// 隠れるアニメーション
	/// </summary>
	public void Hide ()
	{
		KillTween ();

		comboText.gameObject.SetActive (false);
	
		comboBomb.Hide ();
		

		// The offset sinks back to (0, -20, 0) with an overshooting ease, and the parent is
		// deactivated only when that finishes.
		TweenList.Add (HOTween.To(offset, OPEN_ANIMATION_TIME, new TweenParms()
		                          .Prop("localPosition", DEFAULT_POSITION)
		                          .Ease (EaseType.EaseInBack)
		                          .OnComplete (()=>{
			transform.parent.gameObject.SetActive (false);
			
		})));

		Color col = comboNumber.color;
		col.a = 0;
		TweenList.Add (HOTween.To(comboNumber, OPEN_ANIMATION_TIME, new TweenParms()
		                          .Prop("color", col)
		                          .Ease (EaseType.Linear)));

		// Only the y coordinate moves, by -25 from where it is now, so a counter at -184 ends at
		// -209.
		TweenList.Add (HOTween.To(transform, OPEN_ANIMATION_TIME, new TweenParms()
		                          .Prop("localPosition", new PlugVector3Y(transform.localPosition.y + DROP_AMOUNT, EaseType.Linear))));
	}
}
