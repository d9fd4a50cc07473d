/*
 * Shows two timed overlays side by side: a panel with the princess's strength number and attribute
 * icon, and a row of up to four ability icons. Play starts both coroutines together. Each one
 * builds its layout, waits a frame, then runs a HOTween sequence that slides its panel in, holds
 * it, slides it out and fades its sprites. The end time of each hold interval is stored in
 * _skipTime and _skipTimeAbility, so Skip, or a click while playing, can jump straight to the
 * slide-out. Only the attack coroutine sets and clears _play, which blocks a second Play until it
 * finishes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// EXｶｳﾝﾀﾐﾙｸﾘｸ時に表示するアイコンと数字
/// </summary>
public class GameAttackInfo : MonoBehaviour
{
	/// <summary>
	/// Panel that holds the strength number and the attribute icon; it is made inactive, with its
	/// sprites at alpha 0, in Start and again after every play.
	/// </summary>
	[SerializeField]
	private GameObject _attackInfoObject;
	[SerializeField]
	private Transform _offset;
	[SerializeField]
	private UISprite _attrbuteIcon;     // ｱﾄﾘﾋﾞｭｰﾄｱｲｺﾝ
	[SerializeField]
	private UIDrawNumber _number;		// 数値

	/// <summary>
	/// Container whose children AbInfo0 to AbInfo3 are the ability slots, each found by name with
	/// an abilityIcon sprite and an offset/rankIcon sprite.
	/// </summary>
	[SerializeField]
	private GameObject _abilityInfoObject;
	[SerializeField]
	private Transform _abilityOffset;

	/// <summary>
	/// True from the start of PlayCoroutine until its sequence completes and the panel is hidden;
	/// Play and OnClick both check it.
	/// </summary>
	private bool _play = false;

	const string SPRITE_NAME = "attackInfo_icon_";
	const string ABILITY_RANK_SPRITE_NAME = "ability_rank";
	/// <summary>
	/// Length in seconds of both slide-out tweens; the slide-ins use 0.26 s.
	/// </summary>
	const float DURATION = 0.16f;

	public bool IsPlay
	{
		get { return _play; }
	}


	// Use this for initialization
	void Start ()
	{
		// Everything starts invisible and inactive so the first Play fades the sprites in from
		// alpha 0.
		Color col = _number.color;
		col.a = 0.0f;
		_number.color = col;

		var spList = _attackInfoObject.GetComponentsInChildren<UISprite>(true);
		foreach (var sp in spList)
		{
			sp.alpha = 0.0f;
		}
		_attackInfoObject.SetActive(false);

		var abList = _abilityInfoObject.GetComponentsInChildren<UISprite>(true);
		foreach (var ab in abList)
		{
			ab.alpha = 0.0f;
		}
		_abilityInfoObject.SetActive(false);
	}

	/// <summary>
	/// A click only skips while an attack display is running; at any other time it is ignored.
	/// </summary>
	void OnClick()
	{
		if (_play == false)
		{
			return;
		}
		Skip();
	}

	/// <summary>
	/// Sequence time at which the hold interval ends, as returned by AppendInterval: 0.1 + 1.0 =
	/// 1.1 s for a normal play, or 100.1 s when looped.
	/// </summary>
	private float _skipTime = 0.0f;
	private float _skipTimeAbility = 0.0f;

	/// <summary>
	/// Non-null only while the matching sequence is playing, which Skip checks before seeking.
	/// </summary>
	private Holoville.HOTween.Sequence _sequence = null;
	private Holoville.HOTween.Sequence _sequenceAbility = null;

	/// <summary>
	/// Set by Play; a looped play holds for 100 s instead of 1 s, so in practice it stays up until
	/// Skip.
	/// </summary>
	private bool _isLoop = false;

	/// <summary> スキップ実行 </summary>
	public void Skip()
	{
		// The hold length is read when each sequence is built, so clearing the flag here only
		// affects a sequence that does not exist yet.
		_isLoop = false;
		// Seeks only while the sequence is still before the end of the hold, so a second skip
		// during the slide-out does not rewind it; playing from that point fires the slide-out
		// callback.
		if (_sequence != null && _sequence.elapsed < _skipTime)
		{
			_sequence.GoToAndPlay(_skipTime, true);
		}
		if (_sequenceAbility != null && _sequenceAbility.elapsed < _skipTimeAbility)
		{
			_sequenceAbility.GoToAndPlay(_skipTimeAbility, true);
		}
	}

	/// <summary> アタックインフォアニメーション </summary>
	public void Play(bool loop = false)
	{
		// Only the attack coroutine sets _play, so a running ability coroutine does not block a
		// new Play.
		if (_play)
		{
			return;
		}
		_isLoop = loop;
		StartCoroutine(PlayCoroutine());
		// Started by name so that PlayAbilityCoroutine can stop itself with StopCoroutine using
		// the same name.
		StartCoroutine("PlayAbilityCoroutine");
	}

	// アタックインフォ
	private IEnumerator PlayCoroutine()
	{
		_play = true;
		_attackInfoObject.SetActive(true);

		int _str = GameInGameDataManager.GetPlayerSTR();	// 姫のSTR取得
		GameDefine.AttributeType _attr = GameCommonReference.NowAttributeType;	// 姫のアトリビュート取得

		// バフによる固定値判定があったらそっち優先
		if(GameInGameDataManager.GetInGameDataRatio().FixedDamage != 0)
		{
			// A nonzero FixedDamage replaces the strength with its floored value (123.7 shows
			// 123), and the icon takes the current skill attribute instead of the princess's.
			_str = Mathf.FloorToInt(GameInGameDataManager.GetInGameDataRatio().FixedDamage);
			_attr = GameCommonReference.CurrentSkillAttributeType;
		}

		_number.Number = _str;

		// 姫アニメーション待機するのでフレームリセット
		yield return null;

		// The widths of all enabled sprites except the attribute icon are added up to centre the
		// row; sprites 40 and 60 wide give 100 and move the offset to x = -25.
		var spList = _attackInfoObject.GetComponentsInChildren<UISprite>(true);
		float totalWidth = 0.0f;	// 全体の横幅
		foreach (var sp in spList)
		{
			sp.alpha = 0.0f;
			if (sp == _attrbuteIcon)
			{
				// アトリビュートだけ
				continue;
			}
			if (sp.enabled == false)
			{
				continue;
			}
			totalWidth += sp.width;
		}

		Color col = _number.color;
		col.a = 0.0f;
		_number.color = col;

		_offset.localPosition = new Vector3(-totalWidth * 0.25f, _offset.localPosition.y, _offset.localPosition.z);

		Debug.Log(InGameLogUtility.Log("CurrentAttackInfo   str:" + _str + ", Attr:" + _attr + ", totalWidth:" + totalWidth));

		// アトリビュートアイコン
		switch (_attr)
		{
			case GameDefine.AttributeType.FIRE: _attrbuteIcon.spriteName = SPRITE_NAME + "fire"; break;
			case GameDefine.AttributeType.WATER: _attrbuteIcon.spriteName = SPRITE_NAME + "water"; break;
			case GameDefine.AttributeType.WIND: _attrbuteIcon.spriteName = SPRITE_NAME + "wind"; break;
			case GameDefine.AttributeType.LIGHT: _attrbuteIcon.spriteName = SPRITE_NAME + "light"; break;
			case GameDefine.AttributeType.DARK: _attrbuteIcon.spriteName = SPRITE_NAME + "dark"; break;

			// Any attribute value without its own case falls back to the light icon.
			default: _attrbuteIcon.spriteName = SPRITE_NAME + "light"; break;
		}

		// Start point of the slide-in, 120 units left of the resting x of 0.
		_attackInfoObject.transform.localPosition = new Vector3(-120.0f, 0.0f, 0.0f);
		// レイアウト崩れ対応
		yield return null;

		// スライドイン //
		_sequence = new Holoville.HOTween.Sequence();
		// Each callback starts independent tweens and returns at once, so the appended intervals
		// set the sequence length; the 0.26 s slide-in overlaps the 0.1 s interval and the start
		// of the hold.
		_sequence.AppendCallback(() =>
		{
			Holoville.HOTween.HOTween.To(_attackInfoObject.transform, 0.26f,
				new Holoville.HOTween.TweenParms().Prop("localPosition", new Holoville.HOTween.Plugins.PlugVector3X(0.0f, Holoville.HOTween.EaseType.EaseOutBack))
			);
			foreach (var sp in spList)
			{
				Holoville.HOTween.HOTween.To(sp, 0.26f,
					new Holoville.HOTween.TweenParms().Prop("alpha", 1.0f).Ease(Holoville.HOTween.EaseType.Linear)
				);
			}
		});
		_sequence.AppendInterval(0.1f);		// 吹き出し出てから
		_skipTime = _sequence.AppendInterval(_isLoop ? 100.0f : 1.0f);	// 表示時間分経過後
		// The slide-out continues right to x = 120 while every sprite fades, including the
		// attribute icon that was left out of the width.
		_sequence.AppendCallback(() =>
		{
			Holoville.HOTween.HOTween.To(_attackInfoObject.transform, DURATION,
				new Holoville.HOTween.TweenParms().Prop("localPosition", new Holoville.HOTween.Plugins.PlugVector3X(120.0f, Holoville.HOTween.EaseType.EaseInQuart))
			);
			foreach (var sp in spList)
			{
				Holoville.HOTween.HOTween.To(sp, DURATION,
					new Holoville.HOTween.TweenParms().Prop("alpha", 0.0f).Ease(Holoville.HOTween.EaseType.Linear)
				);
			}
		});
		_sequence.AppendInterval(0.1f);
		_sequence.Play();
		// Polled every frame, so the coroutine, and with it _play, stays busy until the sequence
		// reports completion.
		while (_sequence.isComplete == false)
		{
			yield return 0;
		}
		_sequence = null;

		// Resets alpha and deactivates the panel directly, so the next play starts from the same
		// state as after Start.
		foreach(UISprite sp in spList)
		{
			sp.alpha = 0.0f;
		}

		col = _number.color;
		col.a = 0.0f;
		_number.color = col;

		_attackInfoObject.SetActive(false);

		_play = false;

	}
	/// <summary>アビリティ表示コルーチン</summary>
	private IEnumerator PlayAbilityCoroutine()
	{
		// Nothing about abilities is shown while princess skills are disabled.
		if ( GameCommonStatus.IsHimeSkillDisable )
		{
			yield break;
		}

		// アビリティー情報がなければ帰ってさようなら
		List<HimeAbilityInfo> abilityList = GetCurrentHimeAbiliyInfo();
		List<HimeAbilityInfo> tempAbiList = abilityList;
		if(tempAbiList == null || tempAbiList.Count <= 0)
		{
			yield break;
		}

		// アビリティの数
		var count = abilityList.Count;

		if (GameInGameDataManager.GetInGameDataRatio().FixedDamage != 0 || count == 0)
		{
			_abilityInfoObject.SetActive(false);
			StopCoroutine("PlayAbilityCoroutine");
			yield return null;
		}

		_abilityInfoObject.SetActive(true);
		// i is the slot index; only the first four abilities get a slot, and the layout for 2 to 4
		// abilities is applied once, when the last one is reached.
		var i = 0;
		foreach (var ability in abilityList)
		{
			// アビリティタイプ
			var abIconType = GameDefine.AbilityTypeWithString(ability.type);
			var rank = 0;

			if (i < 4)
			{
				var info = _abilityInfoObject.transform.FindChild("AbInfo" + i);
				var abilityIcon = info.FindChild("abilityIcon").GetComponent<UISprite>();
				var abilityRank = info.FindChild("offset/rankIcon").GetComponent<UISprite>();

				abilityRank.enabled = true;
				// A rank above 0 picks ability_rank1 to ability_rank5, capped at 5, and a rank of
				// 0 disables the rank sprite.
				if (rank >= 5)
				{
					abilityRank.spriteName = ABILITY_RANK_SPRITE_NAME + "5";
				}
				else if (rank > 0)
				{
					abilityRank.spriteName = ABILITY_RANK_SPRITE_NAME + rank;
				}
				else
				{
					abilityRank.enabled = false;
				}

				// An ability type of None hides both the icon and the rank in that slot.
				if (abIconType == GameDefine.AbilityType.None)
				{
					// アビリティなし
					abilityIcon.enabled = false;
					abilityRank.enabled = false;
				}
				else
				{
					// アイコン付ける
					abilityIcon.enabled = true;
					abilityIcon.spriteName = GameDefine.GetAbilitySprite(abIconType);
				}
				// ランクは必ず付ける！
				abilityRank.MakePixelPerfect();

				// A count above 4 matches no case, so slot activity and positions stay as the last
				// layout left them.
				switch (count)
				{
					case 4:
						// アビ数が4個で最大
						if (i == count - 1)
						{
							// Four slots form an arc: AbInfo0 at (90, 35), AbInfo1 at (45, -35),
							// AbInfo2 at (-45, -35), and any other child at (-90, 35).
							foreach (Transform obj in _abilityInfoObject.transform)
							{
								obj.gameObject.SetActive(true);
								if (obj.name.Contains("AbInfo0"))
								{
									obj.transform.localPosition = new Vector3(90.0f, 35, 0.0f);
								}
								else if (obj.name.Contains("AbInfo1"))
								{
									obj.transform.localPosition = new Vector3(45.0f, -35.0f, 0.0f);
								}
								else if (obj.name.Contains("AbInfo2"))
								{
									obj.transform.localPosition = new Vector3(-45.0f, -35.0f, 0.0f);
								}
								else
								{
									obj.transform.localPosition = new Vector3(-90.0f, 35, 0.0f);
								}

							}
						}
						break;
					case 3:
						// アビ数が3個
						if (i == count - 1)
						{
							// Three slots: AbInfo0 at the centre, AbInfo1 and AbInfo2 raised at x
							// = -84 and 84, and every other child deactivated.
							foreach (Transform obj in _abilityInfoObject.transform)
							{
								obj.gameObject.SetActive(true);
								if (obj.name.Contains("AbInfo0"))
								{
									obj.transform.localPosition = Vector3.zero;
								}
								else if (obj.name.Contains("AbInfo1"))
								{
									obj.transform.localPosition = new Vector3(-84.0f, 35, 0.0f);
								}
								else if (obj.name.Contains("AbInfo2"))
								{
									obj.transform.localPosition = new Vector3(84.0f, 35, 0.0f);
								}
								else
								{
									obj.gameObject.SetActive(false);
								}
							}
						}
						break;
					case 2:
						// アビ数が2個
						if (i == count - 1)
						{
							// Two slots sit at x = -42 and 42; every other child is deactivated.
							foreach (Transform obj in _abilityInfoObject.transform)
							{
								obj.gameObject.SetActive(true);
								if (obj.name.Contains("AbInfo0"))
								{
									obj.transform.localPosition = new Vector3(-42.0f, 0.0f, 0.0f);
								}
								else if (obj.name.Contains("AbInfo1"))
								{
									obj.transform.localPosition = new Vector3(42.0f, 0.0f, 0.0f);
								}
								else
								{
									obj.gameObject.SetActive(false);
								}
							}
						}
						break;
					case 1:
						// アビ数が1個
						foreach (Transform obj in _abilityInfoObject.transform)
						{
							// With one ability, i is 0 on the only pass, so no last-index check is
							// needed; only AbInfo0 stays active, at the centre.
							obj.gameObject.SetActive(true);
							if (obj.name.Contains("AbInfo0"))
							{
								obj.transform.localPosition = Vector3.zero;
							}
							else
							{
								obj.gameObject.SetActive(false);
							}
						}
						break;
				}
				i++;

			}
		}



		// The ability row starts 120 units right and slides left to 0, the opposite side from the
		// attack panel.
		_abilityInfoObject.transform.localPosition = new Vector3(120.0f, -10.0f, 0.0f); // 元
		// レイアウト崩れ対応
		var abList = _abilityInfoObject.GetComponentsInChildren<UISprite>(true);
		yield return null;

		// スライドイン //
		_sequenceAbility = new Holoville.HOTween.Sequence();
		_sequenceAbility.AppendCallback(() =>
		{
			Holoville.HOTween.HOTween.To(_abilityInfoObject.transform, 0.26f,
				new Holoville.HOTween.TweenParms().Prop("localPosition", new Holoville.HOTween.Plugins.PlugVector3X(0.0f, Holoville.HOTween.EaseType.EaseOutBack))
			);
			foreach (var ab in abList)
			{
				// Disabled sprites, such as hidden rank icons, are skipped so they are never faded
				// in.
				if (ab.enabled == false)
				{
					continue;
				}
				Holoville.HOTween.HOTween.To(ab, 0.26f,
					new Holoville.HOTween.TweenParms().Prop("alpha", 1.0f).Ease(Holoville.HOTween.EaseType.Linear)
				);
			}
		});
		_sequenceAbility.AppendInterval(0.1f);		// 吹き出し出てから
		_skipTimeAbility = _sequenceAbility.AppendInterval(_isLoop ? 100.0f : 1.0f);	// 表示時間分経過後
		_sequenceAbility.AppendCallback(() =>
		{
			// The slide-out continues left to x = -120.
			Holoville.HOTween.HOTween.To(_abilityInfoObject.transform, DURATION,
				new Holoville.HOTween.TweenParms().Prop("localPosition", new Holoville.HOTween.Plugins.PlugVector3X(-120.0f, Holoville.HOTween.EaseType.EaseInQuart))
			);
			foreach (var ab in abList)
			{
				if (ab.enabled == false)
				{
					continue;
				}
				Holoville.HOTween.HOTween.To(ab, DURATION,
					new Holoville.HOTween.TweenParms().Prop("alpha", 0.0f).Ease(Holoville.HOTween.EaseType.Linear)
				);
			}
		});
		_sequenceAbility.AppendInterval(0.1f);
		_sequenceAbility.Play();
		while (_sequenceAbility.isComplete == false)
		{
			yield return 0;
		}
		_sequenceAbility = null;

		// Clears alpha on every sprite, disabled ones included, before the row is hidden.
		foreach (var ab in abList)
		{
			ab.alpha = 0.0f;
		}

		_abilityInfoObject.SetActive(false);
	}
	private GameAbilityController GetAbilityController()
	{
		return (GameCommonReference.QuestUnitManager.AbilityController);
	}

	/// <summary>
	/// Indexes the controller's per-princess lists by serial number, collects each entry's ability
	/// type, and returns as is whatever the in-game checker's duplicate-checked lookup gives for
	/// those types and entries.
	/// </summary>
	private List<HimeAbilityInfo> GetCurrentHimeAbiliyInfo()
	{
		var idx = GameNGUIManager.GetPrincessSerialNumber();
		List<HimeAbilityInfo> tempTp = GetAbilityController().GetHimeAbilitiesInfo()[idx];


		// 編成済みのアビリティタイプのリスト（重複チェックつき）
		List<GameDefine.AbilityType> abilityTypeList = new List<GameDefine.AbilityType>();
		foreach (HimeAbilityInfo hai in tempTp)
		{
			abilityTypeList.Add(GameDefine.AbilityTypeWithString(hai.type));
		}

		// HIMEアビリティ情報も当然重複チェックが必要
		List<HimeAbilityInfo> areaAbilityInfoList = new List<HimeAbilityInfo>();
		areaAbilityInfoList = GameInGameDataManager.GetInGameChecker().GetAbilityInfoListWithDuplicateCheck(abilityTypeList, tempTp);


		return areaAbilityInfoList;
	}

}
