/*
 * Drives the league result screen shown after a league quest. It builds a ranking table of the
 * player and the league rivals from the last battle's scores, then reward rows, a rank-up or
 * rank-down panel and an optional event panel. After that it plays them as a chain of animated
 * pages, each closed by the Next button. OnEnableStart must run first, because it fills the lists,
 * flags and references that ExecuteCoroutine and the animation coroutines read. The shared
 * _clickedNextButton flag links the button callback to the coroutine that waits on it. End then
 * picks the next home display from the quest result, a version check, the daily check and whether
 * an event result exists.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using Holoville.HOTween;
using System.Collections.Generic;
using TalsaRa;

public class LeagueResultDisplay : DisplayBase
{
	/// <summary>
	/// Used both as the length of each screen slide and as a short pause between animation steps,
	/// so changing it changes the pacing of every page at once.
	/// </summary>
	public const float TRANSIT_DURATION = 0.2f;
	
	/// <summary>
	/// HOTween animates these fields by their name strings ("leaguePoint" and so on), so renaming a
	/// field breaks the count-up without a compile error. They are ints so the labels always show
	/// whole numbers while counting.
	/// </summary>
	private class NumberAnimationProperties
	{
		public int leaguePoint;
		public int totalLeaguePoint;
		public int necessaryLeaguePoint;
	}

	/// <summary>
	/// Holds the resting scale and position of one rank-up title letter, so the letter can be
	/// collapsed and later tweened back to where the layout placed it.
	/// </summary>
	private class RankUpTextAnimation
	{
		public Vector3 scale;
		public Vector3 position;
		public UISprite sp;

		/// <summary>
		/// Captures the transform before the caller shrinks the sprite; building it after the
		/// shrink would make the tweens restore the shrunken values.
		/// </summary>
		public RankUpTextAnimation(UISprite sp)
		{
			this.scale = sp.transform.localScale;
			this.position = sp.transform.localPosition;
			this.sp = sp;
		}
		/// <summary>
		/// Fades the letter to full alpha and returns it to its stored position and scale over 0.3
		/// s. EaseOutBack makes it overshoot slightly before settling.
		/// </summary>
		public void Play1()
		{
			float duration = 0.3f;
			HOTween.To(
				sp,
				duration,
				new TweenParms()
					.Prop("alpha", 1f)
					.Ease(EaseType.EaseOutQuart));
			HOTween.To(
				sp.transform,
				duration,
				new TweenParms()
					.Prop("localPosition", this.position)
					.Prop("localScale", this.scale)
					.Ease(EaseType.EaseOutBack));
		}
		/// <summary>
		/// Enlarges the letter by 1.4 at once, then eases it back to the stored scale over 0.16 s
		/// for a short pop.
		/// </summary>
		public void Play2()
		{
			sp.transform.localScale *= 1.4f;
			HOTween.To(
				sp.transform,
				0.16f,
				new TweenParms()
					.Prop("localScale", this.scale)
					.Ease(EaseType.EaseOutExpo)
				);
		}
	}

	private HomeSceneManager _homeSceneManager;
    [SerializeField] private ParticleSystem _rankupThunderPrefab;
    [SerializeField] private ParticleSystem _fxRankupTitlePrefab;
    [SerializeField] private ParticleSystem _fxRankingListPrefab;
    [SerializeField] private ParticleSystem _fxBira;
    [SerializeField] private ParticleSystem _fxBiraKaeru;

	private GameObject _title;
	private GameObject _ranking;
	private GameObject _rank;
	private GameObject _reward;
	private GameObject _rankUp;
	private GameObject _nextButton;
	/// <summary>
	/// Ranking rows in rank order (best first) when built. PlayRankingAnimation reverses this list
	/// in place, so afterwards it runs worst first.
	/// </summary>
	private List<GameObject> _users = new List<GameObject>();
	/// <summary>
	/// Reward rows in top-to-bottom order: up to four item rows followed by the league point row,
	/// which is always added last.
	/// </summary>
	private List<GameObject> _rewards = new List<GameObject>();

	private IUserStatus _userStatus;
	private MasterLeagueRankDto _masterLeagueRank;
	private LeagueStartDto _leagueStartData;
	private LeagueResultDto _leagueResultData;
	private GameDefine.QuestResult _questResult;
	/// <summary>
	/// Set by the Next button callback and polled by WaitClickNextButton, which clears it only
	/// after the hide animation, because HideNextButton bails out when it is false.
	/// </summary>
	private bool _clickedNextButton;
	/// <summary>
	/// Rank-up and rank-down are mutually exclusive; both stay false when the result carries no
	/// rank-change status.
	/// </summary>
	private bool _isRankUp;
	private bool _isRankDown;
	private LeagueEventResult _eventResult;
	/// <summary>
	/// Position of the player's row in the sorted ranking (0 = first), used for the highlight, the
	/// LeagueResultRank setup and the delayed slide-in.
	/// </summary>
	private int myIndex;
	/// <summary>
	/// Guards HideNextButton against starting a second shrink while one is running; reset by
	/// WaitClickNextButton.
	/// </summary>
	private bool _isHideButtonAnimation;

	/// <summary>
	/// Registers this display with the enclosing HomeSceneManager under LEAGUE_RESULT and starts
	/// inactive until the manager enables it.
	/// </summary>
	public override void OnStart()
	{
		_homeSceneManager = NGUITools.FindInParents<HomeSceneManager>(gameObject);
		_homeSceneManager.RegistDisplay(global::HomeSceneManager.DisplayState.LEAGUE_RESULT, this);
		DataManager.Instance.SaveContinueData(false);
		SetActive(false);
	}

	/// <summary>
	/// Hides header and footer, then builds every page up front: title, ranking rows, rank UI,
	/// reward rows, rank change panel and event panel. The animation coroutines later only move and
	/// reveal these objects.
	/// </summary>
	public override void OnEnableStart()
	{
		SetActive(true);

		_homeSceneManager.GetHeaderComponent().SetHeaderState(HomeHeaderGroup.HeaderState.HIDE);
		_homeSceneManager.GetHeaderComponent().SetTitleBar(
			string.Empty,
			HomeHeaderButton.LeftType.NONE, null,
			HomeHeaderButton.RightType.NONE, null
		);
		_homeSceneManager.GetFooterComponent().SetFooterState(HomeFooterGroup.FooterState.HIDE);

		_title = transform.Find("Front/Title").gameObject;
		_rank = transform.Find("Front/Rank").gameObject;
		_ranking = transform.Find("Front/Ranking").gameObject;
		_reward = transform.Find("Front/Reward").gameObject;
		_rankUp = transform.Find("Front/RankUp").gameObject;
		_nextButton = transform.Find("Front/NextButton").gameObject;
		_nextButton.SetActive(false);
        _fxBira.gameObject.SetActive(false);
        _fxBiraKaeru.gameObject.SetActive(false);


        // ユーザーステータス
        _userStatus = DataManager.GetUserStatus();
		_masterLeagueRank = DataManager.GetMasterData().league.GetMasterLeagueRank(_userStatus.league.lastLeagueRankId);
		_leagueStartData = DataManager.Instance.LeagueStartData;
		_leagueResultData = DataManager.Instance.LeagueResult;
		_questResult = DataManager.GetQuestStatus().questResult;

		// タイトル
		_title.transform.Find("LeagueName").GetComponent<UISprite>().spriteName = _masterLeagueRank.logoSpriteName;
		UILabel challangeCount = _title.transform.Find("RoundCount/Count").GetComponent<UILabel>();
		// The stored challenge count is shown plus one, so a value of 2 displays as round 3.
		int nowCount = _leagueStartData.leagueChallangeCount + 1;
		challangeCount.text = nowCount.ToString();

		// 順位
		GameObject ranking = _ranking.transform.Find("User_0").gameObject;

		// ランキング
		int rankigIndex = 1;
		// Each entry is a string-keyed dictionary. The sort and rank loops below cast "score" to
		// int and "openId" to ulong, so these must be stored with exactly those types or the
		// unboxing casts throw.
		var rankingItemDatas = new List<Dictionary<string, object>>();
		rankingItemDatas.Add(new Dictionary<string, object>
		{
			{ "openId", _userStatus.openId },
			{ "name", _userStatus.name },
			{ "score", DataManager.GetQuestResultStatus().score },
			{ "himeId", _userStatus.GetLeaderHime().GetId() }
		});
		// Rival scores come from the last battle of the stage's normal battle list, or of the
		// guerrilla battle list when the boss encounter flag is set. A rival missing from that
		// battle's leagueRivals would give a null leagueRivalData.
		TempBattleStatus tempBattleStatus = null;
		if (!DataManager.GetQuestStatus().stage.encountBossFlg)
		{
			tempBattleStatus = DataManager.GetQuestStatus().stage.battle.Last();
		}
		else
		{
			tempBattleStatus = DataManager.GetQuestStatus().stage.guerrillaBattle.Last();
		}
		foreach (var rival in DataManager.Instance.LeagueRivals)
		{
			var leagueRivalData = tempBattleStatus.leagueRivals.Find(obj => obj.openId == rival.openId);
			rankingItemDatas.Add(new Dictionary<string, object>
			{
				{ "openId", rival.openId },
				{ "name", rival.userName },
				{ "score", leagueRivalData.resultScore },
				{ "himeId", rival.status.id }
			});	
		}
		// Orders by score descending. On a tie the player's own entry goes first, otherwise the
		// lower openId first, so the order is stable for any tie.
		rankingItemDatas.Sort((x, y) =>
		{
			var xscore = (int)x["score"];
			var yscore = (int)y["score"];
			if (xscore > yscore)
			{
				return -1;
			}
			else if (xscore == yscore)
			{
				var xOpenId = (ulong)x["openId"];
				var yOpenId = (ulong)y["openId"];

				if (xOpenId == yOpenId)
				{
					return 0;
				}
				if (xOpenId == this._userStatus.openId)
				{
					return -1;
				}
				else if (yOpenId == this._userStatus.openId)
				{
					return 1;
				}
				else
				{
					return xOpenId < yOpenId ? -1 : 1;
				}
			}
			else
			{
				return 1;
			}
		});

		// Assigns competition ranks: an entry with the same score as the one above shares its
		// rank, and the next different score jumps to its index plus one. Scores 500, 400, 400,
		// 300 give ranks 1, 2, 2, 4.
		foreach (var entry in rankingItemDatas.Select((v, i) => new { Index = i, Value = v }))
		{
			if (entry.Index == 0)
			{
				entry.Value["rank"] = entry.Index + 1;
			}
			else
			{
				var lastData = rankingItemDatas[entry.Index - 1];
				if ((int)entry.Value["score"] != (int)lastData["score"])
				{
					entry.Value["rank"] = entry.Index + 1;
				}
				else
				{
					entry.Value["rank"] = (int)lastData["rank"];
				}
			}
		}

		myIndex = rankingItemDatas.FindIndex(x => (ulong)x["openId"] == _userStatus.openId);
		// Clones the User_0 template once per entry, 85 units apart (the fourth entry, index 3,
		// sits at y = -255). Each clone starts hidden so PlayRankingAnimation can slide it in.
		foreach (var entry in rankingItemDatas.Select((v, i) => new { Index = i, Value = v }))
		{
			var user = Instantiate(ranking) as GameObject;
			GameUtility.InitializeLocalTransform(_ranking, user);
			user.transform.localPosition = new Vector3(0, -85 * entry.Index);
			string iconName = ResourceManager.FILE_PRINCESS_ICON + entry.Value["himeId"];
			user.GetComponent<LeagueResultRankingItem>().Setup(entry.Index, (int) entry.Value["rank"], entry.Value["name"].ToString(), entry.Value["score"].ToString(), iconName, myIndex == entry.Index);
			user.SetActive(false);
			_users.Add(user);
			rankigIndex = entry.Index + 1;
		}
		// The template is destroyed only after all clones are made, since each Instantiate copies
		// it.
		Destroy(ranking);


		// 順位UI
		_rank.GetComponent<LeagueResultRank>().Setup(myIndex);
		_rank.SetActive(false);

		//	報酬
		int count = 0;
		// The first item fills the existing Ticket row, and later items clone it 72 units further
		// down each, named SpecialTicket_1 and so on.
		foreach (var entry in _leagueResultData.leagueItems.Select((v, i) => new { Index = i, Value = v }))
		{
			GameObject reward = null;
			if (entry.Index == 0)
			{
				reward = _reward.transform.Find("Rewards/Ticket").gameObject;
			}
			else
			{
				reward = Instantiate(_reward.transform.Find("Rewards/Ticket").gameObject) as GameObject;
				GameUtility.InitializeLocalTransform(_reward.transform.Find("Rewards").gameObject, reward);
				reward.transform.localPosition = new Vector3(0, -72 * entry.Index);
				reward.name = "SpecialTicket_" + entry.Index;
			}
			reward.transform.Find("Name").GetComponent<UILabel>().text = DataManager.GetMasterItemData(entry.Value.id).name;
			// Positive amounts get a leading "+"; zero and negative amounts are shown as they are.
			reward.transform.Find("Count").GetComponent<UILabel>().text = string.Format(entry.Value.num > 0 ? "+{0}" : "{0}", entry.Value.num);
			reward.transform.Find("Icon").GetComponent<UISprite>().spriteName = entry.Value.IconSpriteName;
			count = entry.Index;
			_rewards.Add(reward);

			// Stops after index 3, so at most four item rows are shown however many items the
			// result holds.
			if (entry.Index == 3)
			{
				break;
			}
		}

		_reward.transform.Find("Rewards/Point/Count").GetComponent<UILabel>().text = string.Format(_leagueResultData.leaguePoint > 0 ? "+{0}" : "{0}", _leagueResultData.leaguePoint);
		// The point row goes one slot below the last item row: with two items count is 1 and the
		// row lands at y = -144. With no items count stays 0 and it sits at -72.
		_reward.transform.Find("Rewards/Point").localPosition = new Vector3(0, -72 * (count + 1));
		_rewards.Add(_reward.transform.Find("Rewards/Point").gameObject);

		_reward.transform.Find("TotalPoint/Count").GetComponent<UILabel>().text = DataManager.GetUserStatus().league.totalLeaguePoint.ToString();
		_reward.transform.Find("NeedPoint/Text/NeedPoint").GetComponent<UILabel>().text = _leagueResultData.necessaryLeaguePoint.ToString();

		if (_userStatus.league.lastNecessaryLeaguePoint == 0)
		{
			// マスターリーグに到達した場合は非表示
			_reward.transform.Find("NeedPoint").gameObject.SetActive(false);
		}

		// A non-null status means the league rank changed; isRankDown decides whether the rank-up
		// panel or the rank-down note on the reward page is prepared.
		var leagueRankUpStatus = _leagueResultData.userLeagueRankUpStatus;
		if (leagueRankUpStatus != null)
		{
			if (!leagueRankUpStatus.isRankDown)
			{
				_isRankUp = true;
				_rankUp.transform.Find("Main/LeagueName").GetComponent<UISprite>().spriteName = DataManager.GetMasterData().league.GetMasterLeagueRank(leagueRankUpStatus.leagueRankId).logoSpriteName;
				GameObject rewards = _rankUp.transform.Find("Reward/Rewards").gameObject;

				// Each rank-up reward is created fresh and parented under the grid, then
				// repositionNow asks the UIGrid to lay them out; with no items the whole Reward
				// group is hidden instead.
				if (leagueRankUpStatus.leagueItems.Count > 0)
				{
					foreach (var entry in leagueRankUpStatus.leagueItems.Select((v, i) => new { Index = i, Value = v }))
					{
						var reward = LeagueResultReward.Create();
						reward.gameObject.name = "Reward_" + (entry.Index + 1);
						GameUtility.InitializeLocalTransform(rewards, reward.gameObject);
						reward.ShowItem(entry.Value);
					}
					rewards.GetComponent<UIGrid>().repositionNow = true;
				}
				else
				{
					_rankUp.transform.Find("Reward").gameObject.SetActive(false);
				}
			}
			else
			{
				// ランクダウン
				_isRankDown = true;

				_reward.transform.Find("NeedPoint").gameObject.SetActive(false);
				_reward.transform.Find("RankDown").gameObject.SetActive(true);
				MasterLeagueRankDto rankUpMasterLeagueRank = DataManager.GetMasterData().league.GetMasterLeagueRank(leagueRankUpStatus.leagueRankId);
				_reward.transform.Find("RankDown/Label").GetComponent<UILabel>().text = string.Format(Localize.Get("league_result_rank_down"), rankUpMasterLeagueRank.leagueRankName);
			}
		}

		// When the rank-up reward group is inactive, the title is lowered by 60 and the main block
		// moved to y = 90 to close the gap.
		if (!_rankUp.transform.Find("Reward").gameObject.activeSelf)
		{
			// 報酬が無ければ非表示
			_rankUp.transform.Find("Title").localPosition -= new Vector3(0, 60, 0);
			_rankUp.transform.FindChild("Main").transform.localPosition = new Vector3(0, 90);
		}

		// The event panel is created only when the result carries event data;
		// PlayTransitToEventAnimation and End check the same field, so _eventResult is non-null
		// whenever it is used.
		if (_leagueResultData.eventResult != null)
		{
			// イベント
			_eventResult = LeagueEventResult.Create();
			GameUtility.InitializeLocalTransform(transform.Find("Front").gameObject, _eventResult.gameObject);
			_eventResult.gameObject.name = "Event";
		}
	}

	public override void OnEnableComplete()
	{
		StartCoroutine(ExecuteCoroutine());
	}

	/// <summary>
	/// Pages run strictly in sequence: ranking, reward, then rank-up and event pages only when they
	/// apply, each followed by a wait for the Next button. End is reached only after the last
	/// click.
	/// </summary>
	private IEnumerator ExecuteCoroutine()
	{
		yield return new WaitForSeconds(0.5f);

		// ランキング演出
		yield return StartCoroutine(PlayRankingAnimation());

		// クリックを待つ
		yield return StartCoroutine(WaitClickNextButton());

		// リザルト画面に切り替え
		yield return StartCoroutine(PlayTransitToRewardAnimation());

		// クリックを待つ
		yield return StartCoroutine(WaitClickNextButton());

		if (_isRankUp)
		{
			// ランクアップ画面に切り替え
			yield return StartCoroutine(PlayTransitToRankUpAnimation());

			// クリックを待つ
			yield return StartCoroutine(WaitClickNextButton());
		}

		if (_leagueResultData.eventResult != null)
		{
			// イベント画面に切り替え
			yield return StartCoroutine(PlayTransitToEventAnimation());

			// クリックを待つ
			yield return StartCoroutine(WaitClickNextButton());
		}

		// 終了処理
		End();
	}

	/// <summary>
	/// Slides ranking rows in from the right edge, worst rank first at 0.12 s intervals. The
	/// player's row is held back and slides in last, followed by the rank badge and the Next
	/// button.
	/// </summary>
	private IEnumerator PlayRankingAnimation()
	{
		// ランキング
		_users.Reverse();
		GameObject _myself = null;
		// After the Reverse, the player's row is at Count - myIndex - 1: with 5 rows and myIndex 1
		// it is at index 3.
		for (int entry = 0; entry < _users.Count; entry++)
		{
			GameObject user = _users[entry];
			// Moves the row one screen width to the right, keeping its y, so the tween below can
			// bring it back to x = 0.
			user.transform.localPosition = new Vector3(UIRootScreenAdjust.ScreenSize.x, user.transform.localPosition.y);

			// プレイヤーは遅らせて表示する為対象を変数に格納
			if (_users.Count - myIndex - 1 == entry)
			{
				_myself = user;
			}
			else
			{
				user.SetActive(true);
				HOTween.To(
					user.transform,
					0.4f,
					new TweenParms()
						.Prop("localPosition", new Vector3(0f, user.transform.localPosition.y))
						.Ease(EaseType.EaseOutQuart)
						);

				yield return new WaitForSeconds(0.12f);
			}
		}

		// A pause after the last rival row before the player's row appears.
		yield return new WaitForSeconds(TRANSIT_DURATION);

		//画面外にあったらプレイヤーを表示させる
		_myself.gameObject.SetActive(true);

		HOTween.To(_myself.transform, 0.3f,
					new TweenParms()
						.Prop("localPosition", new Vector3(0f, _myself.transform.localPosition.y))
						.Ease(EaseType.EaseOutQuart)
						);

		_fxBira.gameObject.SetActive(true);
		if (myIndex < 3 && Random.Range(0.0f, 1.0f) < TRANSIT_DURATION)
		{
			_fxBiraKaeru.gameObject.SetActive(true);
		}

		yield return new WaitForSeconds(TRANSIT_DURATION);

		// 順位演出
		_rank.SetActive(true);
		yield return StartCoroutine(_rank.GetComponent<LeagueResultRank>().PlayCoroutine());

		yield return new WaitForSeconds(1f);

		// Nextボタンを表示
		ShowNextButton();
	}

	/// <summary>
	/// Swaps the ranking page for the reward page. The rows fade and slide in one by one, the point
	/// figures count up, and a rank-down note drops in if one applies.
	/// </summary>
	private IEnumerator PlayTransitToRewardAnimation()
	{
		_fxBira.gameObject.SetActive(false);
		_fxBiraKaeru.gameObject.SetActive(false);
		// Each row is pushed 200 units right and made fully transparent, including inactive
		// children, so the later relative -200 tween and fade return it to its layout spot.
		foreach (var reward in _rewards)
		{
			reward.transform.localPosition += new Vector3(200f, 0f);
			foreach (var widget in reward.GetComponentsInChildren<UIWidget>(true))
			{
				widget.alpha = 0f;
			}
		}

		NumberAnimationProperties animationProperties = null;
		UILabel leaguePointLabel = null;
		UILabel totalLeaguePointLabel = null;
		UILabel needPointLabel = null;

		// The count-up runs only when points changed. With zero points the labels keep the final
		// values set in OnEnableStart, and the label references stay null.
		if (_leagueResultData.leaguePoint != 0)
		{
			// Counts start from the pre-result state: a new total of 1200 with 150 points gained
			// starts the total label at 1050, and the gained label starts at 0.
			animationProperties = new NumberAnimationProperties
			{
				totalLeaguePoint = _userStatus.league.totalLeaguePoint - _leagueResultData.leaguePoint,
				necessaryLeaguePoint = _userStatus.league.lastNecessaryLeaguePoint
			};

			leaguePointLabel = _reward.transform.Find("Rewards/Point/Count").GetComponent<UILabel>();
			leaguePointLabel.text = animationProperties.leaguePoint.ToString();
			totalLeaguePointLabel = _reward.transform.Find("TotalPoint/Count").GetComponent<UILabel>();
			totalLeaguePointLabel.text = animationProperties.totalLeaguePoint.ToString();
			needPointLabel = _reward.transform.Find("NeedPoint/Text/NeedPoint").GetComponent<UILabel>();
			needPointLabel.text = animationProperties.necessaryLeaguePoint.ToString();
		}

		if (_isRankDown)
		{
			var rankDown = _reward.transform.Find("RankDown").gameObject;
			rankDown.transform.localPosition += new Vector3(0f, 100f);
			foreach (var widget in rankDown.GetComponentsInChildren<UIWidget>(true))
			{
				widget.alpha = 0f;
			}
		}

		// The reward anchor is pushed one full anchor width to the right, so the paired relative
		// -1 tweens move it into place while the ranking leaves to the left.
		_reward.GetComponent<UIAnchor>().relativeOffset += new Vector2(1f, 0f);
		_reward.SetActive(true);
		HOTween.To(
			_ranking.GetComponent<UIAnchor>(),
			TRANSIT_DURATION,
			new TweenParms()
				.Prop("relativeOffset", new Vector2(-1f, 0f), true)
				.Ease(EaseType.EaseInOutQuad)
			);
		yield return StartCoroutine(
			HOTween.To(
				_reward.GetComponent<UIAnchor>(),
				TRANSIT_DURATION,
				new TweenParms()
					.Prop("relativeOffset", new Vector2(-1f, 0f), true)
					.Ease(EaseType.EaseInOutQuad)
				).WaitForCompletion()
			);
		_ranking.SetActive(false);
		_reward.SetActive(true);

		// Rows start their slide at TRANSIT_DURATION intervals without waiting for each 0.5 s
		// tween, so several overlap.
		foreach (var reward in _rewards)
		{
			HOTween.To(
				reward.transform,
				0.5f,
				new TweenParms()
					.Prop("localPosition", new Vector3(-200f, 0f), true)
					.Ease(EaseType.EaseInOutQuad)
				);

			foreach (var widget in reward.GetComponentsInChildren<UIWidget>())
			{
				HOTween.To(
					widget,
					0.5f,
					new TweenParms().Prop("alpha", 1f).Ease(EaseType.EaseInOutQuad)
					);
			}

			yield return new WaitForSeconds(TRANSIT_DURATION);
		}

		if (_leagueResultData.leaguePoint != 0)
		{
			yield return new WaitForSeconds(0.5f);

			// SE
			Sequence soundSequence = new Sequence(new SequenceParms().Loops(-1));
			soundSequence.AppendCallback(() => {
				// ポイントのSE
                SoundManager.PlaySE("Home", "bar");
			});
			soundSequence.AppendInterval(0.1f);
			soundSequence.Play();

			HOTween.To(
				animationProperties,
				1f,
				new TweenParms()
					.Prop("leaguePoint", _leagueResultData.leaguePoint)
					.OnUpdate(() =>
					{
						leaguePointLabel.text = string.Format(_leagueResultData.leaguePoint > 0 ? "+{0}" : "{0}", animationProperties.leaguePoint);
					})
				);

			// On a rank-up the needed points count down to 0, and the NeedPoint group is then
			// hidden once the count-up finishes.
			var endNecessaryLeaguePoint = _isRankUp ? 0 : _leagueResultData.necessaryLeaguePoint;
			HOTween.To(
				animationProperties,
				1f,
				new TweenParms()
					.Prop("necessaryLeaguePoint", endNecessaryLeaguePoint)
					.OnUpdate(() =>
					{
						needPointLabel.text = animationProperties.necessaryLeaguePoint.ToString();
					})
				);
			// Only this tween is awaited; the other two have the same 1 s length, so all three
			// finish together.
			yield return StartCoroutine(
				HOTween.To(
					animationProperties,
					1f,
					new TweenParms()
						.Prop("totalLeaguePoint", _userStatus.league.totalLeaguePoint)
						.OnUpdate(() =>
						{
							totalLeaguePointLabel.text = animationProperties.totalLeaguePoint.ToString();
						})
				).WaitForCompletion()
			);

			if (_isRankUp)
			{
				_reward.transform.Find("NeedPoint").gameObject.SetActive(false);
			}

			soundSequence.Kill();
		}

		// The rank-down note, placed 100 units higher and transparent earlier, now slides down
		// into place and fades in.
		if (_isRankDown)
		{
			var rankDown = _reward.transform.Find("RankDown").gameObject;
			HOTween.To(
				rankDown.transform,
				0.5f,
				new TweenParms()
					.Prop("localPosition", new Vector3(0, -100f), true)
					.Ease(EaseType.EaseInOutQuad)
				);
			foreach (var widget in rankDown.GetComponentsInChildren<UIWidget>(true))
			{
				HOTween.To(
					widget,
					0.5f,
					new TweenParms().Prop("alpha", 1f).Ease(EaseType.EaseInOutQuad)
					);
			}
			yield return new WaitForSeconds(0.3f);
		}

		yield return new WaitForSeconds(0.5f);

		// Nextボタンを表示
		ShowNextButton();
	}

	/// <summary>
	/// Plays the rank-up page. The earlier pages are hidden first, then the title letters appear
	/// one by one, then the main background with its leaves, the new league logo with a shake and
	/// thunder effect, the label and the reward slide-in.
	/// </summary>
	private IEnumerator PlayTransitToRankUpAnimation()
	{
		var rankUpTitle = _rankUp.transform.Find("Title").gameObject;
		rankUpTitle.SetActive(false);
		var rankUpTitleBackground = _rankUp.transform.Find("Title/Background").gameObject;
		var rankUpTitleBackgroundBaseScale = rankUpTitleBackground.transform.localScale;
		// The title background starts at 70% width and 75% height and is tweened back to its base
		// scale with EaseOutBack.
		rankUpTitleBackground.transform.localScale = new Vector3(rankUpTitleBackgroundBaseScale.x * 0.7f, rankUpTitleBackgroundBaseScale.y * 0.75f);

		List<RankUpTextAnimation> rankupTitleTextList = new List<RankUpTextAnimation>();
		// Expects exactly sixteen letter sprites named t1 to t16 under the title; a missing child
		// makes FindChild return null and GetComponent throw.
		for (int i = 0; i < 16; ++i)
		{
			UISprite sp = rankUpTitle.transform.FindChild("t" + (i + 1).ToString()).GetComponent<UISprite>();
			RankUpTextAnimation animData = new RankUpTextAnimation(sp);
			sp.transform.localScale *= 0.01f;
			sp.transform.localPosition = new Vector3(sp.transform.localPosition.x, sp.transform.localPosition.y);
			sp.alpha = 0f;
			rankupTitleTextList.Add(animData);
		}

		var rankUpMainBackgroundRoot = _rankUp.transform.Find("Main/Background").gameObject;
		rankUpMainBackgroundRoot.SetActive(false);
		var rankUpMainBackgroundBasePosition = rankUpMainBackgroundRoot.transform.localPosition;
		// The main background starts 40 units lower and hidden, then rises back to its stored base
		// position when revealed.
		rankUpMainBackgroundRoot.transform.localPosition = new Vector3(
			rankUpMainBackgroundBasePosition.x,
			rankUpMainBackgroundBasePosition.y - 40f);
		var leafAnim = rankUpMainBackgroundRoot.GetComponent<Animation>();
		var rankUpMainBackground = _rankUp.transform.Find("Main/Background/Background").GetComponent<UISprite>();
		rankUpMainBackground.alpha = 0f;
		var leaf_l = _rankUp.transform.Find("Main/Background/Leaf_l").GetComponent<UISprite>();
		var leaf_r = _rankUp.transform.Find("Main/Background/Leaf_r").GetComponent<UISprite>();
		leaf_l.alpha = 0f;
		leaf_r.alpha = 0f;

		var rankUpMainLeagueName = _rankUp.transform.Find("Main/LeagueName").GetComponent<UISprite>();
		rankUpMainLeagueName.gameObject.SetActive(false);
		rankUpMainLeagueName.alpha = 0f;
		var rankUpMainLeagueNameBaseScale = rankUpMainLeagueName.transform.localScale;
		// The logo starts at double size and shrinks to its base scale with EaseInExpo, so it
		// lands late and hard, in step with the shake and thunder.
		rankUpMainLeagueName.transform.localScale *= 2f;

		var rankUpMainLabel = _rankUp.transform.Find("Main/Label").gameObject;
		rankUpMainLabel.SetActive(false);
		var rankUpMainLabelBaseScale = rankUpMainLabel.transform.localScale;
		rankUpMainLabel.transform.localScale *= 1.4f;

		var rankUpReward = _rankUp.transform.Find("Reward").gameObject;
		// Only a visible reward group is pushed 650 units right, matching the later relative -650
		// slide, which runs under the same check.
		if (rankUpReward.activeSelf)
		{
			rankUpReward.transform.localPosition += new Vector3(650f, 0f);
		}
		var stars = _rankUp.transform.Find("Stars").gameObject;
		stars.SetActive(false);
		
		_rankUp.SetActive(true);
		// The earlier pages' anchors move one width left and are deactivated;
		// PlayTransitToEventAnimation relies on this and does not move them again after a rank-up.
		_title.GetComponent<UIAnchor>().relativeOffset += new Vector2(-1f, 0f);
		_rank.GetComponent<UIAnchor>().relativeOffset += new Vector2(-1f, 0f);
		_reward.GetComponent<UIAnchor>().relativeOffset += new Vector2(-1f, 0f);
		_title.SetActive(false);
		_rank.SetActive(false);
		_reward.SetActive(false);

		SoundManager.PlaySE("Home", "levelup_user");

		rankUpTitle.SetActive(true);
		HOTween.To(
			rankUpTitleBackground.transform,
			0.3f,
			new TweenParms()
				.Prop("localScale", rankUpTitleBackgroundBaseScale)
				.Ease(EaseType.EaseOutBack)
			);

		yield return new WaitForSeconds(0.1f);

		// Started without waiting, so the title sweep effect runs alongside the letter reveal.
		StartCoroutine(ShowTitleEffect(_rankUp, 0.4f, 0f));

		// Letters start 0.01 s apart, each with its own 0.3 s tween, so they ripple in from t1 to
		// t16.
		for (int i = 0; i < rankupTitleTextList.Count; ++i)
		{
			RankUpTextAnimation data = rankupTitleTextList[i];
			yield return new WaitForSeconds(0.01f);
			data.Play1();
		}

		rankUpMainBackgroundRoot.SetActive(true);

		float duration = 0.5f;
		HOTween.To(	leaf_l,													duration, new TweenParms().Prop("alpha",			1f).							Ease(EaseType.EaseOutQuad));
		HOTween.To(	leaf_r,													duration, new TweenParms().Prop("alpha",			1f).							Ease(EaseType.EaseOutQuad));
		HOTween.To(	rankUpMainBackground,									duration, new TweenParms().Prop("alpha",			1f).							Ease(EaseType.EaseOutQuad));
		HOTween.To(	rankUpMainBackgroundRoot.transform,						duration, new TweenParms().Prop("localPosition",	rankUpMainBackgroundBasePosition).Ease(EaseType.EaseOutQuad));
		yield return new WaitForSeconds(TRANSIT_DURATION);
		leafAnim.Play("Leaf");
		yield return new WaitForSeconds(TRANSIT_DURATION);
		StartCoroutine(PlaySEDelayed("Gacha", "gacha_srare", TRANSIT_DURATION));

		var leagueNameEase = EaseType.EaseInExpo;
		float leagueNameDuration = 0.5f;
		rankUpMainLeagueName.gameObject.SetActive(true);
		HOTween.To(	rankUpMainLeagueName,									leagueNameDuration, new TweenParms().Prop("alpha",			1f).							Ease(leagueNameEase));
		// The shake is delayed 0.5 s, matching the logo's scale-down time, and the thunder is
		// delayed 0.4 s.
		Shake(0.5f);
		StartCoroutine(ShowRankupThunder(rankUpMainBackgroundRoot, 0.4f));
		HOTween.To(rankUpMainLeagueName.transform,								leagueNameDuration, new TweenParms().Prop("localScale",	rankUpMainLeagueNameBaseScale).Ease(leagueNameEase));
		yield return new WaitForSeconds(0.7f);
		stars.SetActive(true);
		rankUpMainLabel.gameObject.SetActive(true);
		HOTween.To(	rankUpMainLabel.transform,								0.3f,	 new TweenParms().Prop("localScale",		rankUpMainLabelBaseScale).Ease(EaseType.EaseOutBounce));
		if(rankUpReward.activeSelf)
		{
			yield return StartCoroutine(
				HOTween.To(
					rankUpReward.transform,
					0.3f,
					new TweenParms()
						.Prop("localPosition", new Vector3(-650f, 0f), true)
						.Ease(EaseType.EaseOutQuart)
					).WaitForCompletion()
				);
		}

		yield return new WaitForSeconds(0.5f);

		// Nextボタンを表示
		ShowNextButton();
	}

	/// <summary>
	/// Slides the current page out to the left and deactivates it on completion. After a rank-up
	/// only the rank-up panel is still showing; otherwise the title, rank and reward pages go. It
	/// then waits for the event panel's own transition.
	/// </summary>
	private IEnumerator PlayTransitToEventAnimation()
	{
		if (!_isRankUp)
		{
			HOTween.To(
				_title.GetComponent<UIAnchor>(), TRANSIT_DURATION,
				new TweenParms().Prop("relativeOffset", new Vector2(-1f, 0f), true).Ease(EaseType.EaseInOutQuad)
					.OnComplete(() => _title.SetActive(false))
			);
			HOTween.To(
				_rank.GetComponent<UIAnchor>(), TRANSIT_DURATION,
				new TweenParms().Prop("relativeOffset", new Vector2(-1f, 0f), true).Ease(EaseType.EaseInOutQuad)
					.OnComplete(() => _rank.SetActive(false))
			);
			HOTween.To(
				_reward.GetComponent<UIAnchor>(), TRANSIT_DURATION,
				new TweenParms().Prop("relativeOffset", new Vector2(-1f, 0f), true).Ease(EaseType.EaseInOutQuad)
					.OnComplete(() => _reward.SetActive(false))
			);
		}
		else
		{
			HOTween.To(
				_rankUp.GetComponent<UIAnchor>(), TRANSIT_DURATION,
				new TweenParms().Prop("relativeOffset", new Vector2(-1f, 0f), true).Ease(EaseType.EaseInOutQuad)
					.OnComplete(() => _rankUp.SetActive(false))
			);
		}
		yield return StartCoroutine(_eventResult.PlayTransitAnimation());

		yield return new WaitForSeconds(0.5f);

		// Nextボタンを表示
		ShowNextButton();
	}

	/// <summary>
	/// Only sets the flag; the waiting coroutine reacts on its next 0.1 s poll.
	/// </summary>
	public void OnClickNextButton()
	{
		_clickedNextButton = true;
	}

	/// <summary>
	/// Polls the flag every 0.1 s, so a click can take up to 0.1 s to register. Then it plays the
	/// tap sound and awaits the hide animation before resetting both flags.
	/// </summary>
	private IEnumerator WaitClickNextButton()
	{
		while (!_clickedNextButton)
		{
			yield return new WaitForSeconds(0.1f);
		}

        SoundManager.PlaySE("Common", "tap");
        yield return StartCoroutine(HideNextButton());

		_isHideButtonAnimation = false;
		_clickedNextButton = false;
	}

	/// <summary>
	/// Nextボタンを表示
	/// </summary>
	private void ShowNextButton()
	{
		// The scale is read before killing the transform's tweens, and the button pops from zero
		// back to that scale.
		var baseScale = _nextButton.transform.localScale;
		HOTween.Kill(_nextButton.transform);

		_nextButton.transform.localScale = Vector3.zero;
		_nextButton.gameObject.SetActive(true);
		HOTween.To(
			_nextButton.transform,
			0.3f,
			new TweenParms()
				.Prop("localScale", baseScale)
				.Ease(EaseType.EaseOutBack)
			);
	}

	/// <summary>
	/// Nextボタンを非表示
	/// </summary>
	/// <returns></returns>
	private IEnumerator HideNextButton()
	{
		// Returns at once unless a click is pending and no hide is already running.
		if (!_clickedNextButton || _isHideButtonAnimation)
		{
			yield break;
		}

		_isHideButtonAnimation = true;

		// The scale is restored on completion, so the hidden button keeps its normal size for the
		// next ShowNextButton.
		var baseScale = _nextButton.transform.localScale;
		HOTween.Kill(_nextButton.transform);
		yield return StartCoroutine(
			HOTween.To(
				_nextButton.transform,
				0.16f,
				new TweenParms()
					.Prop("localScale", Vector3.zero)
					.Ease(EaseType.EaseInBack)
					.OnComplete(() =>
						{
							_nextButton.gameObject.SetActive(false);
							_nextButton.transform.localScale = baseScale;
						})
			).WaitForCompletion()
		);
	}

	
	/// <summary>
	/// 終了処理
	/// </summary>
	private void End()
	{
		// After a cleared quest the RESULT display follows. Otherwise the result is ended, and a
		// version difference opens a dialog that returns to the title scene. A true DailyCheck
		// also stops here; if neither applies, it switches to the league top or league event top.
		if (_questResult == GameDefine.QuestResult.GAME_CLEAR)
		{
			_homeSceneManager.SwitchDisplay(HomeSceneManager.DisplayState.RESULT, -1f);
		}
		else
		{
			DataManager.EndResult();
			if (DataManager.IsVersionCheckWhetherDiff())
			{
				var window = CommonWindowBase.Create<ConfirmWindow>(gameObject);
				window.gameObject.Get().z = -350f;
				window.MainText = GameDefine.GetLocalString("update_go_title");
				window.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN, (ok) =>
					{
						ok.endAction = () => { GameManager.ChangeScene(GameManager.Scenes.Title); };
						ok.Close();
					});
				window.Open();
				return;
			}

			if (_homeSceneManager.DailyCheck(false))
			{
				return;
			}
			
			if (_leagueResultData.eventResult == null)
			{
				_homeSceneManager.SwitchDisplayBlack(HomeSceneManager.DisplayState.QUEST_LEAGUE_TOP, 0.5f);
			}
			else
			{
				_homeSceneManager.SwitchDisplayBlack(HomeSceneManager.DisplayState.QUEST_LEAGUE_EVENT_TOP, 0.5f);
			}
		}
	}

	public override void OnDisableStart()
	{
		
	}

	/// <summary>
	/// Header and footer are restored only when the quest was not cleared; in the cleared case End
	/// hands over to the RESULT display. The object is destroyed, so every rebuilt row and effect
	/// goes with it.
	/// </summary>
	public override void OnDisableComplete()
	{
		SoundManager.UnLoadSEGroup("League");
		SetActive(false);

		if (_questResult != GameDefine.QuestResult.GAME_CLEAR)
		{
			_homeSceneManager.GetHeaderComponent().SetHeaderState(HomeHeaderGroup.HeaderState.NORMAL);
			_homeSceneManager.GetFooterComponent().SetFooterState(HomeFooterGroup.FooterState.TAB);
		}
		Destroy(gameObject);
	}

	/// <summary>
	/// A fire-and-forget sound after a delay, started with StartCoroutine so the caller does not
	/// wait.
	/// </summary>
	private IEnumerator PlaySEDelayed(string group, string key, float delay)
	{
		yield return new WaitForSeconds(delay);

		SoundManager.PlaySE(group, key);
	}

	/// <summary>
	/// Spawns the title particle under parent and sweeps it from x = -225 to 225 at y = 404, z =
	/// -100. It then waits frame by frame until the particle stops playing and destroys it.
	/// </summary>
	private IEnumerator ShowTitleEffect(GameObject parent, float duration, float delay)
	{
		var fx = Instantiate(_fxRankupTitlePrefab) as ParticleSystem;
		fx.transform.parent = parent.transform;
		fx.transform.localPosition = new Vector3(-225.0f, 404.0f, -100.0f);
		fx.transform.localScale = Vector3.one;
		HOTween.To(
			fx.transform,
			duration,
			new TweenParms()
				.Prop("localPosition", new Vector3(225, 404, -100))
				.Delay(delay)
				.Ease(EaseType.Linear));

		while (fx.isPlaying)
		{
			yield return 0;
		}

		if (fx != null)
		{
			GameObject.Destroy(fx.gameObject);
		}
	}

	/// <summary>
	/// Shakes both the Front and Rear roots by the same relative offset for 0.5 s after the delay,
	/// so foreground and background move together.
	/// </summary>
	private void Shake(float delay)
	{
		var front = base.transform.FindChild("Front");
		var rear = base.transform.FindChild("Rear");
		HOTween.Shake(
			rear,
			0.5f,
			new TweenParms().Prop("localPosition", new Vector3(30f, 100f), true).Delay(delay),
			0.1f,
			0.12f
			);
		HOTween.Shake(front, 0.5f, new TweenParms().Prop("localPosition", new Vector3(30f, 100f), true).Delay(delay),
			0.1f,
			0.12f
			);
	}

	/// <summary>
	/// After the delay, spawns the thunder particle at the parent's origin and destroys it once it
	/// stops playing.
	/// </summary>
	private IEnumerator ShowRankupThunder(GameObject parent, float delay)
	{
		yield return new WaitForSeconds(delay);

		var fx = Instantiate(_rankupThunderPrefab) as ParticleSystem;
		fx.transform.parent = parent.transform;
		fx.transform.localPosition = Vector3.zero;

		while (fx.isPlaying)
		{
			yield return 0;
		}

		if (fx != null)
		{
			GameObject.Destroy(fx.gameObject);
		}
	}
}
