/*
 * Turns one UH.HimeInfo master record into read-only properties, converting rarity, attribute and
 * category strings into enums and replacing null lists with empty ones. The word, voice and
 * level-experience lists stay private and are reached only through lookups. _levelExp[n-1] holds
 * the total experience needed for level n, and its length is the maximum level; GetLevelExp and
 * GetLevel both read that table. Word and voice entries are matched by enum member name, which
 * ties GetWord, GetAllVoice and GetHomeTouchTalkType together.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 姫マスタ情報
/// </summary>
public class HimeInfo : IHimeInfo
{
	/// <summary>
	/// 姫の分類(通常以外は素材専用の姫)
	/// </summary>
	public enum HimeCategoryType
	{
		Normal,
		AmourAbilityEvo,
		AmourAbilitySlot,
		AmourLoveMaxUpAll,
		AmourLoveMaxUpAttribute,
	}

	public int id { get; private set; }
	public int groupId { get; private set; }
	public GameDefine.RarelityType rare { get; private set; }
	public GameDefine.AttributeType attributeType { get; private set; }
	public string evolutionType { get; private set; }
	public HimeCategoryType categoryType { get; private set; }
	public HimeLeaderSkillInfo leaderSkill { get; private set; }
	public HimeSkillInfo skill { get; private set; }
	public List<HimeSkillInfo> ability { get; private set; }
	public int abilityCostMax { get; private set; }
	public List<HimeEvolutionInfo> evolution { get; private set; }
	public int hp { get; private set; }
	public int str { get; private set; }
	public int skillGauge { get; private set; }
	public int cost { get; private set; }
	public int loveMax { get; private set; }
	public int lovePower { get; private set; }
	public int specialUpMaxLovePower { get; private set; }
	public int x { get; private set; }
	public int y { get; private set; }
	public int scale { get; private set; }

	/// <summary>
	/// The explicit interface members hand out the same skill objects as the public properties,
	/// typed as their interfaces.
	/// </summary>
	IHimeLeaderSkillInfo IHimeInfo.leaderSkill { get { return leaderSkill; } }
	IHimeSkillInfo IHimeInfo.skill { get { return skill; } }

	/// <summary>
	/// None of these three lists is ever null once the constructor has run, so the lookups below do
	/// not check.
	/// </summary>
	private List<UH.PrincessWordInfo> _word;
	private List<string> _voice;
	private List<int> _levelExp;
	private int _birthMonth;
	private int _birthDay;

	public HimeInfo(UH.HimeInfo master)
	{
		id = master.id;
		groupId = master.groupId;
		rare = GameDefine.RarelityTypeWithString(master.rare);
		attributeType = GameDefine.AttributeTypeWithString(master.attribute);
		evolutionType = master.evolutionType;
		// Null or empty category means Normal; any other text must be an exact HimeCategoryType
		// name, or Enum.Parse throws out of the constructor.
		categoryType = string.IsNullOrEmpty(master.category) ? HimeCategoryType.Normal : (HimeCategoryType)Enum.Parse(typeof(HimeCategoryType), master.category);
		leaderSkill = master.leaderSkill;
		skill = master.skill;
		ability = master.ability ?? new List<HimeSkillInfo>();
		abilityCostMax = master.abilityCostMax;
		// A missing evolution list in the master gives an empty list, so evolution.Count is always
		// safe to read.
		evolution = new List<HimeEvolutionInfo>();
		if (master.evolution != null)
		{
			foreach (UH.PrincessEvolutionInfo one in master.evolution)
			{
				evolution.Add(new HimeEvolutionInfo(one));
			}
		}
		hp = master.hp;
		str = master.str;
		skillGauge = master.skillGauge;
		cost = master.cost;
		loveMax = master.loveMax;
		lovePower = master.lovePower;
		specialUpMaxLovePower = master.specialUpMaxLovePower;
		x = master.x;
		y = master.y;
		scale = master.scale;
		_word = master.word ?? new List<UH.PrincessWordInfo>();
		_voice = master.voice ?? new List<string>();
		_levelExp = master.levelExp ?? new List<int>();
		_birthMonth = master.birthMonth;
		_birthDay = master.birthDay;
	}

	/// <summary>
	/// 姫マスタIDから姫の分類を取得
	/// </summary>
	public static HimeCategoryType GetHimeCategoryTypeWithHimeId(int himeId)
	{
		// An ID with no master record counts as Normal.
		HimeInfo info = DataManager.GetHimeInformation(himeId);
		return info == null ? HimeCategoryType.Normal : info.categoryType;
	}

	/// <summary>
	/// セリフ・プロフィールを取得(ない場合は空文字)
	/// </summary>
	public string GetWord(GameDefine.HimeWordType type)
	{
		string key = type.ToString();
		// Word entries are keyed by the enum member's name; the first match is used, and no match
		// gives an empty string.
		UH.PrincessWordInfo word = _word.Find(obj => obj.type == key);
		return word == null ? string.Empty : word.mesg;
	}

	public string GetName()
	{
		return GetWord(GameDefine.HimeWordType.NAME);
	}

	/// <summary>
	/// 最大レベル
	/// </summary>
	public int GetLevelMax()
	{
		// At least 1, even when the experience table is empty.
		return Mathf.Max(1, _levelExp.Count);
	}

	/// <summary>
	/// そのレベルになるのに必要な総経験値
	/// </summary>
	public int GetLevelExp(int level)
	{
		// With table [0, 100, 250], level 3 gives 250, level 5 is clamped to the last entry and
		// also gives 250, and level 1 or below gives 0.
		if (level <= 1 || _levelExp.Count == 0)
		{
			return 0;
		}
		return _levelExp[Mathf.Min(level, _levelExp.Count) - 1];
	}

	/// <summary>
	/// 総経験値からレベルを取得(最大レベルまで)
	/// </summary>
	public int GetLevel(int totalExp)
	{
		int level = 1;
		// With table [0, 100, 250] and totalExp 120, level 2 needs 100, which is met, and level 3
		// needs 250, which is not, so the result is 2.
		while (level < GetLevelMax() && GetLevelExp(level + 1) <= totalExp)
		{
			level++;
		}
		return level;
	}

	/// <summary>
	/// ボイスを持っているか
	/// </summary>
	public bool HasVoice(GameDefine.HimeVoiceType type)
	{
		return _voice.Contains(type.ToString());
	}

	/// <summary>
	/// 持っているボイスと解放状態の一覧(大好き度ボイスは大好き度で解放、図鑑ではセリフを出さない)
	/// </summary>
	public List<Pair<GameDefine.HimeVoiceType, GameDefine.VoiceUnlockStatus>> GetAllVoice(int love, bool isEncyclopedia)
	{
		var list = new List<Pair<GameDefine.HimeVoiceType, GameDefine.VoiceUnlockStatus>>();
		foreach (string one in _voice)
		{
			// Every stored voice name must be a HimeVoiceType member name, or Enum.Parse throws.
			var type = (GameDefine.HimeVoiceType)Enum.Parse(typeof(GameDefine.HimeVoiceType), one);
			var status = GameDefine.VoiceUnlockStatus.UNLOCK_NO_TEXT;
			// Counts from LOVE_1, so LOVE_1 gives 1 and the next three members give 2 to 4; each
			// is checked against HimeLoveUp at that index, and any other voice falls outside 1 to
			// 4 and skips the lock. E.g. LOVE_2 with love below HimeLoveUp[2] is LOCK.
			int loveIndex = type - GameDefine.HimeVoiceType.LOVE_1 + 1;
			if (loveIndex >= 1 && loveIndex <= 4 && love < GameDefine.HimeLoveUp[loveIndex])
			{
				status = GameDefine.VoiceUnlockStatus.LOCK;
			}
			else if (!isEncyclopedia && Enum.IsDefined(typeof(GameDefine.HimeWordType), one) && !string.IsNullOrEmpty(GetWord((GameDefine.HimeWordType)Enum.Parse(typeof(GameDefine.HimeWordType), one))))
			{
				status = GameDefine.VoiceUnlockStatus.UNLOCK_SPEAK;
			}
			list.Add(new Pair<GameDefine.HimeVoiceType, GameDefine.VoiceUnlockStatus>(type, status));
		}
		return list;
	}

	/// <summary>
	/// ホームで触った時のセリフ(持っているホームのセリフから選ぶ)
	/// </summary>
	public GameDefine.HimeWordType GetHomeTouchTalkType(HimeWork work)
	{
		var list = new List<GameDefine.HimeWordType>();
		// Only HOME_1 to HOME_3 entries with text are candidates; Random.Range with int bounds
		// excludes the upper bound, so each candidate is equally likely, and none at all gives
		// NONE.
		foreach (GameDefine.HimeWordType type in new[] { GameDefine.HimeWordType.HOME_1, GameDefine.HimeWordType.HOME_2, GameDefine.HimeWordType.HOME_3 })
		{
			if (!string.IsNullOrEmpty(GetWord(type)))
			{
				list.Add(type);
			}
		}
		return list.Count == 0 ? GameDefine.HimeWordType.NONE : list[UnityEngine.Random.Range(0, list.Count)];
	}

	/// <summary>
	/// ホームで触りすぎた時のセリフ
	/// </summary>
	public GameDefine.HimeWordType GetHomeTouchAngryTalkType(HimeWork work)
	{
		return GameDefine.HimeWordType.TOUCH;
	}

	/// <summary>
	/// 今日が誕生日か
	/// </summary>
	public bool IsBirthDay()
	{
		// Compares month and day of DataManager's current time only; a stored month outside 1 to
		// 12 never matches.
		DateTime now = DataManager.GetNowTime();
		return _birthMonth == now.Month && _birthDay == now.Day;
	}
}
