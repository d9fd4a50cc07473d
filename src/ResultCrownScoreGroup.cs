/*
 * Runs the crown and score result panel. SetScoreData must run first: it copies the score
 * breakdown, quest status and continue count into fields and prepares the share button, and every
 * later check reads those fields. ShowAnimation slides the panel in and builds one HOTween
 * sequence. That sequence counts up the total, may show the score-update badge and the first-crown
 * effect, counts up the battle scores, may show the no-continue badge, and then enables the next
 * button. OnGoNext runs HiddenAnimation, which slides the panel off to the left and destroys it,
 * and isPlayAnim keeps the two slides from overlapping.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ResultCrownScoreGroup : MonoBehaviour
{
	public UILabel label_totalPoint = null;

	public GameObject nextBtn = null;
	public Transform shareBtnParent = null;
	public GameObject goodPlayParent = null;
	public ShareButton shareBtn = null;

	[SerializeField] UILabel _nomalBattleCountLabel = null;
	[SerializeField] UILabel _nomalBattleScoreLabel = null;
	[SerializeField] UILabel _bossBattleScoreLabel = null;
	[SerializeField] UILabel _bossBattleTitleLabel = null;
	[SerializeField] UILabel _rareBossBattleScoreLabel = null;
	[SerializeField] UILabel _rareBossBattleTitleLabel = null;

	[SerializeField] UISprite _crownSprite = null;
	[SerializeField] UISprite _updateScoreSprite = null;
	[SerializeField] UISprite _firstGetSprite = null;
	[SerializeField] UISprite _noContinueClear = null;

	// 非表示座標X値
	public float hiddenXValue = 960f;
	
	// アニメーション時間
	public float crownAnimTime = 1f;	// 王冠表示アニメの時間
	public float slideAnimTime = 0.5f;	// スライドアニメの時間
	public float scoreAnimTime = 0.25f;	// 点数増加アニメの時間
	public float updateScoreAnimStartPosY = 50f;	// スコア更新テキストがフェードイン時のオフセット

	/// <summary>
	/// HOTween drives these from 0 to 100 by looking them up through their names as strings in
	/// ShowAnimation, so renaming a field breaks its count-up.
	/// </summary>
	public float _tweener_point_Anim_Val = 0;
	public float _tweener_total_Anim_Val = 0;

	/// <summary>
	/// Stays -1 until SetScoreData reads the continue count, and only exactly 0 counts as a
	/// no-continue clear.
	/// </summary>
	int _continueCount = -1;

	int _nomalStageCount = 0;
	int _totalScore = 0;
	int _nomalStageScore = 0;
	int _bossScore = 0;
	int _rareBossScore = 0;

	/// <summary>
	/// Set while either slide runs; both coroutines exit at once when it is already set, and
	/// OnGoNext ignores taps during that time.
	/// </summary>
	bool isPlayAnim = false;

	IQuestResultStatus _status = null;

	void Awake ()
	{
		isPlayAnim = false;
	}
	
	void Start ()
	{
		_updateScoreSprite.enabled = false;
		_firstGetSprite.enabled = false;
	}
	
	void Update ()
	{
	}
	
	/// <summary>
	/// Must be called before ShowAnimation, because IsUpdateScore, IsFirstGet and IsCrownGet read
	/// _status, which is null until this runs. The total is taken from status.score, not summed
	/// from the data fields.
	/// </summary>
	public void SetScoreData(CrownScoreData data, IQuestResultStatus status, ITempQuestStatus continueData)
	{
		_status = status;
		_nomalStageCount = data.nomalStageCount;
		_totalScore = status.score;
		_nomalStageScore = data.nomalstageScore;
		_bossScore = data.bossStageScore;
		_rareBossScore = data.rareBossStageScore;
		_continueCount = continueData.GetContinueCount();

		// The boss and rare boss rows appear only when their score is positive, so a zero score
		// hides both the title and the value label.
		_bossBattleScoreLabel.enabled		 = (true && (_bossScore > 0));
		_bossBattleTitleLabel.enabled		 = (true && (_bossScore > 0));
		_rareBossBattleScoreLabel.enabled	 = (true && (_rareBossScore > 0));
		_rareBossBattleTitleLabel.enabled	 = (true && (_rareBossScore > 0));

		// Must come last, because ShareButtonSetup reads the status and continue count set just
		// above.
		ShareButtonSetup();
	}

	bool IsUpdateScore()
	{
		return _status.isScoreUpdate;
	}

	public bool IsFirstGet()
	{
		return _status.isCrownFirstGet;
	}

	bool IsCrownGet()
	{
		// Gold only for a repeat S-rank clear. A first crown starts gray and is switched to gold
		// later, inside the first-get step of ShowAnimation.
		return (!IsFirstGet()) && (GameDefine.QuestStageHighRankTypeWithString(_status.rank) == GameDefine.QuestStageHighRankType.S);
	}

	bool IsNoContinue()
	{
		return (_continueCount == 0);
	}

	[ContextMenu("Show Animation")]
	public void ShowAnimationTest()
	{
		StartCoroutine(ShowAnimation());
	}
	[ContextMenu("Hidden Animation")]
	public void HiddenAnimationTest()
	{
		StartCoroutine(HiddenAnimation());
	}
	
	// レベルアップシーンへボタン処理
	public void OnGoNext()
	{
		// Taps are dropped while a slide runs, so the hide animation cannot start twice.
		if(isPlayAnim)return;
		
		// ボタン効果音
		SoundManager.PlaySE("Common", "tap");
		
		// ボタン押せなくする
		SetNextButtonActive(false);
		// アニメーション
		StartCoroutine(HiddenAnimation());
	}
	
	// 画面外へ移動するアニメーション
	public IEnumerator HiddenAnimation()
	{
		if(isPlayAnim)yield break;
		
		isPlayAnim = true;
		
		// Resets x and y to 0, so the slide always starts from the on-screen position whatever the
		// panel's current offset is.
		transform.localPosition = new Vector3(0f, 0f, transform.localPosition.z);
		
		yield return null;
		
		Holoville.HOTween.Sequence seq = new Holoville.HOTween.Sequence();
		
		seq.Append(
			// 画面外へ移動
			Holoville.HOTween.HOTween.To( transform, slideAnimTime, new Holoville.HOTween.TweenParms().Prop("localPosition", new Holoville.HOTween.Plugins.PlugVector3X(-hiddenXValue, Holoville.HOTween.EaseType.EaseOutQuad)) )
		);
		
		seq.Play();
		
		// Waits for the slide to finish, and only then clears isPlayAnim and destroys the panel's
		// object.
		yield return StartCoroutine(seq.WaitForCompletion());
		
		isPlayAnim = false;
		
		// 自身が入っているプレハブを消す
		Destroy (gameObject);
	}
	
	// 画面内へ移動するアニメーション
	public IEnumerator ShowAnimation()
	{
		if(isPlayAnim)yield break;
		
		isPlayAnim = true;
		
		yield return null;
		
		// The flags are read once here, so the optional steps added to the sequence below are
		// fixed for this run.
		bool isCrownGet		= IsCrownGet();
		bool isUpdateScore	= IsUpdateScore();
		bool isFirstGet		= IsFirstGet();
		bool isNoContinue		= IsNoContinue();
		
		// 初期値の表示を入れておく
		label_totalPoint.text = "0";
		_bossBattleScoreLabel.text = "0";
		_rareBossBattleScoreLabel.text = "0";
		_nomalBattleScoreLabel.text = "0";
		
		// 初期表示なのでOFFにしておく
		_updateScoreSprite.enabled = false;
		_firstGetSprite.enabled = false;
		_noContinueClear.enabled = false;

		_nomalBattleCountLabel.text = _nomalStageCount.ToString ();

		// 王冠スプライト更新
		_crownSprite.spriteName = (isCrownGet) ? "crown_big" : "crown_gray_big";
		
		// ボタン押せなくする
		SetNextButtonActive(false);

		// Starts off-screen at +hiddenXValue (960 by default), so the panel enters from the right
		// and ends at x 0, while HiddenAnimation leaves to the left at -hiddenXValue.
		transform.localPosition = new Vector3(hiddenXValue, transform.localPosition.y, transform.localPosition.z);
		yield return null;
		
		Holoville.HOTween.Sequence seq = new Holoville.HOTween.Sequence();
		
		seq.Append(
			// スライドアニメ
			Holoville.HOTween.HOTween.To( transform, slideAnimTime, new Holoville.HOTween.TweenParms().Prop("localPosition", new Holoville.HOTween.Plugins.PlugVector3X(0, Holoville.HOTween.EaseType.EaseOutQuad)) )
		);
		
		// 合計点数のアニメーション
		_tweener_total_Anim_Val = 0f;	// アニメ値を初期化しておく
		// Runs after the slide. A looping sequence plays the bar sound every 0.078 s while
		// _tweener_total_Anim_Val climbs from 0 to 100 over scoreAnimTime. On completion the loop
		// is killed and the exact total is written, so rounding never leaves a value that is off
		// by one.
		seq.AppendCallback(() =>
		{
			Holoville.HOTween.Sequence soundSeq = new Holoville.HOTween.Sequence (new Holoville.HOTween.SequenceParms ().Loops (-1));
			soundSeq.AppendCallback (() => {
				SoundManager.PlaySE ("Home", "bar");
			});
			soundSeq.AppendInterval (0.078f);
			soundSeq.Play ();
			Holoville.HOTween.HOTween.To(this, scoreAnimTime, new Holoville.HOTween.TweenParms().Prop("_tweener_total_Anim_Val", 100).OnUpdate(OnUpdateTotalPointTweenAnim).OnComplete (()=>{
				soundSeq.Kill();
				label_totalPoint.text = _totalScore.ToString ();
			}));
		});
		
		// The count-up tween is started inside a callback and is not part of seq, so seq waits
		// scoreAnimTime itself before the next step.
		seq.AppendInterval(scoreAnimTime);
		
		// The share and good-play groups, which ShareButtonSetup hides, are turned on only when
		// this step runs.
		if(isUpdateScore)
		{
			// スコア更新
			seq.AppendCallback (() => {

				shareBtnParent.gameObject.SetActive(true);
				goodPlayParent.SetActive(true);

				SoundManager.PlaySE ("Home", "levelup_hime");
				// スコア更新
				float baseValue = _updateScoreSprite.transform.localPosition.y;
				_updateScoreSprite.enabled = true;
				CommonNGUIFadeInOut.SetAplha (_updateScoreSprite.gameObject, 0f);
				CommonNGUIFadeInOut.AddFadeAnimation (_updateScoreSprite.gameObject, true, scoreAnimTime);
				// The badge drops by updateScoreAnimStartPosY and then tweens back to its original
				// y while it fades in. For example, a badge at y 100 with the default 50 starts at
				// 50 and rises to 100.
				_updateScoreSprite.transform.localPosition = new Vector3(_updateScoreSprite.transform.localPosition.x, baseValue-updateScoreAnimStartPosY, _updateScoreSprite.transform.localPosition.z);
				Holoville.HOTween.HOTween.To(_updateScoreSprite.transform, scoreAnimTime, new Holoville.HOTween.TweenParms().Prop("localPosition", new Holoville.HOTween.Plugins.PlugVector3Y(baseValue, Holoville.HOTween.EaseType.Linear)).OnComplete (()=>{
				}));
			});
			// スコア更新が終わるまで待機
			seq.AppendInterval(scoreAnimTime);
		}
		
		if(isFirstGet)
		{
			// 初回達成
			seq.AppendCallback (() => {

				shareBtnParent.gameObject.SetActive(true);

				// アニメーションシーケンス
				Holoville.HOTween.Sequence showFirstGetAnim = new Holoville.HOTween.Sequence(new Holoville.HOTween.SequenceParms().OnStart(() => {
					// 灰色王冠を処理の遅いタイミングで通常王冠に変える
					_crownSprite.spriteName = "crown_big";
				}));
				// 王冠・初回取得スプライトを出す
				showFirstGetAnim.AppendCallback (() => {
					// The crown and first-get badge each get a scale effect only at the moment
					// they appear.
					_crownSprite.gameObject.AddComponent<EffectScaleImpact>();
					_firstGetSprite.enabled = true;
					_firstGetSprite.gameObject.AddComponent<EffectScaleImpact>();
				});
				showFirstGetAnim.Play();
			});
			// 王冠表示が終わるまで待機
			seq.AppendInterval(crownAnimTime);
		}

		// ポイントのアニメーション
		_tweener_point_Anim_Val = 0f;	// アニメ値を初期化しておく
		// Same count-up as the total, but one tween value drives the normal, boss and rare boss
		// labels together. The boss rows are updated only when their score is positive, which
		// matches the visibility set in SetScoreData.
		seq.AppendCallback(() =>
		                   {
			Holoville.HOTween.Sequence soundSeq = new Holoville.HOTween.Sequence (new Holoville.HOTween.SequenceParms ().Loops (-1));
			soundSeq.AppendCallback (() => {
				SoundManager.PlaySE ("Home", "bar");
			});
			soundSeq.AppendInterval (0.078f);
			soundSeq.Play ();
			Holoville.HOTween.HOTween.To(this, scoreAnimTime, new Holoville.HOTween.TweenParms().Prop("_tweener_point_Anim_Val", 100).OnUpdate(OnUpdateBattleScoreTweenAnim).OnComplete(()=>{
				soundSeq.Kill();
				_nomalBattleScoreLabel.text = _nomalStageScore.ToString();
				if(_bossScore>0)
				{
					_bossBattleScoreLabel.text = _bossScore.ToString();
				}
				if(_rareBossScore>0)
				{
					_rareBossBattleScoreLabel.text = _rareBossScore.ToString();
				}
			}));
		});
		
		seq.AppendInterval(scoreAnimTime);
		
		// The no-continue badge appears last, after the battle scores have finished counting up.
		if(isNoContinue)
		{
			seq.AppendCallback (() => {

				shareBtnParent.gameObject.SetActive(true);
				_noContinueClear.enabled = true;
				_noContinueClear.gameObject.AddComponent<EffectScaleImpact>();
			});
			
			// 演出が終わるまで待機
			seq.AppendInterval(scoreAnimTime);
		}

		// 再生
		seq.Play();
		
		// The next button comes back only after every step in the sequence, optional ones
		// included, has completed.
		yield return StartCoroutine(seq.WaitForCompletion());
		
		yield return null;
		
		SetNextButtonActive(true);
		
		isPlayAnim = false;
	}

	void OnUpdateTotalPointTweenAnim ()
	{
		// Shows the rounded share of the total for the tween value. The product is computed as
		// float, so a total of 1234 at value 50 shows 617.
		label_totalPoint.text = "" + Mathf.RoundToInt (((_totalScore * _tweener_total_Anim_Val) / 100f));
	}

	void OnUpdateBattleScoreTweenAnim ()
	{
		// Each label shows its own score scaled by the same value. For example, a normal score of
		// 250 at value 33.3 gives 83.25, which shows as 83.
		_nomalBattleScoreLabel.text = "" + Mathf.RoundToInt (((_nomalStageScore * _tweener_point_Anim_Val) / 100f));
		if(_bossScore > 0)
		{
			_bossBattleScoreLabel.text = "" + Mathf.RoundToInt (((_bossScore * _tweener_point_Anim_Val) / 100f));
		}
		if(_rareBossScore > 0)
		{
			_rareBossBattleScoreLabel.text = "" + Mathf.RoundToInt (((_rareBossScore * _tweener_point_Anim_Val) / 100f));
		}

	}

	void SetNextButtonActive(bool active)
	{
		// Both the collider and the object are switched, so while an animation runs the button can
		// be neither seen nor tapped.
		nextBtn.collider.enabled = active;
		nextBtn.SetActive(active);
	}

	void ShareButtonSetup()
	{
		bool isUpdateScore = IsUpdateScore();		// スコア更新
		bool isFirstGet = IsFirstGet();		// 王冠表示
		bool isNoContinue = IsNoContinue();	// ノーコンテニュー

		// The share button is set up only if at least one achievement applies. The branches below
		// then pick one message, in the priority order first crown, score update, no continue.
		if(isFirstGet || isUpdateScore || isNoContinue)
		{
			GameDefine.ShareDisplay shareDisplayConst = GameDefine.ShareDisplay.RESULT_CROWN;
			
			// クエストステージ名取得
			string questName = (DataManager.GetQuestStageName() != null) ? DataManager.GetQuestStageName() : string.Empty;
			// クエスト名フォーマット作成
			questName = TwitterUtils.QuestNameFormat(questName);

			string message = string.Empty;
		
			if(isFirstGet)
			{
				// 王冠数取得
				string crownValue = DataManager.GetCrownCount().ToString();
				
				shareDisplayConst = GameDefine.ShareDisplay.RESULT_CROWN;
				
				// メッセージ編集
				message = TwitterUtils.BuildMessageWithInviteId(
							"share_tweet_result_crown",
							new System.Object[] { questName, crownValue });
			}
			else if(isUpdateScore)
			{
				shareDisplayConst = GameDefine.ShareDisplay.RESULT_SCORE_UPDATE;
				
				message = TwitterUtils.BuildMessageWithInviteId(
					"share_tweet_result_score_update",
					new System.Object[] { questName });
			}
			else if (isNoContinue)
			{
				shareDisplayConst = GameDefine.ShareDisplay.RESULT_NO_CONTINUE;

				message = TwitterUtils.BuildMessageWithInviteId(
					"share_tweet_result_no_continue",
					 new System.Object[] { questName });
			}

			// Gives the button the screen type and message chosen above, with this panel's object.
			shareBtn.Setup(gameObject, shareDisplayConst, message);
		}

		// The share and good-play groups start hidden in every case, and ShowAnimation turns them
		// on when a matching step runs.
		shareBtnParent.gameObject.SetActive(false);
		goodPlayParent.SetActive(false);
	}
}
