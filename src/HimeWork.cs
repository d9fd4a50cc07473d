/*
 * Builds the screen-side view of one hime from an owned hime in user data, a level-1 hime made
 * from master data, a raw status, or a guest, always taking a copy of the status so later changes
 * to the source do not show here. Master-derived values go through BaseInfo, which queries
 * DataManager on every access; owned-only values read _userHime and give 0 or false when it is
 * null. Experience is taken from the user record for owned himes and derived from the master level
 * table otherwise. Party fields start at -1 and false and are filled from user data when an owned
 * hime is set, or through the update methods.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 画面で扱う姫(所持姫・マスタの姫・ゲストの姫)
/// </summary>
public class HimeWork
{
	/// <summary>
	/// コンストラクタに渡す ID の種類(HIME: 姫マスタID、ORIGINAL: 所持姫の元の姫マスタID)
	/// </summary>
	public enum IdType
	{
		HIME,
		ORIGINAL,
	}

	/// <summary>
	/// 注意を出すレアリティ
	/// </summary>
	public static class HimeRarelity
	{
		public const GameDefine.RarelityType R = GameDefine.RarelityType.R1;
	}

	private HimeStatus _status;
	private IUserHimeStatus _userHime;
	private int _originalId;
	private int _exp;
	private int _totalExp;
	private int _levelupExp;
	/// <summary>
	/// -1 means not in a party; IsParty and GetPartyIndex callers test for values of 0 or more.
	/// </summary>
	private int _partyIndex = -1;
	private int _belongPartyIndex = -1;
	private bool _isActiveDeckMember;

	public HimeWork()
	{
		_status = new HimeStatus();
		_status.abilities = new List<HimeAbilityInfo>();
	}

	/// <summary>
	/// 所持姫(元の姫マスタID)、所持していなければマスタの姫
	/// </summary>
	public HimeWork(int id)
	{
		// The id is first looked up as an owned hime's original id; if none is found, the same id
		// is used as a master ID and _originalId stays 0, so IsGuestHime reports true.
		IUserHimeStatus userHime = DataManager.GetUserStatus() == null ? null : DataManager.GetUserStatus().GetHimeStatus(id);
		if (userHime != null)
		{
			SetUserHime(userHime);
		}
		else
		{
			SetMasterHime(id, null);
		}
	}

	public HimeWork(int id, IdType type, List<HimeAbilityInfo> abilities = null)
	{
		// HIME always builds from master data, with the given abilities, and never checks
		// ownership.
		if (type == IdType.HIME)
		{
			SetMasterHime(id, abilities);
			return;
		}
		IUserHimeStatus userHime = DataManager.GetUserStatus() == null ? null : DataManager.GetUserStatus().GetHimeStatus(id);
		if (userHime != null)
		{
			SetUserHime(userHime);
		}
		else
		{
			// An unowned ORIGINAL id gives an empty status with master id 0 and only _originalId
			// set, so BaseInfo looks up id 0.
			_status = new HimeStatus();
			_status.abilities = new List<HimeAbilityInfo>();
			_originalId = id;
		}
	}

	public HimeWork(IUserHimeStatus userHime)
	{
		SetUserHime(userHime);
	}

	public HimeWork(HimeStatus status)
	{
		SetStatus(new HimeStatus(status));
	}

	/// <summary>
	/// ゲストの姫(元のIDはゲストのopenIdで、空き枠と区別する)
	/// </summary>
	public HimeWork(IGuestHimeStatus guest)
	{
		SetStatus(new HimeStatus(guest.status));
		// A guest with openId 0 ends up with original id 0, the same as a default-constructed
		// HimeWork.
		_originalId = (int)guest.openId;
	}

	private void SetUserHime(IUserHimeStatus userHime)
	{
		// Experience values below are copied from the user record as given, not recalculated from
		// the level table as SetStatus does.
		_status = new HimeStatus(userHime.status);
		if (_status.abilities == null)
		{
			_status.abilities = new List<HimeAbilityInfo>();
		}
		_userHime = userHime;
		_originalId = userHime.orgId;
		_exp = userHime.exp;
		_totalExp = userHime.totalExp;
		_levelupExp = userHime.levelupExp;

		IUserStatus user = DataManager.GetUserStatus();
		if (user != null)
		{
			// Party lookups are keyed by original id; without user status these fields keep -1 and
			// false.
			_belongPartyIndex = user.GetPartyHimeBelongDeckId(_originalId);
			_partyIndex = user.GetPartyHimeCheckAll(_originalId);
			_isActiveDeckMember = user.GetPartyHimeCheck(_originalId) >= 0;
		}
	}

	/// <summary>
	/// マスタからレベル1の姫を作る
	/// </summary>
	private void SetMasterHime(int himeId, List<HimeAbilityInfo> abilities)
	{
		HimeStatus status = new HimeStatus();
		status.id = himeId;
		status.level = 1;
		// Abilities may be null here, and SetStatus replaces null with an empty list; love and
		// abilitySlot stay 0, and with no master record only id and level are set.
		status.abilities = abilities;
		HimeInfo info = DataManager.GetHimeInformation(himeId);
		if (info != null)
		{
			status.loveMax = info.loveMax;
			status.cost = info.cost;
			status.hp = status.baseHp = info.hp;
			status.str = status.baseStr = info.str;
			status.skillGauge = status.baseSkillGauge = info.skillGauge;
		}
		SetStatus(status);
	}

	/// <summary>
	/// 経験値は姫ステータスのレベルから求める
	/// </summary>
	private void SetStatus(HimeStatus status)
	{
		_status = status;
		if (_status.abilities == null)
		{
			_status.abilities = new List<HimeAbilityInfo>();
		}
		HimeInfo info = BaseInfo;
		if (info != null)
		{
			// Both fields get the total needed for the current level, so Exp is 0; with table [0,
			// 100, 250] and level 2 they are 100 and _levelupExp is 150, while at level 3 the
			// clamped lookup gives 250 - 250 = 0.
			_exp = _totalExp = info.GetLevelExp(_status.level);
			_levelupExp = info.GetLevelExp(_status.level + 1) - _totalExp;
		}
	}

	#region マスタ
	/// <summary>
	/// Not cached, so every property that uses it repeats the DataManager lookup.
	/// </summary>
	public HimeInfo BaseInfo { get { return DataManager.GetHimeInformation(_status.id); } }

	public int HimeId { get { return _status.id; } }

	public int OriginalId { get { return _originalId; } }

	public GameDefine.RarelityType Rarelity { get { return BaseInfo == null ? GameDefine.RarelityType.NONE : BaseInfo.rare; } }

	public GameDefine.AttributeType Attribute { get { return BaseInfo == null ? GameDefine.AttributeType.NONE : BaseInfo.attributeType; } }
	#endregion

	#region レベル・経験値
	public int Lv { get { return _status.level; } }

	/// <summary>
	/// With no master record the current level counts as the maximum, so IsLevelMax is true.
	/// </summary>
	public int LvMax { get { return BaseInfo == null ? _status.level : BaseInfo.GetLevelMax(); } }

	/// <summary>
	/// 今のレベルになってから得た経験値
	/// </summary>
	public int Exp { get { return _exp - _totalExp; } }

	/// <summary>
	/// 今のレベルから次のレベルまでの経験値
	/// </summary>
	public int MaxExp { get { return _levelupExp; } }

	/// <summary>
	/// これまでに得た総経験値
	/// </summary>
	public int TotalExp { get { return _exp; } }

	public bool IsLevelMax()
	{
		return Lv >= LvMax;
	}
	#endregion

	#region 能力値
	public int Hp { get { return _status.hp; } }

	public int HpBase { get { return _status.baseHp; } }

	public int Str { get { return _status.str; } }

	public int StrBase { get { return _status.baseStr; } }

	public int Love { get { return _status.love; } }

	public int LoveMax { get { return _status.loveMax; } }

	public int Cost { get { return _status.cost; } }

	public bool IsLoveMax()
	{
		return Love >= LoveMax;
	}
	#endregion

	#region 能力
	public List<HimeAbilityInfo> AbilityInfoList { get { return _status.abilities; } }

	public bool hasAbility { get { return AbilityInfoList.Count > 0; } }

	/// <summary>
	/// 習得できる能力
	/// </summary>
	public List<HimeSkillInfo> AbilityWhiteList { get { return BaseInfo == null ? new List<HimeSkillInfo>() : BaseInfo.ability; } }

	public int AbilityCostMax { get { return BaseInfo == null ? 0 : BaseInfo.abilityCostMax; } }

	/// <summary>
	/// 開いている能力の穴の数(拡張で開いた穴と、大好き度で開く最後の穴)
	/// </summary>
	public int AbilitySlotCost { get { return _status.abilitySlot + (Love >= GameDefine.BORDER_LOVE_KEYOPEN ? 1 : 0); } }
	#endregion

	#region 所持情報
	public bool IsFavorite { get { return _userHime != null && _userHime.fav; } }

	public ulong GetTime { get { return _userHime == null ? 0 : _userHime.getTime; } }

	/// <summary>
	/// 素材にした時に得られる経験値
	/// </summary>
	public int EnhanceExp { get { return _userHime == null ? 0 : _userHime.GetMaterialExp(); } }

	/// <summary>
	/// この姫を強化する時の素材1体あたりの費用
	/// </summary>
	public int EnhancePrice { get { return _userHime == null ? 0 : _userHime.GetLvUpMoney(); } }

	public int SellPrice { get { return _userHime == null ? 0 : _userHime.GetSell(); } }

	public int EvolutionPrice { get { return _userHime == null ? 0 : _userHime.GetEvolutionMoney(); } }

	public bool IsGuestHime()
	{
		// True for every instance whose original id is 0: the default constructor, master-built
		// himes, raw-status himes and guests whose openId is 0.
		return _originalId == 0;
	}

	/// <summary>
	/// 素材専用の姫か
	/// </summary>
	public bool IsSpecial()
	{
		return HimeInfo.GetHimeCategoryTypeWithHimeId(HimeId) != HimeInfo.HimeCategoryType.Normal;
	}
	#endregion

	#region 進化
	/// <summary>
	/// 進化の段階数(今のレアリティの段階と、この先の進化の数)
	/// </summary>
	public int EvolutionCt
	{
		get
		{
			if (BaseInfo == null)
			{
				return 0;
			}
			// Starts from the rarity's enum value mod 3 plus 1, then adds one per step along the
			// first evolution of each stage until a stage has none or no master record; e.g. value
			// 4 with two chained evolutions gives 2 + 2 = 4.
			int count = (int)BaseInfo.rare % 3 + 1;
			for (HimeInfo info = BaseInfo; info != null && info.evolution.Count > 0; info = DataManager.GetHimeInformation(info.evolution[0].Id))
			{
				count++;
			}
			return count;
		}
	}

	/// <summary>
	/// 進化先の数
	/// </summary>
	public int GetEvolutionCnt()
	{
		return BaseInfo == null ? 0 : BaseInfo.evolution.Count;
	}

	public HimeEvolutionInfo GetEvolutionInfo(int index)
	{
		// Requires master data and an index from 0 to GetEvolutionCnt() - 1; nothing is checked
		// here.
		return BaseInfo.evolution[index];
	}
	#endregion

	#region セリフ
	public string GetHimeWord(GameDefine.HimeWordType type)
	{
		return BaseInfo == null ? string.Empty : BaseInfo.GetWord(type);
	}

	/// <summary>
	/// セリフに合うボイス(持っていなければ NONE)
	/// </summary>
	public GameDefine.HimeVoiceType GetHimeVoice(GameDefine.HimeWordType type)
	{
		string name = type.ToString();
		// Only word types whose names are also HimeVoiceType members can map to a voice, and the
		// hime must have that voice in its master data.
		if (BaseInfo == null || !Enum.IsDefined(typeof(GameDefine.HimeVoiceType), name))
		{
			return GameDefine.HimeVoiceType.NONE;
		}
		var voice = (GameDefine.HimeVoiceType)Enum.Parse(typeof(GameDefine.HimeVoiceType), name);
		return BaseInfo.HasVoice(voice) ? voice : GameDefine.HimeVoiceType.NONE;
	}
	#endregion

	#region パーティ
	public bool IsParty()
	{
		return _belongPartyIndex >= 0;
	}

	public bool IsActiveDeckMember()
	{
		return _isActiveDeckMember;
	}

	/// <summary>
	/// パーティ内の位置
	/// </summary>
	public int GetPartyIndex()
	{
		return _partyIndex;
	}

	/// <summary>
	/// 所属するパーティ(デッキID)
	/// </summary>
	public int GetBelongPartyIndex()
	{
		return _belongPartyIndex;
	}

	/// <summary>
	/// Changes only the cached flag; user data is not updated.
	/// </summary>
	public void UpdateActiveDeckId(bool isActiveDeckMember)
	{
		_isActiveDeckMember = isActiveDeckMember;
	}

	/// <summary>
	/// Changes only the cached indices; user data is not updated.
	/// </summary>
	public void UpDatePartyDeckInfo(int partyIndex, int belongPartyIndex)
	{
		_partyIndex = partyIndex;
		_belongPartyIndex = belongPartyIndex;
	}
	#endregion
}
