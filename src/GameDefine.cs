/*
 * Holds the game's shared definitions in one class with only static members: enums for items,
 * attributes, rarities, quests, battle, skills, gacha, tutorial, missions and error handling, plus
 * fixed numbers for limits, costs and multipliers. String-to-enum helpers wrap Enum.Parse, log on
 * failure and fall back to a per-enum default. A second group builds web page URLs by adding a
 * device query string and optional user parameters read from DataManager and AccountManager, and
 * builds save-file paths under Unity's persistent data folder. Nothing here needs an order of
 * calls. The URL and item-name helpers read live manager and master data at call time, so the same
 * call can return different strings as that data changes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

/// <summary>
/// ゲーム内 enum定義
/// </summary>
public class GameDefine {
	// 姫を渡しできるレベルの境界値
	public static readonly int BORDER_LOVE_KEYOPEN = 200;

	// アイテムタイプ
	public enum ItemType {
		/// <summary>
		/// Members take consecutive values from NONE = 0, so HIME is 1 and LEAGUE_EVENT_ITEM is 14.
		/// COST_OVER_RECOVERY jumps to 18 explicitly, which leaves 15 to 17 unnamed, and
		/// QUEST_CONTINUE follows as 19. Inserting a member above COST_OVER_RECOVERY renumbers
		/// every implicit member after it, while 18 and 19 stay fixed.
		/// </summary>
		NONE = 0,
		HIME,					// 姫ステータス/-1:ALLを返す
		GAME_MONEY,			// ゲーム内通貨
		REAL_MONEY,			// 課金通貨
		POINT,					// ハニメポイント
		RECOVER,				// 回復 item_masterでは設定 UserDataには反映させない
		RANK_POINT,					// APIのResponse.GetPostでrequestToken.user_data.rank_point_up に渡す.user_dataには反映させない
        RANKING_POINT_UP,   //ranking中に、獲得したらランキングポイントが上昇する.
		TOWER_ITEM,					// タワーアイテム.
		TOWER_SCORE,					// TOWER_SCORE.
		MOON_PIECE,					// ハニムーンピース.
		QUEST_SCORE,				// QUEST_SCORE　ハニメタ用.
		LEAGUE_ITEM,					// リーグ金券.
		LEAGUE_ITEM_SPECIAL,	//リーグ交換アイテム
		LEAGUE_EVENT_ITEM,		// リーグイベントポイント
		COST_OVER_RECOVERY = 18,	//APIのResponse.GetPostでrequestToken.user_data.CostOverRecoveryに渡す
		QUEST_CONTINUE,
	}

	// フレンドのポイント獲得数
	public static int[] QuestUserPoint = new int[] { 0, 5, 10, 20 };

	// レアボス出現のピックアップを増加さえるレベル
	public static int[] HimeLoveUp = new int[] { 0, 30, 60, 100, 200 };
	// 姫の攻撃力アップレベル
	public static int[] HimeAttackTimeUp = new int[] { 125, 150, 175, 200 };

	// 言語タイプ
	public enum LangType {
		/// <summary>
		/// Numbering starts at 1, so default(LangType) is 0, which matches no named member.
		/// </summary>
		ja	= 1,
		en	= 2,
		it	= 3,
		es	= 4,
		fr	= 5,
		de	= 6
	};
	// 現在の言語タイプ
	public static LangType GetLanguage() {
		// The language is fixed: every call returns ja, and no device or user setting is read.
		return GameDefine.LangType.ja;
	}

	/// <summary>
	/// Only NONE and two explicit codes are named. Casting any other server number to this enum
	/// yields an unnamed value rather than an error, so a switch over it needs a default branch.
	/// </summary>
	public enum ApiErrorCode
	{
		NONE = 0,
		PARROT_USER_NOT_FOUND				 = 155,
		PARROT_TOKEN_NOT_FOUND			 = 156,

	}

	//アイテム取得時のコードを指すフラグ
	public enum ItemResult {
		/// <summary>
		/// Values are explicit and start at 1, so there is no zero member and a zero-initialized
		/// field matches none of them.
		/// </summary>
		HP			= 1,
		QUEST_COST	= 2,
		VS_COST		= 3,
		RAID_COST	= 4,
		HIME_SPECIAL = 5,
		CONTINUE = 6,
	};

 /// <summary>
 /// Each single attribute occupies its own bit, from NORMAL 0x02 to LIGHT 0x40, with SPECIAL at
 /// 0x100. Each named mix is the bitwise OR of its parts, e.g. FWW = FIRE 0x10 | WATER 0x08 | WIND
 /// 0x04 = 0x1c, and LD = DARK 0x20 | LIGHT 0x40 = 0x60. The enum has no [Flags] attribute, so
 /// ToString of an unnamed OR prints the number, not a list of names.
 /// </summary>
 public enum AttributeType {   // UniteHimeと違います
        NONE    = 0x00,
		 NORMAL	=	0x02,	//無
		 WIND	=	0x04,	//風
		 WATER	=	0x08,	//水
		 FIRE	=	0x10,	//火
		 DARK	=	0x20,	//闇
		 LIGHT	=	0x40,	//光
		SPECIAL = 0x100,	//特別属性.
		//属性合成.
		FWW = 0x1c,  // 火風水
		LD  = 0x60,  // 光・闇
		/// <summary>
		/// The remaining mixes check out the same way: FL 0x50 = 0x10|0x40, FD 0x30 = 0x10|0x20, WL
		/// 0x48 = 0x08|0x40, WD 0x28 = 0x08|0x20, WIL 0x44 = 0x04|0x40 and WID 0x24 = 0x04|0x20.
		/// </summary>
		FL  = 0x50,  // 火・光
		FD  = 0x30,   // 火・闇
		WL  = 0x48,   // 水・光
        WD  = 0x28,   // 水・闇
		WIL = 0x44,   // 風光
		WID = 0x24,   // 風闇
		MAX = 0x25,
		NULL = 0x26
    };
	/// <summary>
	/// Splits a named mix into its single attributes, in the order each case lists them; FWW gives
	/// FIRE, WATER, WIND. Any other value comes back as a one-element array holding the input
	/// unchanged. That includes NONE, SPECIAL, MAX, NULL and an unnamed OR such as 0x14. A new
	/// array is built on every call, so a caller may change it freely.
	/// </summary>
	public static AttributeType[] GetSimpleAttribute( AttributeType type )
	{ switch( type )
		{ default:					return new AttributeType[]{  type };
			case AttributeType.FWW:	return new AttributeType[]{  AttributeType.FIRE,  AttributeType.WATER,	AttributeType.WIND  };
			case AttributeType.LD:	return new AttributeType[]{  AttributeType.LIGHT, AttributeType.DARK   };
			case AttributeType.FL:	return new AttributeType[]{  AttributeType.FIRE,  AttributeType.LIGHT  };
			case AttributeType.FD:	return new AttributeType[]{  AttributeType.FIRE,  AttributeType.DARK   };
			case AttributeType.WL:	return new AttributeType[]{  AttributeType.WATER, AttributeType.LIGHT  };
			case AttributeType.WD:	return new AttributeType[]{  AttributeType.WATER, AttributeType.DARK   };
			case AttributeType.WIL:	return new AttributeType[]{  AttributeType.WIND,  AttributeType.LIGHT  };
			case AttributeType.WID:	return new AttributeType[]{  AttributeType.WIND,  AttributeType.DARK   };
		}
	}


	//姫装備BOXとか書かれてるリストのタグ画像
	public enum ItemVisualType{
		/// <summary>
		/// Icon tag values run from NONE 0 to LIC 11, with the limit icons LIN to LIC at 8 to 11.
		/// </summary>
		NONE	= 0,
		C1		= 1,	//クリスタル1
		C2		= 2,	//クリスタル2
		C3		= 3,	//クリスタル3
		C4		= 4,	//クリスタル4
		G1		= 5,	//ムーンPC
		R1		= 6,	//Redブロック
		ITEM 	= 7,	//アイテム
		//limitのアイコン.
		LIN			= 8,	//普通のリミミの星
		LIA			= 9,	//金の王冠
		LIB			= 10,	//青のクリスタル
		LIC			= 11,	//黒のクリスタル

		/// <summary>
		/// X1 has the same value, 7, as ITEM. The two names compare equal, both "X1" and "ITEM"
		/// parse to 7, and a switch can list only one of them as a case label.
		/// </summary>
		X1			= 7 //アイテム
	};
  
	//アバター周りのデータ.
	public enum AvatarType{ A=1, B, C, D, E, F, G,DEFAULT=A };


	//汎用レアリティ.
	public enum RarelityType  {
		/// <summary>
		/// Values rise by one from N1 = 0 to SR3 = 11, three stages per letter group (N, R, HR,
		/// SR). NONE is -1, below every real rarity.
		/// </summary>
		N1 = 0,
		N2 = 1,
		N3 = 2,
		R1 = 3,
		R2 = 4,
		R3 = 5,
		HR1 = 6,
		HR2 = 7,
		HR3 = 8,
		SR1 = 9,
		SR2 = 10,
		SR3 = 11,
		NONE = -1
	};

	// 現在のレアリティから次のレアリティを取得
	public static RarelityType NextRarelityType( RarelityType rarity )
	{
		RarelityType next = RarelityType.NONE;
		switch(rarity)
		{
			case RarelityType.N1: next = RarelityType.N2;break;
			case RarelityType.N2: next = RarelityType.N3;break;
			case RarelityType.R1: next = RarelityType.R2;break;
			case RarelityType.R2: next = RarelityType.R3;break;
			case RarelityType.HR1: next = RarelityType.HR2;break;
			case RarelityType.HR2: next = RarelityType.HR3;break;
			case RarelityType.SR1: next = RarelityType.SR2;break;
			case RarelityType.SR2: next = RarelityType.SR3;break;
		}
		return next;
	}

	/// <summary>
	/// Builds the label from the group letters plus one "+" for each stage above the first. N1
	/// gives "N", HR2 gives "HR+" and SR3 gives "SR++". NONE and unnamed values give an empty
	/// string, never null.
	/// </summary>
	public static string GetRarelityString(RarelityType rarity)
	{
		string ret = string.Empty;
		switch(rarity)
		{
			case RarelityType.N1: ret = "N"; break;
			case RarelityType.N2: ret = "N+";break;
			case RarelityType.N3: ret = "N++";break;
			case RarelityType.R1: ret = "R";break;
			case RarelityType.R2: ret = "R+";break;
			case RarelityType.R3: ret = "R++";break;
			case RarelityType.HR1: ret = "HR";break;
			case RarelityType.HR2: ret = "HR+";break;
			case RarelityType.HR3: ret = "HR++";break;
			case RarelityType.SR1: ret = "SR";break;
			case RarelityType.SR2: ret = "SR+";break;
			case RarelityType.SR3: ret = "SR++";break;
		}
		return ret;
	}


#region クエストマスター

	// クエストかウィークかリーグ
	public enum QuestType {
		/// <summary>
		/// Numbering starts at 1. QuestTypeWithString falls back to NORMAL, so an unknown string is
		/// treated the same as NORMAL.
		/// </summary>
		NORMAL = 1,	
		WEEK = 2,
		EVENT = 3,
		HANIMETA = 4,
		LEAGUE =5,
	};

	// クエストエリアタイプ
	public enum QuestAreaType {
        /// <summary>
        /// Values run from NONE 0 to FIRE_WATER_WIND 11 in declaration order. Unlike AttributeType
        /// they are plain sequence numbers, not bit masks, so bitwise tests can't split the mixed
        /// members into their parts.
        /// </summary>
        NONE = 0,
		NORMAL,
		FIRE,
		WATER,
		WIND,
		DARK,
		LIGHT,
		MIX,
		FIRE_WATER,
		FIRE_WIND,
		WATER_WIND,
		FIRE_WATER_WIND,
	};
	// クエストフロアタイプ
	public enum QuestFloorType {
		/// <summary>
		/// There is no zero member, and QuestFloorTypeWithString falls back to NORMAL on an unknown
		/// name.
		/// </summary>
		NORMAL = 1, 
		BOSS, 
	};

	// エリア特殊条件タイプ
	public enum QuestAreaSpecialEffectType {
		/// <summary>
		/// Values count from NONE 0 to WEEK_LIMIT 5 in declaration order.
		/// </summary>
		NONE = 0,
		COST_LIMIT,
		CONTINUIOUS_LOGIN,	// 連続ログイン期間中のみ
		NO_CONTINUE,	// コンティニュー不可
		ONLY_ONCE,	// 1日1回のみ
		WEEK_LIMIT,	// 週替わりエリア
	};

	// エリアクリア特殊効果タイプ
	public enum QuestAreaBonusType {
		/// <summary>
		/// GetAreaBonusSpriteName has no plate for TOWER_ITEM_UP or TOWER_SCORE_UP; both fall to
		/// NULL_SPRITE_NAME there.
		/// </summary>
		NONE = 0,
		COST_HALF,	// ゲーム開始時のコスト半分
		GET_RATE,	// クリスタルのドロップ率アップ
		MONEY_GET_PLUS, // 獲得金額アップ
		EXP_PLUS, //絆経験値アップ
		LOVE_UP, //姫の居る間は大好き度+O
		LOVE_MAX_UP, // 大好き度のマックスが上昇する
		RARE_BOSS_UP, //レアボスの出現倍率アップ
		TOWER_ITEM_UP,
		TOWER_SCORE_UP,
		LEAGUE_EVENT_ITEM_UP, // リーグイベントアイテム獲得量アップ
	};

	// エリア挑戦特殊条件タイプ
	public enum QuestAreaExtraConditionType {
		/// <summary>
		/// Shares several names with QuestAreaSpecialEffectType but numbers them differently.
		/// COST_LIMIT is 5 here and 1 there, and CONTINUOUS_LOGIN is 1 here and 2 there, so casting
		/// one enum to the other by value mixes them up. Only NONE 0 and NO_CONTINUE 3 line up.
		/// </summary>
		NONE = 0,
		CONTINUOUS_LOGIN,	//連続ログイン期間中だけ挑戦可能
		ONCE_DAY,	//毎日1回だけ挑戦可能
		NO_CONTINUE,	//コンティニューできません
		NO_SKILL,	//スキルが使用できません
		COST_LIMIT,	//挑戦コストがマイナスになるエリア
		ATTRIBUTE_LIMIT,	// 挑戦できる属性が制限されるエリア
		PRINCESS_LIMIT,		//姫は1度しか出現しないエリア
	};

	// クエストエリア進行状態タイプ
	public enum QuestBaseState {
		/// <summary>
		/// QuestBaseStateWithString logs an error and gives NONE for any name not listed here.
		/// </summary>
		NONE = 0,
		LOCK,
		LV_LOCK,
		OPEN,
		ENTER,
		CLEAR,
	};

	// ゲームのクリア判定
	public enum QuestResult {
		/// <summary>
		/// Values are explicit, so reordering the members leaves them unchanged.
		/// </summary>
		NONE = 0,
		GAME_CLEAR = 1,
		GAME_OVER = 2,
		GIVE_UP = 3,
	};
#endregion

	// バトルで扱うオブジェタイプ
	public enum BattleObjType {
		/// <summary>
		/// Numbering starts at 1 and puts NONE at 7, after the real kinds, with MAX 8 last. So
		/// default(BattleObjType) is 0, which is not NONE and not any named member.
		/// battleObjTypeWithString returns NONE (7) when parsing fails.
		/// </summary>
		MONSTER = 1,
		MID_BOSS = 2,
		BOSS = 3,
		OBSTACLE = 4,
		TREASURE = 5,
		RECOVER = 6,
        NONE = 7,
		MAX = 8,
	};

	// BAttleで扱う判定種別
	public enum BattleType {
		/// <summary>
		/// Numbering starts at 1; no member stands for zero.
		/// </summary>
		NORMAL = 1,
		BOSS = 2,
		RARE_BOSS = 3,
		MID_BOSS = 4,
	}

	// レアボス遭遇効果レベル
	public enum EncountEffectLevel {
		/// <summary>
		/// RareBossEffectRatio treats UNKNOWN and NONE the same and returns a distinct weight set
		/// for each of LOW, MIDDLE and HIGH.
		/// </summary>
		UNKNOWN = 0,
		NONE,
		LOW,
		MIDDLE,
		HIGH,
	}

	// 遭遇タイミング
	public enum EncountTiming {
		/// <summary>
		/// Values run 0 to 2 in declaration order, with BEFORE as the zero default.
		/// </summary>
		BEFORE = 0,
		THIS,
		AFTER,
	}

	// 軌道タイプ
	public enum TrajectoryType {
		PASS = 1,
		NO_PASS,
		CHANGE,
	}

#region 姫
	// 進化種別
	public enum EvolutionType {
		/// <summary>
		/// NONE is -1 and NORMAL is 0, so a zero-initialized value reads as NORMAL.
		/// EvolutionTypeWithString also falls back to NORMAL, not NONE, when parsing fails.
		/// </summary>
		NONE = -1,
		NORMAL = 0,
		RANDOM = 1,
	};
	
	// 姫ステータスのワードのタイプ
	public enum HimeWordType {
		/// <summary>
		/// GetItemName passes DEGREE and FULL_NAME to HimeWork.GetHimeWord. Values count from NONE
		/// 0, so LOVE_1 is 11 here.
		/// </summary>
		NONE = 0,
		NAME,
		FULL_NAME,
		DEGREE,
		DESCRIPTION,
		BIRTHDAY,
		AGE,
		HOBBY,
		LIKE,
		WEAK,
		APPEARANCE,
		LOVE_1,
		LOVE_2,
		LOVE_3,
		LOVE_4,
		BATTLE_1,
		BATTLE_2,
		BATTLE_LOSE,
		TOUCH,
		HOME_1,
		HOME_2,
		HOME_3,

	};

	// 姫ボイスのタイプ
	public enum HimeVoiceType {
		/// <summary>
		/// Numbered independently of HimeWordType: LOVE_1 is 2 here but 11 there, so the two enums
		/// can't be cast into each other by value even where names match.
		/// </summary>
		NONE = 0,
		APPEARANCE,
		LOVE_1,
		LOVE_2,
		LOVE_3,
		LOVE_4,
		BATTLE_1,
		BATTLE_2,
		BATTLE_3,
		BATTLE_LOSE,
		LEADER_SKILL,
		MAGIC_SKILL,
		BATTLE_COMMON_1,
		BATTLE_COMMON_2,
		BATTLE_COMMON_3,
		BIRTH_DAY,
		NOVEL,
		TOUCH,
		HOME_1,
		HOME_2,
		HOME_3,
	};

	// ボイスの解放状態
	public enum VoiceUnlockStatus {
		/// <summary>
		/// Values run from NONE 0 to UNLOCK_SPEAK 3 in declaration order.
		/// </summary>
		NONE = 0,
		LOCK,
		UNLOCK_NO_TEXT,
		UNLOCK_SPEAK,
	};

	// 姫図鑑の状態
	public enum HimeAlbumType {
		NONE = 0,
		GUEST_ONLY,
		GET,
	};

	/// <summary>
	/// GetQuestUserPoint turns these states into points: 5 for NONE, 10 for FOLLOW or FOLLOWER, and
	/// 20 for FOLLOW_MUTUAL.
	/// </summary>
	public enum FollowHimeState {
		NONE = 0,
		FOLLOW,				// フォローしている
		FOLLOWER,			// フォローされている
		FOLLOW_MUTUAL,		// 相互フォロー
	};

	// 姫スキルタイプ.
	public enum HimeSkillType {
		/// <summary>
		/// None is 0 and every later member takes the next number in declaration order, ending with
		/// DebugEnd. Inserting a member shifts the value of all members after it.
		/// HimeSkillTypeWithString matches exact, case-sensitive names, and an unknown name logs an
		/// error and gives None.
		/// </summary>
		None = 0,
		
		RecoveryHPFixed,
		RecoveryHP,
		RecoveryHPTurn,
		RecoveryHPTurnThree,
		
		CheerSkillGaugeSingle,
		CheerSkillGauge ,
		CheerSTR,
		CheerSTRTwo,
		CheerSTRThree,
		
		AttackGuard,
		AttackGuardLong,
		AttackGuardLongFive,
		AttackGuardSingle	,
		AttackGuardNone,
		TurnDelay,
		
		MultipleAttack,
		MultipleAttackStrong,
		
		ManeMane,
		
		AddAttribute,
		AddAttributeTwo,
		AddAttributeThree,
		
		AllAttackNum,
		
		AllAttack,
		AllAttackFire,
		AllAttackWater,
		AllAttackWind,
		AllAttackLight	,
		AllAttackDark,
		
		AllAttackAngry,
		AllAttackAngryFire,
		AllAttackAngryWater,
		AllAttackAngryWind,
		AllAttackAngryLight,
		AllAttackAngryDark,
		
		AllAttackRecover,
		AllAttackRecoverFire,
		AllAttackRecoverWater,
		AllAttackRecoverWind,
		AllAttackRecoverLight,
		AllAttackRecoverDark,
		
		AllAttackDeath,
		AllAttackDeathFire,
		AllAttackDeathWater,
		AllAttackDeathWind,
		AllAttackDeathLight,
		AllAttackDeathDark,
		
		AllAttackHPDown,
		AllAttackCurrentHP1,
		
		HPDowner,
		
		AttackPenetration,
		AttackPenetrationTime,
		AttackPenetrationObstacle,
		
		AttackBranch,
		AttackBranchOther,
		
		AttackBranchStraight,
		AttackBranchStraightTwo,
		AttackBranchStraightThree,
		
		AttackBranchMultiple,
		AttackBranchMultipleFive,
		
		AttackObstacle,
		
		AttackTime,
		AttackTimeSingle,
		
		AttackSpeed,
		AttackSpeedSmall,
		AttackSpeedSmallObstacle,
		AttackSpeedTime,	

		AttackSpeedSTR,
		AttackSpeedSTRTwo,
		AttackSpeedSTRThree,
		
		AttackDefenceNone,
		
		AttackSTR,
		AttackSTRSingle,
		AttackSTRBig,
		AttackSTRBigThree,
		AttackSTRMoreBig,
		
		AttackSTRBigHeal,
		
		AttackCounter,
		AttackExplosion,
		
		FinishedHit,
		FinishedHitOther,
		
		FinishedHeal,
		FinishedHealTwo,
		FinishedHealThree,
		
		Combo,
		ComboDamage,
		ComboDamageTwo,
		ComboDamageThree,
		
		Escape,
		CriticalRatio,
		
		PluralAttack,
		
		AttackCannon,
		AttackCannonSmall,
		
		AttackCannonTwo,
		AttackCannonSmallTwo,
		
		AttackCannonThree,
		AttackCannonSmallThree,
		
		AllAttackRecoverFire2nd,
		AllAttackRecoverWater2nd,
		AllAttackRecoverWind2nd,
		AllAttackRecoverLight2nd,
		AllAttackRecoverDark2nd,
		
		AttackSTRHPDown,
		AttackSTRAngry,
		
		AttackCannonSTR,
		AttackCannonSmallSTR,
		
		AttackCannonHeal10,
		AttackCannonHeal20,
		AttackCannonHeal30,
		
		AttackCannonSmallHeal10,
		AttackCannonSmallHeal20,
		AttackCannonSmallHeal30,
		
		AllAttackFixedDamege,
		
		AttackSTRAddAttribute,
		AttackSTRAddAttribute2nd,
		AttackSTRAddAttribute3rd,
		
		AllAttackMoney,
		
		DamagePointGuard,
		
		AttackPenetrationPluralDamage,
		
		AllAttackObstacle,
		
		PluralAttackAndRecovery,
		PluralAttackAndRecovery2nd,
		
		AttackDrillShot,
		DamagePointGuardAndRecovery,
		
		AttackBranchExplosion,
		AttackBranchExplosionTwo,
		AttackBranchExplosionThree,
		
		ChangePiyo,
		DropBomb,
		
		Brionac,
		Excalibur,
		
		FuhmaShuriken,
		
		AttackSTRTime,
		
		AttackSpeedPenetration,
		
		ATUp_PluralAttack,
		ATUp_ObstaclePenetration,
		SpeedUp_PluralAttack,
		
		Yggdrasil,
		GigaBrake,
		AllAttackThunder,

		// 姫特殊スキル.
		DevilHomura,
		UlitimateMadoka,
		Madoka,

		//デバッグ
		DebugEnd,
	}
#endregion

#region 敵

	[Flags]
	public enum EnemySkillType {
		/// <summary>
		/// None is 0 and the rest count up by one in declaration order; the region markers don't
		/// affect numbering. EnemySkillTypeWithString logs an error and gives None for an unknown
		/// name.
		/// </summary>
		None,
		
        STRUp,			// 攻撃力アップ
		DefUp,			// 防御アップ
		SwitchRevive,	// 倒れると復活する.
		
#region SKILL1 ~ SKILL16

		SlipObject,
		STRDown,
		
		DisablePrincess,
		DisableSkill,
		
		PreemptiveAttack,	// 先制攻撃

		RecoveryHp,			// 体力回復

		Drain,

		RiseEnhancementObstacle,

		AttackNone,
		AttackNormal,
		
		Charge,
		Repeatedly,
		
		SkillGaugeUp,
		
		NobodySTRUp,
		NobodyQuicklyAttack,
		NobodyDEFUp,
		
		#endregion

		DisableAllAttack,

		DisableDamageOver,
		DisableDamageUnder,

		FinalAttack,

		RecoveryHpEveryTurn,

		ReflectDamage,

		DisableContinue,
	}

	// 敵スキルの戦闘中の表示用.
	public enum MonsterSkillDisplayType{
		/// <summary>
		/// MonsterSkillDisplayTypeWithString falls back to None, which is 0.
		/// </summary>
		None	=	0,
		DISPLAY,
		NON_DISPLAY,
		ACTIVE_DISPLAY
	}
	// 敵の振る舞いタイミング用.
	public enum MonsterSkillMotionTimingType{
		/// <summary>
		/// FIRST is set to 6 explicitly, which is the number it would get anyway after
		/// HP_QUATER_ZERO 5. CHAIN follows as 7.
		/// </summary>
		None				= 0,
		ALWAYS,
		HP_THREE_QUARTERS,
		HP_ONE_HALF,
		HP_QUARTER,
		HP_QUATER_ZERO,
		FIRST				= 6,
		CHAIN,
	}

#endregion

	//トップバナーのタイプ
	public enum BannerDrawType {
		/// <summary>
		/// BannerDrawWithString logs only a warning, not an error, and gives NONE for unknown
		/// names.
		/// </summary>
		NONE = 0,
		HOME,
		GACHA,
		HOME_GACHA,
		CAMPAIGN,
		HOME_CAMPAIGN,
		RANKING_QUEST,
		TOWER_QUEST,
		FRIEND_INVITE,
		QUEST_STAGE_SELECT,
		LEAGUE,
		LEAGUE_EVENT,
	}




	// お知らせのタイプ
	public enum AnnounceType {
		NONE = 0,
		APOLOGY,	//お詫びのお知らせ
		MAINTENANCE,	//メンテ
		EVENT,	//イベント
		NEW,	// 新ステージ実装とか
	}

	// 新着情報のタイプ
	public enum NewInfoType {
		/// <summary>
		/// There is no NONE member, so the zero default is EVENT_QUEST_OPEN.
		/// </summary>
		EVENT_QUEST_OPEN = 0,
		WEEK_QUEST_OPEN,
		POST_ARRIVED,
		GACHA_OPEN,
		FRIEND_GACHA,
		NEW_FOLLOWER,
		FOLLOWING_LIMIT,
		FOLLOWER_LIMIT,
	}

	// TIPSのタイプ
	public enum TipsType {
		/// <summary>
		/// Values run from QUEST 0 to ALL 5, so a zero-initialized value reads as QUEST.
		/// </summary>
		QUEST = 0,
		QUEST_BEFORE,
		QUEST_AFTER,
		QUEST_FAILURE,
		DOWNLOAD,
		ALL,
	}


#region ガチャ
	// ダイリーガチャの種別
	public enum DailyGachaType {
		/// <summary>
		/// DailyGachaTypeWithString logs an error and falls back to NONE.
		/// </summary>
		NONE = 0,
		POINT,
		DEFAULT_1,
		DEFAULT_11,
		TUTORIAL,
		TUTORIAL_AFTER,
		BEGINNER,
		STEP_UP,
		NORMAL,
	}

	// デイリーガチャ出現アイテムタイプ
	public enum DailyGachaHimeType
	{
		NONE = 0,
		NORMAL,
		NEW,
		LIMIT,
	}
	// デイリーガチャループ用イレギュラー
	public enum DailyGachaConditionType {
		NONE=0,
		STOP,
		LOOP,
	}
	
	// シートガチャループ用条件
	public enum DailyGachaSheetConditionType {
		/// <summary>
		/// STOP is 0, so a zero value means STOP. DailyGachaSheetConditionTypeWithString also falls
		/// back to STOP, and it is the one parser here that logs nothing.
		/// </summary>
		STOP = 0,
		LOOP_FIRST,
		LOOP_LAST,
	}

	// デイリーガチャグループ
	public enum DailyGachaGroupType{
		NONE = 0,
		FREE,
		CHAGED,
	}
#endregion

#region チュートリアル

	// チュートリアル状態
	public enum TutorialState{
		/// <summary>
		/// Values count up in the listed order from TUTORIAL_NONE 0 through TUTORIAL_COMP 12 to
		/// TUTORIAL_MAX 13. Inserting a step renumbers every step after it.
		/// </summary>
		TUTORIAL_NONE = 0,			// 未対象
		TUTORIAL_OP,				// 追加された姫が帰ってくるのを待っているところ
		TUTORIAL_STAGE_1,			// ステージ1を進めさせるところ
		TUTORIAL_HIME_GET_1,		// 姫の追加（ステージ1）
		TUTORIAL_STAGE_SELECT_1,	// 全部クリアしたときのステージセレクト
		TUTORIAL_STAGE_2,			// ステージ2を進めさせるとこ
		TUTORIAL_HIME_GET_2,		// 姫の追加（ステージ2）
		TUTORIAL_GACHA,				// ガチャ
		TUTORIAL_STAGE_SELECT_2,	// ステージセレクト
		TUTORIAL_STAGE_3,			// ステージ3をススめさせるとこ
		TUTORIAL_HIME_GET_3,		// 姫の追加（ステージ3）
		TUTORIAL_ED,				// エンディング
		TUTORIAL_COMP,				// 終了
		TUTORIAL_MAX,
	}
	// チュートリアル状態(ステージ)
	public enum TutorialStateArea
	{
		/// <summary>
		/// Explicit values 1 to 3 with no zero member.
		/// </summary>
		STAGE_1 = 1,
		STAGE_2 = 2,
		STAGE_3 = 3,
	}

	// チュートリアル状態フラグ
	[Flags]
	public enum TutorialStateFlag{
		/// <summary>
		/// Each step is one bit, from 1 &lt;&lt; 0 = 1 to 1 &lt;&lt; 4 = 16, so steps combine with
		/// | and are tested with &amp;.
		/// </summary>
		TUTORIAL_NONE  = 0,
		TUTORIAL_ENHANCE_BASE = 1 << 0,		// 能力アップメニュー
		TUTORIAL_ENHANCE_MAIN = 1 << 1,		// 能力アップメニュー(強化)
		TUTORIAL_ENHANCE_CONFIRM = 1 << 2,	// 能力アップメニュー(確認)	
		TUTORIAL_LOVE_MAX = 1 << 3,			// MAXまで上げさせる
		TUTORIAL_AFTER_COMP = 1 << 4,
		/// <summary>
		/// TUTORIAL_COMP is all five step bits: 1 + 2 + 4 + 8 + 16 = 31. A stored value equals it
		/// only when every step bit is set. A new step bit counts toward completion only if it is
		/// also added to this OR.
		/// </summary>
		TUTORIAL_COMP = TUTORIAL_LOVE_MAX | TUTORIAL_ENHANCE_BASE | TUTORIAL_ENHANCE_MAIN | TUTORIAL_ENHANCE_CONFIRM | TUTORIAL_AFTER_COMP,			// 終了
	}
#endregion

    public enum BonusCoefficientType
    {
        /// <summary>
        /// The single member is 0.
        /// </summary>
        ENHANCE_UP,
    }

    /// <summary>
    /// ミッション
    /// </summary>
    public enum MissionType
    {
        NONE,
        NORMAL,
        DAILY,
        SPECIAL,
    };

    public enum MissionVisualType
    {
        NONE,
        QUEST,
        PARTY,
        PLAYER,
        OTHER,
    };

    public enum MissionConditionType
    {
        /// <summary>
        /// MissionConditionTypeWithString logs an error and gives NONE for an unknown name. Members
        /// take consecutive values, so reordering them changes the numbers.
        /// </summary>
        NONE,
        PERFECT,//PERFECT条件

        COMBO,//COMBO条件
        RARE_BOSS,//レアボス条件

        PRINCESS_LEVELUP,//姫レベルアップ
        /// <summary>
        /// The evolution conditions cover N2, N3, R2, R3, HR2, HR3, SR2 and SR3. These are exactly
        /// the eight results, besides NONE, that NextRarelityType can return.
        /// </summary>
        PRINCESS_EVOLUTION_N2,
        PRINCESS_EVOLUTION_N3,
        PRINCESS_EVOLUTION_R2,
        PRINCESS_EVOLUTION_R3,
        PRINCESS_EVOLUTION_HR2,
        PRINCESS_EVOLUTION_HR3,
        PRINCESS_EVOLUTION_SR2,
        PRINCESS_EVOLUTION_SR3,

        QUEST_CLEAR,//クエストクリア
        PICTORIAL_BOOK,//姫図鑑
        TOTAL_LOGIN,// 通算ログイン
        CONTINUE_LOGIN,// 連続ログイン
        VERSION_UP,    // バージョンアップ後最初のログイン
        PRINCE_LV,// プリンスLV
        SCORE,// SCORE
        CROWN,// CROWN
		/// <summary>
		/// The love-power groups below each list all twelve stages from N1 to SR3, in the same
		/// order as RarelityType.
		/// </summary>
		PRINCESS_LOVE_POWER_N1,
		PRINCESS_LOVE_POWER_N2,
		PRINCESS_LOVE_POWER_N3,
        PRINCESS_LOVE_POWER_R1,
        PRINCESS_LOVE_POWER_R2,
        PRINCESS_LOVE_POWER_R3,
        PRINCESS_LOVE_POWER_HR1,
		PRINCESS_LOVE_POWER_HR2,
		PRINCESS_LOVE_POWER_HR3,
        PRINCESS_LOVE_POWER_SR1,
        PRINCESS_LOVE_POWER_SR2,
        PRINCESS_LOVE_POWER_SR3,
		PRINCESS_MAX_LOVE_POWER_N1,
		PRINCESS_MAX_LOVE_POWER_N2,
		PRINCESS_MAX_LOVE_POWER_N3,
		PRINCESS_MAX_LOVE_POWER_R1,
		PRINCESS_MAX_LOVE_POWER_R2,
		PRINCESS_MAX_LOVE_POWER_R3,
		PRINCESS_MAX_LOVE_POWER_HR1,
		PRINCESS_MAX_LOVE_POWER_HR2,
		PRINCESS_MAX_LOVE_POWER_HR3,
        PRINCESS_MAX_LOVE_POWER_SR1,
        PRINCESS_MAX_LOVE_POWER_SR2,
        PRINCESS_MAX_LOVE_POWER_SR3,
        QUEST_CONTINUE,	// ゲームオーバーからのコンティニュー
        APP_REVIEW,//アプリのレビュー
        FRIEND_INVITE,//フレンド招待
    };

    public enum MissionHistoryStatusType
    {
        /// <summary>
        /// MissionHistoryStatusTypeWithString logs an error and gives NONE for an unknown name.
        /// </summary>
        NONE,
        CLOSED,
        OPENED,
        CLEARED,
        RECEIVED,
    }

    public enum QuestStageHighRankType
    {
        /// <summary>
        /// Declaration order gives S the value 1 and C the value 4, so comparing the enum
        /// numerically runs opposite to rank. IntWithQuestStageHighRankType gives scores in which a
        /// better rank is larger.
        /// </summary>
        NONE,
        S,
        A,
        B,
        C,
    }

    /// <summary>
    /// Parses the string first. An unknown or null string logs an error in
    /// QuestStageHighRankTypeWithString and scores 0, the same as "NONE". Example: "B" → B → 98.
    /// </summary>
    public static int IntWithQuestStageHighRankType(string type)
    {
        return IntWithQuestStageHighRankType(QuestStageHighRankTypeWithString(type));
    }

    /// <summary>
    /// S scores 100, and A, B and C step down by one to 97. NONE and any unnamed value score 0, so
    /// sorting by score puts every ranked stage above unranked ones.
    /// </summary>
    public static int IntWithQuestStageHighRankType(QuestStageHighRankType type)
    {
        switch (type)
        {
            case QuestStageHighRankType.NONE:
                return 0;
            case QuestStageHighRankType.S:
                return 100;
            case QuestStageHighRankType.A:
                return 99;
            case QuestStageHighRankType.B:
                return 98;
            case QuestStageHighRankType.C:
                return 97;
            default:
                return 0;

        }
    }

    /// <summary>
    /// Enum.Parse is case-sensitive and throws on null, empty or unknown input, and the bare catch
    /// turns each failure into NONE with an error log. A numeric string is accepted and cast to
    /// that number even when no member has it; for example, "16" yields an unnamed value rather
    /// than NONE.
    /// </summary>
    public static ItemType ItemTypeWithString(string type)
    {
        try
        {
            return (ItemType)System.Enum.Parse(typeof(ItemType), type);
        }
        catch
        {
            Debug.LogError("GameDefine.ItemType Enum.Parse Error : " + type);
            return ItemType.NONE;
        }
    }

	/// <summary>
	/// Same pattern as ItemTypeWithString, but failures log only a warning. "X1" and "ITEM" both
	/// parse to 7.
	/// </summary>
	public static ItemVisualType ItemVisualTypeWithString(string type){
		try{
			return (ItemVisualType)System.Enum.Parse(typeof(ItemVisualType), type);
		}
		catch {
			Debug.LogWarning("GameDefine.ItemVisualType Enum.Parse Error : " + type);
			return ItemVisualType.NONE;
		}
	}

    /// <summary>
    /// An unknown name logs an error and gives NONE (0x00). A numeric string such as "20" parses to
    /// the matching value, here DARK.
    /// </summary>
    public static AttributeType AttributeTypeWithString(string type)
    {
        try
        {
            return (AttributeType)System.Enum.Parse(typeof(AttributeType), type);
        }
        catch
        {
            Debug.LogError("GameDefine.AttributeType Enum.Parse Error : " + type);
            return AttributeType.NONE;
        }
    }
	/// <summary>
	/// Failure gives NONE, which is -1, not N1, so callers can tell a failed parse from the lowest
	/// rarity.
	/// </summary>
	public static RarelityType RarelityTypeWithString(string type)
	{
		try
		{
			return (RarelityType)System.Enum.Parse(typeof(RarelityType), type);
		}
		catch
		{
			Debug.LogError("GameDefine.RarelityType Enum.Parse Error : " + type);
			return RarelityType.NONE;
		}
	}

    /// <summary>
    /// The non-empty sprite name used when a type has no icon. GetItemTypeSpriteName and
    /// GetAreaBonusSpriteName return it, so their results are never null.
    /// </summary>
    public static string NULL_SPRITE_NAME { get { return "transparent"; } }


	// バナースクロールに表示する.
	public enum BannerLinkType
	{
		/// <summary>
		/// NONE is 0x00 and NOTICE is 0x01.
		/// </summary>
		NONE = 0x00,
		NOTICE = 0x01, // バナータイプからオープンする.

	}

	// クエストエリアの進行状態

	public enum QuestOpenState
	{
		/// <summary>
		/// Values run 0 to 5 in declaration order, with CLOSE_BEFORE as the zero default.
		/// </summary>
		CLOSE_BEFORE,
		OPEN_BEFORE,
		OPENING,
		COUNTING,
		OPEN_AFTER,
		CLOSE_AFTER,
	}

	// ガチャ回数 

	public static int GACHA_POINT_ONE { get { return 200; } }


	// ポストのタイプ
	public enum PostType{
		/// <summary>
		/// Explicit values 1 and 99, with no zero member.
		/// </summary>
		APOLOGY	= 1,	// お詫び
		OTHER	= 99,
	}

	// シェア画面
	public enum ShareDisplay {
		NONE = 0,
		RESULT_CROWN,
		RESULT_NO_CONTINUE,
		RESULT_SCORE_UPDATE,
		RESULT_DISPLAY,
		RESULT_CROWN_AND_NO_CONTINUE,
		RESULT_CROWN_AND_SCORE_UPDATE,
		RESULT_NO_CONTINUE_AND_SCORE_UPDATE,
		RESULT_CROWN_AND_NO_CONTINUE_AND_SCORE_UPDATE,
		INGAME_CONTINUE,
		PARTY_ENHANCE,
		PARTY_EVOLUTION,
		PARTY_ENCYCLOPEDIA,
		POINT_GACHA_EXECUTE,
		MONEY_GACHA_EXECUTE,
		QUEST_COST_INSUFFICIENT,
		/// <summary>
		/// MAX aliases QUEST_COST_INSUFFICIENT, the last member, so it can bound a loop.
		/// GetShareIdFromShareDisplay maps it to the same id, 5.
		/// </summary>
		MAX = QUEST_COST_INSUFFICIENT,
	}

	// シェアのタイプ
	public enum ShareType {
		BOAST = 0,
		CONTINUE,
		RECOVER,
		/// <summary>
		/// MAX aliases RECOVER, the last member, value 2.
		/// </summary>
		MAX = RECOVER,
	}

	// 交換所の表示状態
	public enum ExchangeStatusType {
		HIDDEN = 0,
		SHOW,
		SHOW_DISABLE,
	}

	// 課金の状態
	public enum PaymentState {
		None = 0,
		AddPaymentCredit,
		AddPaymentApple,
		AddPaymentAdd,
	}

	// 課金通貨消費の結果
	public enum PaymentDecreaseStatus {
		SUCCESS = 0,
		FAIL,
		ALREADY,
	}

	// エラー時の処理状態フラグ
	[Flags]
	public enum ErrorActionStateFlag {
		/// <summary>
		/// A bit-flag set that has only USER_LOAD = 1 so far.
		/// </summary>
		NONE = 0,
		USER_LOAD = 1,
	}

	// エラー時の処理
	public enum ErrorActionType {
		/// <summary>
		/// Values are explicit and grouped by hundreds, so reordering members leaves their numbers
		/// unchanged.
		/// </summary>
		NONE = 0,
		THROUGH = 101,
		NOT_GO_NEXT_STEP = 102,
		FORCE_UPDATE = 103,
		GO_TITLE = 104,
		RETRY = 105,
		SERVER_ERROR = 106,
		USER_CLEAR_GO_HOME = 201,
		CONNECT = 202,
		RE_CONNECT_USER_NOTHING = 203,
		PARROT_RESET = 204,
		GET_USER_DATA = 301,
		GET_MASTER_DATA = 302,
		GET_USER_MASTER_DATA = 303,
		GET_DAILY_CHECK = 304,
		GET_ASSSET_DATA = 305,
		GET_MASTER_ASSSET_DATA = 306,
		GET_FOLLOWS = 401,
		GET_POST = 402,
		GET_POST_USER_DATA = 403,
		GET_GUEST = 404,
		PAY_RETRY = 501,
		GET_REAL_MONEY = 502,
		SHOP_END = 503,
		GET_MOON_PIECE = 504,
		PURCHASE_COMP = 551,
		RECEIPT_DEST = 599,
	}


	//////////////////////////////////////////// ネイティブプラットフォーム
	public static int PLATFORM { get { return 2; } }
	public static int CLIENT_ID { get { return 2; } }

	//////////////////////////////////////////// サーバー環境
	public static string DOMAIN { get {return "uh.game-server.example"; } }
	//////////////////////////////////////////// 認可サーバー
	public static string AUTHORIZE_URL { get {return string.Empty;} }
	public static string AUTHORIZE_CLIENT_ID { get { return string.Empty; } }
	public static string AUTHORIZE_SCOPE { get {return "profile,coin,application";} }
	public static string AUTHORIZE_STATE { get { return string.Empty; } }

	public static string APP_STORE_URL { get { return "http://itunes.apple.com/jp/app/idYOUR_APP_ID?mt=8"; } }
	/// <summary>
	/// When GetOSVersion() is 0 or less, or 7 or more, this returns APP_STORE_URL. Only versions 1
	/// to 6 get the separate review link. For example, 6 gives the review link, while 8 and 0 give
	/// the store URL. GetOSVersion is called twice on each read.
	/// </summary>
	public static string APP_STORE_REVIEW_URL { get { return DataManager.GetOSVersion() <= 0 || DataManager.GetOSVersion() >= 7 ? APP_STORE_URL : "http://itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?id=YOUR_APP_ID&mt=8&type=Purple+Software"; } }
	public static string GOOGLE_PLAY_URL { get { return "https://play.google.com/store/apps/details?id=com.example.uh&hl=ja"; } }

	//////////////////////////////////////////// WEBVIEW
	public static string CONTACT_MAIL_ADDRESS { get { return "support@game-server.example"; } }
	/// <summary>
	/// "?device=android" is always added as the first query parameter. Then "&amp;" plus param is
	/// added only when param is neither null nor empty. For example, ("page.html", "id=5") gives
	/// "page.html?device=android&amp;id=5", and ("page.html", null) gives
	/// "page.html?device=android". Because '?' is added unconditionally, baseHtml must not already
	/// carry a query. Values are joined as given, with no URL encoding.
	/// </summary>
	public static string MakeDeviceBaseUrl( string baseHtml, string param )
	{ return baseHtml + "?device=android" + (!string.IsNullOrEmpty(param ) ? "&" + param : ""); 
	}
	/// <summary>
	/// Prefixes item with the game's web root; param defaults to null. Several helpers below append
	/// "&amp;id=..." to its result, which works because the result always already has a query.
	/// </summary>
	public static string MakeBaseUrl( string item, string param=null )
	{ return MakeDeviceBaseUrl("http://www.game-server.example/uchihime/"+item,param);
	}
	/// <summary>
	/// Turns item into a .html page under the terms folder and never passes params. For example,
	/// "rules" becomes ".../terms/rules.html?device=android".
	/// </summary>
	public static string MakeBaseTermUrl( string item )
	{ return MakeDeviceBaseUrl("http://www.game-server.example/nosearch/uchihime/terms/"+item+".html",null);
	}

	//決済
	public static string PAYMENT_SETTLEMENT_URL { get { return MakeBaseTermUrl("settlement" ); } } //決済代行会社
	/// <summary>
	/// Each terms property builds its URL again on every read from a fixed page name.
	/// </summary>
	public static string PAYMENT_SPECIFIED_URL { get { return MakeBaseTermUrl("specified_commercial_transactions" ); } } //特定商取引法
	public static string PAYMENT_PURCHASE_URL { get { return MakeBaseTermUrl("in_app_purchase" ); } } //アイテム購入ルール

	public static string USER_POLICY_URL { get { return MakeBaseTermUrl("rules" ); } } //利用規約

	public static string USER_POLICY_PARROT_URL { get { return MakeBaseTermUrl("rules_parrot" ); } } //利用規約

	public static string PRIVACY_POLICY_URL { get { return MakeBaseTermUrl("privacy_porcy" ); } } //プライバシーポリシー

	/// <summary>
	/// Adds id, lv and auth only when GetOpenId() is above 0 and a user base status exists;
	/// otherwise the page gets only the device parameter. Every read calls DataManager and
	/// AccountManager again, so the result follows the current login data.
	/// </summary>
	public static string DAILY_NOTICE_URL { get { return MakeBaseUrl("notice/",(DataManager.GetOpenId()>0 && DataManager.GetUserBaseStatus()!=null) ? "id="+DataManager.GetOpenId()+"&lv="+DataManager.GetUserBaseStatus().level+"&auth="+AccountManager.GetGameToken() : null ); } } // お知らせ

	/// <summary>
	/// Unlike DAILY_NOTICE_URL, this always adds id= with GetOpenId(), even when that value is 0 or
	/// below.
	/// </summary>
	public static string RANKING_REWARD_URL { get { return MakeBaseUrl("ranking/ranking_reward.html","id="+DataManager.GetOpenId()); } } //ハニメランキング報酬一覧

	public static string POINT_REWARD_URL { get { return MakeBaseUrl("ranking/point_reward.html","id="+DataManager.GetOpenId()); } } //特殊ダッシュ報酬一覧

	/// <summary>
	/// The rule pages take no parameters, so they end right after "?device=android".
	/// </summary>
	public static string RANKING_RULE_URL { get { return MakeBaseUrl("ranking/rule.html"); } } //ハニメランキングルール

	public static string TOWER_REWARD_URL { get { return MakeBaseUrl("tower/reward.html","id="+DataManager.GetOpenId()); } } //ハニメタワー報酬一覧

	public static string TOWER_RULE_URL { get { return MakeBaseUrl("tower/rule.html"); } } //ハニメタワールール

	/// <summary>
	/// The league pages carry only auth, taken from AccountManager.GetGameToken() on each read and
	/// appended unencoded.
	/// </summary>
	public static string LEAGUE_RULE_URL { get { return MakeBaseUrl("league/rule.html","auth="+AccountManager.GetGameToken()); } }	//Leagueルール
	public static string LEAGUE_LIST_URL { get { return MakeBaseUrl("league/list.html","auth="+AccountManager.GetGameToken()); } }	//League報酬一覧
	public static string LEAGUE_EVENT_RULE_URL { get { return MakeBaseUrl("league/rule_event.html","auth="+AccountManager.GetGameToken()); } }	//Event League ルール

	public static string LEAGUE_EVENT_REWARD_LIST_URL { get { return MakeBaseUrl("league/reward.html","auth="+AccountManager.GetGameToken()); } }	//Event League 報酬一覧


	/// <summary>
	/// boxId and auth are added together and only when a user base status exists. Without one, the
	/// box id is dropped as well.
	/// </summary>
	public static string GetAllGachaSheetURL( int boxId ) { return MakeBaseUrl("gacha/sheet.html", DataManager.GetUserBaseStatus()!=null ?  "boxId="+boxId+"&auth="+AccountManager.GetGameToken():null ); } //デイリーガチャ全体シート
	public static string GACHA_DETAIL_URL { get { return MakeBaseUrl("gacha/" ); } } //デイリーガチャ詳細シート
	/// <summary>
	/// GACHA_DETAIL_URL already ends in "?device=android", so "&amp;id=" extends that query. For
	/// example, id 12 gives "gacha/?device=android&amp;id=12" under the web root.
	/// </summary>
	public static string GetGachaDetailURL(int id ) { return  GACHA_DETAIL_URL + "&id="+id; } //デイリーガチャ詳細シート
	public static string GACHA_HIME_RECOMMANDED_URL { get { return MakeBaseUrl("gacha/gacha_recommend.html" ); } } //デイリーガチャ詳細シート
	/// <summary>
	/// Calls MakeBaseUrl directly instead of reading GACHA_HIME_RECOMMANDED_URL, with the same
	/// result plus "&amp;id=".
	/// </summary>
	public static string GetGachaHimeRecommandedURL(int id ) { return  MakeBaseUrl("gacha/gacha_recommend.html" ) + "&id="+id; } //デイリーガチャ詳細シート

	/// <summary>
	/// The id is appended after the device query, in the same way as GetGachaDetailURL.
	/// </summary>
	public static string GetEventQuestURL(int id ) { return  MakeBaseUrl("event/" ) + "&id="+id; } //イベントクエスト詳細

	public static string HELP_URL { get { return MakeBaseUrl("help/" ); } } // ヘルプ
	public static string PARTY_HELP_URL { get { return MakeBaseUrl("help/party/" ); } } // 出撃姫ヘルプ

	public static string INVITE_FRIEND_URL { get { return MakeBaseUrl("invite_friend/" ); } } // フレンド招待

	/// <summary>
	/// param starts with '&amp;' because it is appended after MakeBaseUrl's "?device=android"
	/// rather than passed in as param. For example, id 3 at 640×960 with no user gives
	/// "dokan/index.html?device=android&amp;id=3&amp;width=640&amp;height=960". lv and auth are
	/// added only when a user base status exists.
	/// </summary>
	public static string GetPowerInfoDetailURL(int id,int w,int h ) { 
		string param = "&id="+id+"&width="+w+"&height="+h;
		if( DataManager.GetUserBaseStatus()!=null ) param+="&lv="+DataManager.GetUserBaseStatus().level+"&auth="+AccountManager.GetGameToken();
		return  MakeBaseUrl("dokan/index.html"  ) + param; } //ブースター詳細情報

	/// <summary>
	/// auid stays empty when the AccountManager singleton has no account; otherwise it is
	/// AccountManager.GetUserId() as text. The host and the other query values are fixed.
	/// </summary>
	public static string GetMAGUrl(){
        string userId = string.Empty;
        if (TalsaRa.MonoBehaviourSingleton<AccountManager>.Instance.GetAccount() != null )userId = AccountManager.GetUserId().ToString();
        string url = "?appCode=uchihime&auid="+userId+"&isNative=true&appListAreaCode=uchihime-wall-app-list&slideBannerAreaCode=uchihime-wall-slide-banner";
        return "https://api.max-growth.com/wall"+ url;
    }
	public static string PARROT_EXCHANGE_URL { 
		get { 
			// Fills the five query values in order (userToken, authKey, deviceId, deviceModel,
			// osVersion) from NativePlatformManager, AccountManager and Unity's SystemInfo. None
			// of them is encoded. The result is passed as param, so it follows "?device=android&".
			string param = string.Format("userToken={0}&authKey={1}&deviceId={2}&deviceModel={3}&osVersion={4}",
			                             TalsaRa.MonoBehaviourSingleton<NativePlatformManager>.Instance.user_token,
			                             AccountManager.GetLanrorioGameToken(),
			                             TalsaRa.MonoBehaviourSingleton<NativePlatformManager>.Instance.device_id,
			                             SystemInfo.deviceModel,
			                             SystemInfo.operatingSystem);
			return MakeBaseUrl("exchange/exchange.html",param ); 
		} 
	}

	/// <summary>
	/// Returns null on every call.
	/// </summary>
	public static string GetDebugServerDomain()
	{
		return null;
	}

	// ゲームサーバのドメイン.
	public static string APP_SERVER_DOMAIN {get{
		// IsStgServer and IsDevServer both read this value.
		return "http://uh.game-server.example/";
	}}

	// UIAPIアクセスの際のBaseとなるcryptKey.
	public static string BASE_CRYPT_KEY		{	get {	return "YOUR_BASE_CRYPT_KEY";	} }
	// 認証生成キー.
	public static string REGIST_CRYPT_KEY	{	get {	return "YOUR_REGIST_CRYPT_KEY"; } }
	// UIAPIアクセスの際に利用するper userのcryptkey.
	public static string GetUserApiCryptKey( string cryptKey, string cryptNo ){ return cryptKey + "_" + cryptNo + "_" + BASE_CRYPT_KEY;}
	
	// data pre CryptKey.
	public static string DATA_PRE_CRYPT_KEY{get
		{ 
			return "YOUR_DATA_PRE_CRYPT_KEY";
	}}
	
	// account data CryptKey.
	public static string ACCOUNT_DATA_CRYPT_KEY{get{ return "YOUR_ACCOUNT_DATA_CRYPT_KEY";	}}
	// master data CryptKey.
	public static string MASTER_DATA_CRYPT_KEY	{get{ return "YOUR_MASTER_DATA_CRYPT_KEY";}}
	// asset data CryptKey.
	public static string ASSET_DATA_CRYPT_KEY 	{get{ return "YOUR_ASSET_DATA_CRYPT_KEY";}}
	// asset CryptKey.
	public static string ASSET_CRYPT_KEY		{get{ return "YOUR_ASSET_CRYPT_KEY";}}

	// user data CryptKey.
	public static string USER_DATA_CRYPT_KEY	{get{ return "YOUR_USER_DATA_CRYPT_KEY";}}
	// 支援動的共有データCryptKey.
	public static string SUPPORT_CRYPT_KEY		{get{ return "YOUR_SUPPORT_CRYPT_KEY";}}
	// local data CryptKey.
	public static string LOCAL_CRYPT_KEY		{get{ return "YOUR_LOCAL_CRYPT_KEY";}}
	// daily data CryptKey.
	public static string DAILY_CRYPT_KEY		{get{ return "YOUR_DAILY_CRYPT_KEY";}}
	// pay data CryptKey.
	public static string PAY_CRYPT_KEY			{get{ return "YOUR_PAY_CRYPT_KEY";}}
	// pay log data CryptKey.
	public static string PAY_LOG_CRYPT_KEY		{get{ return "YOUR_PAY_LOG_CRYPT_KEY";}}
	// tips data CryptKey.
	public static string TIPS_CRYPT_KEY			{get{ return "YOUR_TIPS_CRYPT_KEY";}}

	//ゲーム内の場所の定義.
	private static string PRIVATE_DOCUMENT_PATH{ get {
			// Cuts the last path segment off the temporary cache folder and puts "Private
			// Documents" beside it: "/x/Library/Caches" → "/x/Library" → "/x/Library/Private
			// Documents". This is recomputed on every read, and nothing creates the folder.
			string documents = Application.temporaryCachePath;
            // Needs at least one '/' in the cache path. With none, LastIndexOf returns -1 and
            // Substring throws ArgumentOutOfRangeException.
            documents = documents.Substring (0,documents.LastIndexOf ('/'));
			return Path.Combine (documents, "Private Documents");
	}}
	public static string RESOURCES_PATH{ 
		//Private Documents/Resources
		get {
			// RESOURCES_PATH and DOWNLOAD_IMAGE_PATH nest under PRIVATE_DOCUMENT_PATH, so each
			// read repeats the whole chain from temporaryCachePath.
			return Path.Combine(PRIVATE_DOCUMENT_PATH, "Resources");
		}
	}
	//Private Documents/Resources/image
	public static string DOWNLOAD_IMAGE_PATH{ 
		get {
			return Path.Combine(RESOURCES_PATH, "image");
		}
	}

    ////////////////////////////////////////////
    // データパス.
	public static bool IsStgServer { get { return APP_SERVER_DOMAIN.Contains("stg")?true:false; } }
	/// <summary>
	/// Both flags are case-sensitive substring tests on APP_SERVER_DOMAIN. The domain returned now
	/// contains neither "stg" nor "dev", so both flags are false.
	/// </summary>
	public static bool IsDevServer { get { return APP_SERVER_DOMAIN.Contains("dev")?true:false; } }

    /// <summary>
    /// セーブパス.
    /// </summary>
    /// <returns></returns>
    public static string GetSaveDataPath ( string fileName ) {
        // Every *_DATA_PATH property below goes through here, so each save file sits directly in
        // persistentDataPath. If fileName is rooted, Path.Combine returns fileName alone.
        return Path.Combine(
            UnityEngine.Application.persistentDataPath,
            fileName
            );
    }
	
    /// ユーザ情報管理ファイル
    public static string USER_DATA_PATH	{ get {	return GetSaveDataPath( "user.dat");	} }
    /// ローカル情報管理ファイル
    public static string LOCAL_DATA_PATH	{ get {	return GetSaveDataPath( "local.dat");	} }
    /// デイリー情報管理ファイル
    public static string DAILY_DATA_PATH	{ get {	return GetSaveDataPath( "daily.dat");	} }

    /// コンテニュー回数
    public static string CONTINUE_DATA_PATH { get { return GetSaveDataPath("continue.dat"); } }

    /// マスターデータ管理ファイル
    public static string MASTER_DATA_PATH	{	get {	return GetSaveDataPath( "master.dat");	} }
    /// マスターデータ管理ファイル（姫詳細情報）
    public static string MASTER_HIMEINFO_DATA_PATH	{	get {	return GetSaveDataPath( "masterHime.dat");	} }
    /// アセットデータ管理ファイル
    public static string ASSET_DATA_PATH	{ get { return GetSaveDataPath( "asset.dat"); } }
    /// アカウントデータ管理ファイル
    public static string ACCOUNT_DATA_PATH	{ get { return GetSaveDataPath( "account.dat"); } }
    /// 課金データ管理ファイル
    public static string PAY_DATA_PATH		{ get {	return GetSaveDataPath( "pay.dat"); } }
    /// 課金ログ管理ファイル
    public static string PAY_LOG_DATA_PATH	{ get {	return GetSaveDataPath("paylog.dat"); } }
    /// TIPSデータ管理ファイル
    public static string TIPS_DATA_PATH		{ get {	return GetSaveDataPath( "tips.dat"); } }
	/// 進化情報データ管理ファイル
	public static string EVO_INFO_DATA_PATH	{ get {	return GetSaveDataPath( "evoinfo.dat"); } }
    
    /// 支援動的共有データパス
    public static string SUPPORT_FILE_NAME { get { return "support.dat"; } }

    /// 各ランキングのキー
    public static string PRE_RANK_KEY { get { return "RankingPreRank"; } }
    /// <summary>
    /// These are plain key strings, not file paths; nothing here joins them to a folder.
    /// </summary>
    public static string LEAGUE_EVENT_PRE_RANK_KEY { get { return "LeagueEventRankingPreRank"; } }


	/// 出撃チーム数
	public static int USER_DECK_SIZE { get { return 4; } }
	/// チーム多重化番号
	public static int USER_DECK_LIST_MAX { get { return 6; } }

	/// 姫拡張限界値
	public static short HIME_BOX_EXPANSION_LIMIT { get { return 500; } }
	/// 法楽援軍限界値
	public static short FORROW_EXPANSION_LIMIT { get { return 150; } }

	/// フレンド１ページ上限値
	public static int FRIEND_ONE_PAGE_MAX { get { return 20; } }

	/// 通貨上限
	public static int REAL_MONEY_LIMIT { get { return 999999; } }
	/// ダメージ上限値
	public static int GAME_DAMAGE_LIMIT { get { return 99999999; } }

	/// 総ダメージ上限値
	public static int GAME_ATTACK_DAMAGE_LIMIT { get { return GAME_DAMAGE_LIMIT; } }

	/// 攻撃力（＝一度の攻撃で与えられる総ダメージ)上限値
	public static int GAME_ALL_ATTACK_DAMAGE_LIMIT { get { return GAME_DAMAGE_LIMIT; } }

	/// 大好き度MAX上限値
	public static int HIME_LOVE_MAX_LIMIT { get { return 200; } }

	/// ランキングのMAXデータ件数
	public static int RANKING_LENGTH { get { return 50; } }
	/// クエストフレンドリストの表示MAX件数
	public static int QUEST_FRIEND_LIST_MAX { get { return 12; } }
	/// クエストフレンド一時的に保持する姫データの保持数
	public static int QUEST_GUEST_LIST_MAX { get { return 3; } }

	static public int DAILY_CHECK_HOUR { get { return 4; } }

	static public int DAY_START_CHECK_HOUR { get { return 0; } }

    public static ulong COST_RECOVERY_TIME {get{return 300000;}}


	/// キャッシュ機能の保持日数 GUEST
	static public int CACHE_TIME_GUEST { get { return 4; } }

	/// 続きから挑戦に必要な会話
	static public int QUEST_CONTINUE_COST { get { return 80; } }
	/// コスト回復に必要な会話
	static public int QUEST_COST_RECOVERY_COST { get { return 80; } }
	/// 姫BOX拡張に必要な会話
	static public int HIME_BOX_EXPANSION_COST { get { return 80; } }
	/// 法楽援軍に必要な会話
	static public int FORROW_EXPANSION_COST { get { return 80; } }
	/// ライフ回復に必要な会話
	static public int LIFE_RECOVERY_COST { get { return 80; } }

	/// 続きから挑戦に必要なムーンピース
	static public int QUEST_CONTINUE_COST_MOON_PIECE { get { return 1; } }
	/// コスト回復に必要なムーンピース
	static public int QUEST_COST_RECOVERY_COST_MOON_PIECE { get { return 1; } }
	/// 姫BOX拡張に必要なムーンピース
	static public int HIME_BOX_EXPANSION_COST_MOON_PIECE { get { return 1; } }
	/// 法楽援軍に必要なムーンピース
	static public int FORROW_EXPANSION_COST_MOON_PIECE { get { return 1; } }
	/// ライフ回復に必要なムーンピース
	static public int LIFE_RECOVERY_COST_MOON_PIECE { get { return 1; } }

	/// 姫BOX拡張数量
	static public short HIME_BOX_EXPANSION_NUM { get { return 5; } }
	/// 法楽援軍拡張数量
	static public short FORROW_EXPANSION_NUM { get { return 5; } }

	/// <summary>
	/// Plain float multipliers. GAME_WIN_ATTRIBUTE_RATE and GAME_LOSE_ATTRIBUTE_RATE sit 0.5 above
	/// and below 1.0.
	/// </summary>
	static public float ATTRIBUTE_BONUS_RATE { get { return 1.2f; } } //属性バトルの属性ボーナス倍率
	static public float GAME_WIN_ATTRIBUTE_RATE { get { return 1.5f; } } //S属性有利倍率
	static public float GAME_LOSE_ATTRIBUTE_RATE { get { return 0.5f; } } //S属性不利倍率
	static public float GAME_BIRTHDAY_BONUS { get { return 2.0f; } } //バースデーボーナス倍率

	// ユーザーポイント
	static public int GetQuestUserPoint(GameDefine.FollowHimeState state)
	{
		// The default branch gives 5 for NONE and for any unnamed value. Both single-direction
		// follow states give 10, and mutual follow gives 20.
		int ret = 0;
		switch(state)
		{
			default:	ret = 5;break;
			case GameDefine.FollowHimeState.FOLLOW:	ret = 10;break;
			case GameDefine.FollowHimeState.FOLLOWER:	ret = 10;break;
			case GameDefine.FollowHimeState.FOLLOW_MUTUAL:	ret = 20;break;
		}
		return ret;
	}

	/// <summary>
	/// Returns a new three-element weight array; every branch's weights add up to 1.0. UNKNOWN and
	/// NONE share a branch, and any unnamed level takes the default, which puts all weight in the
	/// third slot.
	/// </summary>
	static public float[] RareBossEffectRatio(bool isEncount, GameDefine.EncountEffectLevel prev_effect  )
	{
		switch( prev_effect )
		{
			case GameDefine.EncountEffectLevel.UNKNOWN:
			case GameDefine.EncountEffectLevel.NONE:	
				// For example, with no earlier effect and an encounter, the weights are 0.7 + 0.0
				// + 0.3 = 1.0; without an encounter they shift to 0.4 + 0.0 + 0.6.
				if( isEncount ) return new float[]{ 0.7f, 0.0f, 0.3f }; else return new float[]{ 0.4f, 0.0f, 0.6f };
			case GameDefine.EncountEffectLevel.LOW:
				if( isEncount ) return new float[]{ 0.4f, 0.1f, 0.5f }; else return new float[]{ 0.1f, 0.4f, 0.5f };
			case GameDefine.EncountEffectLevel.MIDDLE:
				if( isEncount ) return new float[]{ 0.2f, 0.2f, 0.6f }; else return new float[]{ 0.0f, 0.5f, 0.5f };
			case GameDefine.EncountEffectLevel.HIGH:
				// At HIGH, isEncount makes no difference: both branches return 0, 0, 1, the same
				// as the default.
				if( isEncount ) return new float[]{0.0f,0.0f,1.0f}; else return new float[]{ 0.0f, 0.0f, 1.0f };
			default:			return new float[]{ 0.0f, 0.0f, 1.0f};
		}
	}

	//TIPS表示の最短時間.
	static public float TIPS_DISPLAY_MIN_TIME { get{ return 3.0f;}}
	// beforeIngameの音量.
	static public float INGAME_BGM_REDUCE_AMOUNT {get{return 0.75f; }}

	/// <summary>
	/// A thin wrapper over Localize.Get. GetAbilityGroupText calls Localization.Get instead, so
	/// changes here don't reach ability group texts.
	/// </summary>
	static public string GetLocalString(string key )
	{
		return Localize.Get( key );
	}
	static public string GetLocalString(string key, params object[] objs )
	{
		// Forwards the format arguments unchanged to Localize.Get.
		return Localize.Get( key, objs );
	}

	// 現在エリアが一番最初のチュートリアルの有効化判定
	public static bool IsTutorialArea(int areaId)
	{
		// Any id below 10 counts, including negatives. For example, 9 gives true and 10 gives
		// false.
		return (areaId < 10);
	}

	/// レアリティによってアイコンのデザインを変更したいので、himeIdをレアリティtypeに変換して返す
	/// 姫ID指定
	public static ItemVisualType GetVisualTypeByRarelity(int himeId)
	{
		// Looks up the hime's rarity through DataManager. If GetHimeInformation returns null for
		// an unknown id, reading .rare throws NullReferenceException.
		return GetVisualTypeByRarelity(DataManager.GetHimeInformation(himeId).rare);
	}

	/// レアリティによってアイコンのデザインを変更したいので、レアリティtypeを変換して返す
	public static ItemVisualType GetVisualTypeByRarelity(RarelityType rare)
	{
		// Maps each letter group to one crystal tag, whatever the stage: N→C1, R→C2, HR→C3, SR→C4.
		// NONE and unnamed values give ItemVisualType.NONE.
		ItemVisualType ret = ItemVisualType.NONE;
		switch( rare )
		{
		case RarelityType.N1: ret = ItemVisualType.C1;break;
		case RarelityType.N2: ret = ItemVisualType.C1;break;
		case RarelityType.N3: ret = ItemVisualType.C1;break;

		case RarelityType.R1: ret = ItemVisualType.C2;break;
		case RarelityType.R2: ret = ItemVisualType.C2;break;
		case RarelityType.R3: ret = ItemVisualType.C2;break;
				
		case RarelityType.HR1: ret = ItemVisualType.C3;break;
		case RarelityType.HR2: ret = ItemVisualType.C3;break;
		case RarelityType.HR3: ret = ItemVisualType.C3;break;
				
		case RarelityType.SR1: ret = ItemVisualType.C4;break;
		case RarelityType.SR2: ret = ItemVisualType.C4;break;
		case RarelityType.SR3: ret = ItemVisualType.C4;break;
		}
		return ret;
	}

	//省略名.
	public static string GetSENameByCrystalType( ItemVisualType type )
	{ string se_name = string.Empty;
		// C1 and C2 share "rare", C3 gives "hrare" and C4 gives "srare". NONE and every
		// non-crystal tag give an empty string.
		switch(type)
		{
			case GameDefine.ItemVisualType.C1: se_name = "rare";  break;
			case GameDefine.ItemVisualType.C2: se_name = "rare";  break;
			case GameDefine.ItemVisualType.C3: se_name = "hrare"; break;
			case GameDefine.ItemVisualType.C4: se_name = "srare"; break;
		}
		return se_name;
	}

	/// <summary>
	/// HIME and LEAGUE_ITEM_SPECIAL pick their sprite from item.id; every other type is decided by
	/// type alone through GetItemTypeSpriteName.
	/// </summary>
	public static string GetItemDataSpriteName( ItemData item )
	{
		string sp_name = "NOT DEFINE";
		if( item.type==ItemType.HIME )
		{
			// item.id is read as a hime id, and the sprite name is built from the enum member's
			// name. For example, an SR-group hime gives "icon_crystal_C4", so renaming C1 to C4
			// renames the sprites looked up.
			sp_name = "icon_crystal_"+GetVisualTypeByRarelity(item.id).ToString();
		}
		else if( item.type == ItemType.LEAGUE_ITEM_SPECIAL )
		{
			switch( item.id )
			{
			// Ids 6, 7 and 8 pick ticket sprites 1 to 3; any other id reuses sprite 1.
			case 6: sp_name = "icon_ticket_sp_1";break;
			case 7: sp_name = "icon_ticket_sp_2";break;
			case 8: sp_name = "icon_ticket_sp_3";break;
			default: sp_name = "icon_ticket_sp_1";break;
			}
		}
		else
		{
			sp_name = GetItemTypeSpriteName( item.type );
		}
		return sp_name ;
	}

	/// <summary>
	/// HIME, LEAGUE_ITEM_SPECIAL and every type without a case return NULL_SPRITE_NAME. Callers
	/// that need the hime crystal or a special ticket sprite go through GetItemDataSpriteName,
	/// which handles those two by id.
	/// </summary>
	public static string GetItemTypeSpriteName( ItemType type )
	{
		string sp_name = "NOT DEFINE";
		switch (type)
		{
			case GameDefine.ItemType.POINT:	sp_name="shop_icon_medal";break;
			case GameDefine.ItemType.REAL_MONEY:	sp_name="shop_icon_star";break;
			case GameDefine.ItemType.RANKING_POINT_UP:	sp_name="shop_icon_perfume";break;
			case GameDefine.ItemType.MOON_PIECE:	sp_name="shop_icon_moon";break;
			case GameDefine.ItemType.GAME_MONEY:	sp_name="shop_icon_kero";break;
			case GameDefine.ItemType.LEAGUE_ITEM:	sp_name="icon_ticket";break;
			// This case has no body of its own and shares the default branch.
			case GameDefine.ItemType.LEAGUE_ITEM_SPECIAL: 
			default: sp_name = NULL_SPRITE_NAME; break;
		}
		return sp_name;
	}

	/// <summary>
	/// Returns null or empty input unchanged, so null stays null. Otherwise it copies the string
	/// character by character into a new one.
	/// </summary>
	public static string RemoveSurrogateString(string val)
	{
		if( string.IsNullOrEmpty (val) ) return val;
		StringBuilder builder = new StringBuilder ();
		for (int i = 0; i < val.Length; i++)
		{
			// Char.IsSurrogate is true for both halves of a pair, so a character above U+FFFF,
			// such as most emoji, is removed whole. For example, "a" + emoji + "b" becomes "ab".
			// Unpaired halves are removed too.
			if( Char.IsSurrogate( val[i] ) )continue;
			builder.Append (val[i]);
		}
		return builder.ToString ();
	}

	public static string GAME_ID{get{ return "uh"; } }
	public static string ENV{get{ return "Official"; } }

	// GrowthPush.
	public static int GROWTH_PUSH_APPID { get{ return 0; } }
	public static string GROWTH_PUSH_SECRET { get{ return "YOUR_GROWTH_PUSH_SECRET"; } }
	public static string GROWTH_PUSH_SENDERID { get{ return "YOUR_GCM_SENDER_ID"; } }

	/// <summary>
	/// Folds the result variants into share ids. Any variant with a crown gives 1, no-continue
	/// alone gives 2, and a score update, with or without no-continue, gives 3.
	/// </summary>
	public static int GetShareIdFromShareDisplay( ShareDisplay display ){
		switch( display )
		{
		case ShareDisplay.RESULT_CROWN:
		case ShareDisplay.RESULT_CROWN_AND_NO_CONTINUE:
		case ShareDisplay.RESULT_CROWN_AND_SCORE_UPDATE:
		// The crown outranks the other two conditions: a crown with no-continue and a score update
		// still gives 1.
		case ShareDisplay.RESULT_CROWN_AND_NO_CONTINUE_AND_SCORE_UPDATE: return 1;
		case ShareDisplay.RESULT_NO_CONTINUE: return 2;
		case ShareDisplay.RESULT_SCORE_UPDATE:
		case ShareDisplay.RESULT_NO_CONTINUE_AND_SCORE_UPDATE: return 3;
		case ShareDisplay.RESULT_DISPLAY: return 4;
		case ShareDisplay.QUEST_COST_INSUFFICIENT: return 5;
		case ShareDisplay.MONEY_GACHA_EXECUTE: return 6;
		case ShareDisplay.POINT_GACHA_EXECUTE: return 7;
		// Enhance and evolution share id 8.
		case ShareDisplay.PARTY_ENHANCE:
		case ShareDisplay.PARTY_EVOLUTION: return 8;
		case ShareDisplay.PARTY_ENCYCLOPEDIA: return 9;
		case ShareDisplay.INGAME_CONTINUE: return 10;
		}
		// Among named members, only NONE reaches this line. MAX equals QUEST_COST_INSUFFICIENT, so
		// it returns 5 above.
		return 0;
	}	

	/// <summary>
	/// Unpacks the item's type, count, id and abilities into the full overload.
	/// </summary>
	public static string GetItemName(ItemData item, bool himeFullNameOnly=false ) {
		return GetItemName( item.type, item.num, item.id, himeFullNameOnly, item.abilities);
	}
	
	public static string GetItemName(ItemType itemType, int itemNum, int itemId=0, bool himeFullNameOnly=false,List<HimeAbilityInfo> abilities=null ) {
		// "NOT DEFINE" is returned for types with no case (such as NONE, RECOVER or TOWER_ITEM),
		// for HIME with id 0, and for LEAGUE_ITEM_SPECIAL when the master item is missing.
		string item_name = "NOT DEFINE";
		switch( itemType ) {
		case ItemType.GAME_MONEY:
			item_name = Localize.Get( "post_gamemoney", itemNum );
			break;
		case ItemType.HIME:
			if( itemId != 0 ) {
				// The hime's words come from a HimeWork built with the given abilities, so the
				// ability-evolution name below can depend on them.
				HimeWork himee = new HimeWork( itemId, HimeWork.IdType.HIME, abilities );
				if ( himee == null) {
					break;
				}

				if( himeFullNameOnly==true )
				{
					// With himeFullNameOnly, an AmourAbilityEvo hime that has an ability is named
					// by degree plus its first ability's name; every other hime gets only its full
					// name.
					if( HimeInfo.GetHimeCategoryTypeWithHimeId( itemId ) == HimeInfo.HimeCategoryType.AmourAbilityEvo && himee.hasAbility==true  )
					{
						item_name = Localize.Get( "post_princess_ability_ev", himee.GetHimeWord( HimeWordType.DEGREE ),  himee.AbilityInfoList[0].name );
					}
					else
					{
						item_name = himee.GetHimeWord( HimeWordType.FULL_NAME);
					}
				}
				else
				{
					// Without himeFullNameOnly, the name combines degree and full name through the
					// "post_princess" format.
					item_name = Localize.Get( "post_princess", himee.GetHimeWord( HimeWordType.DEGREE ), himee.GetHimeWord( HimeWordType.FULL_NAME) );
				}

				// Counts of 2 or more wrap the name once more with the count. For example, 3 gives
				// "post_moon_princess" filled with the name and 3, while 0 or 1 leave the name as
				// it is.
				if( itemNum >= 2 )
				{
					item_name = Localize.Get( "post_moon_princess",item_name, itemNum );	
				}
			}
			break;
		case ItemType.POINT:
			item_name = Localize.Get( "post_point", itemNum );
			break;
		case ItemType.REAL_MONEY:
			item_name = Localize.Get( "post_realmoney", itemNum );
			break;	
		case ItemType.RANKING_POINT_UP:
			item_name = Localize.Get( "post_ranking_point_up", itemNum );
			break;
		case ItemType.MOON_PIECE:
			item_name = Localize.Get( "post_moon_piece", itemNum );
			break;	
		case ItemType.LEAGUE_ITEM:
			item_name = Localize.Get( "post_league_item", itemNum );
			break;	
		case ItemType.LEAGUE_ITEM_SPECIAL:
			// Uses the master item's name. An id with no master entry leaves "NOT DEFINE".
			MasterItemData masterItem = DataManager.GetMasterItemData( itemId );
			if( masterItem != null ) item_name = Localize.Get( "post_league_item_special",masterItem.name, itemNum );
			break;
		}
		return item_name;
	}
	/// <summary>
	/// Parses the same way as ItemTypeWithString, but a failure logs a warning instead of an error.
	/// </summary>
	public static ItemType GetItemType(string str) {
		try {
			return (ItemType)System.Enum.Parse(typeof(ItemType), str);
		}
		catch {
			Debug.LogWarning( "GameDefine:GetItemType - nothing Type!:" + str );
			return ItemType.NONE;
		}
	}

	/// <summary>
	/// A parse failure gives NORMAL, not NONE, and logs only a warning.
	/// </summary>
	public static EvolutionType EvolutionTypeWithString( string type )
	{
		try {
			return (EvolutionType)System.Enum.Parse(typeof(EvolutionType), type);
		}catch {
			Debug.LogWarning( "GameDefine:GetEvolutionType Enum.Parse Error : " + type );
			return EvolutionType.NORMAL;
		}
	}

	/// <summary>
	/// An unknown name logs an error and gives NONE.
	/// </summary>
	public static HimeWordType HimeWordTypeWithString(string type)
	{
		try
		{
			return (HimeWordType)System.Enum.Parse(typeof(HimeWordType), type);
		}
		catch
		{
			Debug.LogError("GameDefine.HimeWordType Enum.Parse Error : " + type);
			return HimeWordType.NONE;
		}
	}
	/// <summary>
	/// An unknown name logs a warning and gives NONE.
	/// </summary>
	public static BannerDrawType BannerDrawWithString(string type )
	{
		try {
			return (BannerDrawType)System.Enum.Parse(typeof(BannerDrawType), type);
		}catch {
			Debug.LogWarning( "GameDefine.BannerDrawType Enum.Parse Error : " + type );
			return BannerDrawType.NONE;
		}
	}
	public static QuestBaseState QuestBaseStateWithString( string type ){
		try {
			return (QuestBaseState)System.Enum.Parse(typeof(QuestBaseState), type);
		}catch {
			Debug.LogError( "GameDefine.QuestBaseState Enum.Parse Error : " + type );
			return QuestBaseState.NONE;
		}
	}

	/// <summary>
	/// An unknown name logs an error and gives NONE.
	/// </summary>
	public static QuestAreaExtraConditionType QuestAreaExtraConditionTypeWithString( string type )
	{
		try {
			return (QuestAreaExtraConditionType)System.Enum.Parse(typeof(QuestAreaExtraConditionType), type);
		}catch {
			Debug.LogError( "GameDefine.QuestAreaExtraConditionType Enum.Parse Error : " + type );
			return QuestAreaExtraConditionType.NONE;
		}
	}
	
	/// <summary>
	/// Falls back to NORMAL, since QuestType has no NONE member.
	/// </summary>
	public static QuestType QuestTypeWithString( string type )
	{
		try {
			return (QuestType)System.Enum.Parse(typeof(QuestType), type);
		}catch {
			Debug.LogError( "GameDefine.QuestType Enum.Parse Error : " + type );
			return QuestType.NORMAL;
		}
	}
	
	/// <summary>
	/// An unknown name logs an error and gives NONE.
	/// </summary>
	public static QuestAreaType QuestAreaTypeWithString( string type )
	{
		try {
			return (QuestAreaType)System.Enum.Parse(typeof(QuestAreaType), type);
		}catch {
			Debug.LogError( "GameDefine.QuestAreaType Enum.Parse Error : " + type );
			return QuestAreaType.NONE;
		}
	}

	/// <summary>
	/// Falls back to NORMAL, since QuestFloorType has no zero or NONE member.
	/// </summary>
	public static QuestFloorType QuestFloorTypeWithString( string type )
	{
		try {
			return (QuestFloorType)System.Enum.Parse(typeof(QuestFloorType), type);
		}catch {
			Debug.LogError( "GameDefine.QuestFloorType Enum.Parse Error : " + type );
			return QuestFloorType.NORMAL;
		}
	}

	/// <summary>
	/// Falls back to NONE, which is 7 in this enum, not 0.
	/// </summary>
	public static BattleObjType battleObjTypeWithString( string type )
	{
		try {
			return (BattleObjType)System.Enum.Parse(typeof(BattleObjType), type);
		}catch {
			Debug.LogError( "GameDefine.BattleObjType Enum.Parse Error : " + type );
			return BattleObjType.NONE;
		}
	}

	/// <summary>
	/// Falls back to None, which is 0.
	/// </summary>
	public static HimeSkillType HimeSkillTypeWithString( string type ){
		try {
			return (HimeSkillType)System.Enum.Parse(typeof(HimeSkillType), type);
		}catch {
			Debug.LogError( "GameDefine.HimeSkillType Enum.Parse Error : " + type );
			return HimeSkillType.None;
		}
	}


	/// <summary>
	/// Falls back to None, which is 0.
	/// </summary>
	public static EnemySkillType EnemySkillTypeWithString( string type ){
		try {
			return (EnemySkillType)System.Enum.Parse(typeof(EnemySkillType), type);
		}catch {
			Debug.LogError( "GameDefine.EnemySkillType Enum.Parse Error : " + type );
			return EnemySkillType.None;
		}
	}

	// 姫の能力タイプ
	public enum AbilityType
	{
		// 異常状態.
		Sleep = 0,
		/// <summary>
		/// Sleep is 0, and None and NULL come last, so default(AbilityType) is Sleep, not None.
		/// UnusualStatusNormalLast and UnusualStatusLast are ordinary members; GetAbilitySprite
		/// gives both the blank icon.
		/// </summary>
		Palsy,
		DefenceDown,
		AttackTurnResetOnce,
		STRDown,
		Fascinate,
		AttackTurnAddOnce,
		Poison,
		Blind,
		UnusualStatusNormalLast,
		SleepPlus,
		PalsyPlus,
		DefenceDownPlus,
		AttackTurnResetOncePlus,
		STRDownPlus,
		FascinatePlus,
		AttackTurnAddOncePlus,
		PoisonPlus,
		BlindPlus,
		Grimreaper,
		PoisonAntiWind,
		Freeze,
		DeathAntiWater,
		OneHPRecover50,
		UnusualStatusLast,
		// 特殊.
		FirstAttack,
		BackAttack,
		JumpAttack,
		DisableDefence,
		Speed,
		AttackTime,
		PluralAttack,
		BossKiller,
		// アップ.
		StatusHP,
		StatusSTR,
		StatusAttribute,
		StatusDefence,
		StatusRecover,
		// 属性.
		AttributeFirePlus,
		AttributeWaterPlus,
		AttributeWindPlus,
		AttributeLightPlus,
		AttributeDarkPlus,
		// 属性タイプ.
		TypeStar,
		TypeMoon,
		TypeSun,
		TypeLightning,
		TypeSky,
		TypeLand,
		// アイテム関連.
		ItemArthurProof,
		ItemDragon,
		ItemBeast,
		ItemMelons,
		ItemLegs,
		ItemGlasses,
		// スペシャル.
		SpecialEngagement,
		SpecialLoveMaxUp,
		SpecialLoveUp,
		UpSpeed,
		UpAttackTime,
		UpAttribute,
		UpPluralAttack,
		UpBossKiller,
		/// <summary>
		/// None takes whatever number follows UpBossKiller, so its value changes whenever a member
		/// is inserted above it.
		/// </summary>
		None,
		NULL,
	};

	// 属性強化特性の段階.
	public enum HaveAbilityPow
	{
		/// <summary>
		/// Values run 0 to 3 in declaration order.
		/// </summary>
		LightPlus1,
		LightPlus2,
		LightPlus3,
		LightPlus4,
	};

	/// <summary>
	/// An unknown name logs an error and gives None.
	/// </summary>
	public static AbilityType AbilityTypeWithString(string type)
	{
		try {
			return (AbilityType)System.Enum.Parse(typeof(AbilityType), type);
		}catch {
			Debug.LogError( "GameDefine.AbilityType Enum.Parse Error : " + type );
			return AbilityType.None;
		}
	}

	// 姫たらし/姫たらしプラスの判定区間も判定を持たせておきたいので、まずは専用のタイプを作成する
	// グループ専用のタイプを作り、異常状態グループタイプの姫たらしは姫たらしグループタイプに変換する
	public enum AbilityGroupType
	{
		/// <summary>
		/// Values count from NONE 0 to LOVE_LIMIT_OVER 10 in declaration order.
		/// </summary>
		NONE = 0,
		UNUSUAL_STATUS,
		UNUSUAL_STATUS_PLUS,
		SUPPORT_SKILL,
		STATUS_UP,
		ATTIBUTE_PLUS,
		SPECIAL,
		SUB_TYPE,				// 姫たらし
		SUB_TYPE_PLUS,			// 姫たらしプラス
		SPECIAL_ITEM,			// 特殊アイテムドロップ倍率アップ
		LOVE_LIMIT_OVER,		// LV系
	};
	/// <summary>
	/// An unknown name logs an error and gives NONE.
	/// </summary>
	public static AbilityGroupType AbilityGroupTypeWithString(string type )
	{
		try {
			return (AbilityGroupType)System.Enum.Parse(typeof(AbilityGroupType), type);
		}catch {
			Debug.LogError( "GameDefine.AbilityGroupType Enum.Parse Error : " + type );
			return AbilityGroupType.NONE;
		}
	}

	/// <summary>
	/// Parses the group name first. An unknown name logs an error and ends up with the NONE text
	/// through the first case.
	/// </summary>
	public static string GetAbilityGroupText(string group )
	{	AbilityGroupType type = AbilityGroupTypeWithString( group ); 
		switch( type ) 
		{ case AbilityGroupType.NONE:			    	return Localization.Get("ability_group_None")			;
			case AbilityGroupType.UNUSUAL_STATUS:       return Localization.Get("ability_group_UnusualStatus")		;	
			case AbilityGroupType.UNUSUAL_STATUS_PLUS:   return Localization.Get("ability_group_UnusualStatusPlus")	;
			case AbilityGroupType.SUPPORT_SKILL:       	return Localization.Get("ability_group_SupportSkill")		;
			case AbilityGroupType.STATUS_UP:          	return Localization.Get("ability_group_StatusUp")			;  
			case AbilityGroupType.ATTIBUTE_PLUS:      	return Localization.Get("ability_group_AttibutePlus")		;
			case AbilityGroupType.SPECIAL:            	return Localization.Get("ability_group_Special")	    	;
			case AbilityGroupType.SUB_TYPE:           	return Localization.Get("ability_group_SubType")	     	;
			case AbilityGroupType.SUB_TYPE_PLUS:      	return Localization.Get("ability_group_SubTypePlus")	    ;
			case AbilityGroupType.SPECIAL_ITEM:     	return Localization.Get("ability_group_SpecialItem")	    ;
			case AbilityGroupType.LOVE_LIMIT_OVER:         return Localization.Get("ability_group_LoveLimitOver")    ;
		}
		// Reached only by numeric strings that parse to a value with no member, which also get the
		// NONE text.
		return Localization.Get("ability_group_None");
	}

	// 姫能力情報から能力タイプを取得.
	public static AbilityType GetAbilityType( HimeAbilityInfo himeAbility ){
		// Returns None for a null ability or a null type. Unlike AbilityTypeWithString, it logs
		// nothing.
		AbilityType type = AbilityType.None;
		// With a string, Enum.IsDefined checks for an exact, case-sensitive member name. A numeric
		// string such as "3" is not a name, so it gives None here, even though Enum.Parse would
		// have accepted it.
		if( himeAbility!=null && himeAbility.type !=null && System.Enum.IsDefined( typeof(AbilityType), himeAbility.type ) ){
			type = AbilityTypeWithString( himeAbility.type );
		}
		return type;
	}

	// 姫の能力アイコン取得
	public static string GetAbilitySprite(AbilityType type)
	{
		// Maps each ability to its 128-pixel icon sprite name.
		switch(type)
		{
		// 異常状態.
		case AbilityType.None: 			return "ability-blank";
		case AbilityType.Sleep: 		return "icon128_nemuri";
		case AbilityType.Palsy: 		return "icon128_mahi";
		case AbilityType.DefenceDown:	return "icon128_boroboro-";
		case AbilityType.AttackTurnResetOnce: return "icon128_dowasure";
		case AbilityType.STRDown: 		return "icon128_daturyoku";
		case AbilityType.Fascinate: 	return "icon128_miryou";
		case AbilityType.AttackTurnAddOnce: return "icon128_surou";
		case AbilityType.Poison: 		return "icon128_doku";
		case AbilityType.Blind: 		return "icon128_kurayami";
		case AbilityType.SleepPlus: 	return "icon128_nemuri_k";
		case AbilityType.PalsyPlus: 	return "icon128_mahi_k";
		case AbilityType.DefenceDownPlus: return "icon128_boroboro_k";
		case AbilityType.AttackTurnResetOncePlus: return "icon128_dowasure_k";
		case AbilityType.STRDownPlus: 	return "icon128_daturyoku_k";
		case AbilityType.FascinatePlus: return "icon128_miryou_k";
		case AbilityType.AttackTurnAddOncePlus: return "icon128_surou_k";
		case AbilityType.PoisonPlus: 	return "icon128_doku_k";
		case AbilityType.BlindPlus: 	return "icon128_kurayami_k";
		case AbilityType.Grimreaper: 	return "ability_grimreaper_icon";
		// These four abilities have no icon of their own and share the blank sprite with None.
		case AbilityType.PoisonAntiWind:
		case AbilityType.Freeze:
		case AbilityType.DeathAntiWater:
		case AbilityType.OneHPRecover50: return "ability-blank";

		// 特殊.
		case AbilityType.FirstAttack:	return "icon128_first";
		case AbilityType.BackAttack:	return "icon128_back";
		case AbilityType.JumpAttack:	return "icon128_jump";
		case AbilityType.DisableDefence:return "icon128_bougyomushi";
		case AbilityType.Speed: 		return "icon128_sokudoup";
		case AbilityType.AttackTime:	return "icon128_jikan";
		case AbilityType.PluralAttack:	return "icon128_hukusuukai";
		case AbilityType.BossKiller:	return "icon128_bosskira";
		// アップ.
		case AbilityType.StatusHP:		return "icon128_hpup";
		case AbilityType.StatusSTR:		return "icon128_strup";
		case AbilityType.StatusAttribute: return "icon128_zokuseikouka";
		case AbilityType.StatusDefence:	return "icon128_defup";
		case AbilityType.StatusRecover:	return "icon128_hpautoup";
		// 属性.
		case AbilityType.AttributeFirePlus:	return "icon128_hiup";
		case AbilityType.AttributeWaterPlus:return "icon128_mizuup";
		case AbilityType.AttributeWindPlus:	return "icon128_kazeup";
		case AbilityType.AttributeLightPlus:return "icon128_hikariup";
		case AbilityType.AttributeDarkPlus:	return "icon128_yamiup";
		// 属性タイプ.
		case AbilityType.TypeStar:			return "icon128_startype";
		case AbilityType.TypeMoon:			return "icon128_moontype";
		case AbilityType.TypeSun:			return "icon128_suntype";
		case AbilityType.TypeLightning:		return "icon128_kaminaritype";
		case AbilityType.TypeSky:			return "icon128_skytype";
		case AbilityType.TypeLand:			return "icon128_landtype";
		// アイテム関連.
		case AbilityType.ItemArthurProof:	return "icon128_eiyuuoo";
		case AbilityType.ItemDragon:		return "icon128_dragontribe";
		case AbilityType.ItemBeast:			return "icon128_nikukyu";
		case AbilityType.ItemMelons:		return "icon128_tawawa";
		case AbilityType.ItemLegs:			return "icon128_zettai";
		case AbilityType.ItemGlasses:		return "icon128_chishiki";
		// スペシャル.
		case AbilityType.SpecialEngagement:	return "icon128_kekkonyubiwa";
		case AbilityType.SpecialLoveMaxUp:	return "icon128_lovemaxup";
		case AbilityType.SpecialLoveUp:		return "icon128_loveup";
		case AbilityType.UpSpeed:		return "ability_upspeed_icon";
		case AbilityType.UpAttackTime:		return "ability_upattacktime_icon";
		case AbilityType.UpAttribute:		return "ability_upattribute_icon";
		case AbilityType.UpPluralAttack:	return "ability_uppluralattack_icon";
		case AbilityType.UpBossKiller:	return "ability_upbosskiller_icon";
		}
		// Reached by UnusualStatusNormalLast, UnusualStatusLast, NULL and any unnamed value, which
		// all get the blank sprite.
		return "ability-blank";
	}

    /// <summary>
    /// パーティ情報画面でのバナースプライト名取得
    /// </summary>
    /// <param name="areaBonusType"></param>
    /// <returns></returns>
    public static string GetAreaBonusSpriteName(QuestAreaBonusType areaBonusType)
    {
        // Each bonus with a plate maps to one sprite name. NONE, the tower bonuses and unnamed
        // values fall to NULL_SPRITE_NAME.
        switch (areaBonusType)
        {
            case QuestAreaBonusType.COST_HALF:
                return "stage_plate_yarukihalf";
            case QuestAreaBonusType.GET_RATE:
                return "stage_plate_crystal150";
            case QuestAreaBonusType.MONEY_GET_PLUS:
                return "stage_plate_kero150";
            case QuestAreaBonusType.EXP_PLUS:
                return "stage_plate_princeexp150";
            case QuestAreaBonusType.LOVE_UP:
                return "stage_plate_loveup";
            case QuestAreaBonusType.LOVE_MAX_UP:
                return "stage_plate_lovemaxup";
            case QuestAreaBonusType.RARE_BOSS_UP:
                return "stage_plate_rareBossup";
            case QuestAreaBonusType.LEAGUE_EVENT_ITEM_UP:
                return "stage_plate_event_point_up";
            case QuestAreaBonusType.NONE:
            default:
                return NULL_SPRITE_NAME;
        }
    }

	public static string SHABI_APP_CODE { get { return "uchihime"; } }
	public static string SHABI_API_KEY { get { return "YOUR_SHABI_API_KEY"; } }
	public static string URL_SCHEME { get { return "YOUR_URL_SCHEME"; } }

	// 誕生日デフォルト年
	public static string BIRTHDAY_DAFAULT_YEAR{ get{ return "1994"; } }
	/// <summary>
	/// Both birthday defaults are strings, not numbers.
	/// </summary>
	public static string BIRTHDAY_DEFAULT_MONTH{ get{ return "1"; } }

	//// LTVゴール送信用ID
	// ユーザ登録完了
	public static int FOX_LTV_USER_REGIST{ get{ return 3813; } }
	// チュートリアルOP終了
	public static int FOX_LTV_TUTORIAL_END{ get{ return 3812; } }
	// 課金(ユーザー毎1人1回)
	public static int FOX_LTV_PURCHASE{ get{ return 3814; } }

	/// <summary>
	/// An unknown name logs an error and gives None.
	/// </summary>
	public static MonsterSkillDisplayType MonsterSkillDisplayTypeWithString( string type )
	{
		try {
			return (MonsterSkillDisplayType)System.Enum.Parse(typeof(MonsterSkillDisplayType), type);
		}catch {
			Debug.LogError( "GameDefine.MonsterSkillDisplayType Enum.Parse Error : " + type );
			return MonsterSkillDisplayType.None;
		}
	}
	/// <summary>
	/// An unknown name logs an error and gives None.
	/// </summary>
	public static MonsterSkillMotionTimingType MonsterSkillMotionTimingTypeWithString( string type )
	{
		try {
			return (MonsterSkillMotionTimingType)System.Enum.Parse(typeof(MonsterSkillMotionTimingType), type);
		}catch {
			Debug.LogError( "GameDefine.MonsterSkillMotionTimingType Enum.Parse Error : " + type );
			return MonsterSkillMotionTimingType.None;
		}
	}

#region API定義系Enumと定義

	// 回数課金.
	public enum InAppType
	{
		/// <summary>
		/// None is 0, so a zero-initialized value reads as None.
		/// </summary>
		None = 0,
		Beginner,
		TimeSale,
	};

	/// <summary>
	/// An unknown name logs an error and gives None.
	/// </summary>
	public static InAppType InAppTypeWithString(string type)
	{
		try {
			return (InAppType)System.Enum.Parse(typeof(InAppType), type);
		}catch {
			Debug.LogError( "GameDefine.InAppType Enum.Parse Error : " + type );
			return InAppType.None;
		}
	}
	
	// ガチャタイプ
	public static DailyGachaType DailyGachaTypeWithString(string type )
	{
		// An unknown name logs an error and gives NONE.
		try {
			return (DailyGachaType)System.Enum.Parse(typeof(DailyGachaType), type);
		}catch {
			Debug.LogError( "GameDefine.DailyGachaType Enum.Parse Error : " + type );
			return DailyGachaType.NONE;
		}
	}
	
	public static DailyGachaConditionType DailyGachaConditionTypeWithString( string type )
	{
		// An unknown name logs an error and gives NONE.
		try {
			return (DailyGachaConditionType)System.Enum.Parse(typeof(DailyGachaConditionType), type);
		}catch {
			Debug.LogError( "GameDefine.DailyGachaConditionType Enum.Parse Error : " + type );
			return DailyGachaConditionType.NONE;
		}
	}
	
	public static DailyGachaSheetConditionType DailyGachaSheetConditionTypeWithString( string type )
	{
		try 
		{
			return (DailyGachaSheetConditionType)System.Enum.Parse(typeof(DailyGachaSheetConditionType), type);
		}
		catch 
		{
			// Falls back to STOP with no log, unlike the other parsers here.
			return DailyGachaSheetConditionType.STOP;
		}
	}
	
	public static DailyGachaGroupType DailyGachaGroupTypeWithString( string type )
	{
		// An unknown name logs an error and gives NONE.
		try {
			return (DailyGachaGroupType)System.Enum.Parse(typeof(DailyGachaGroupType), type);
		}catch {
			Debug.LogError( "GameDefine.DailyGachaGroupType Enum.Parse Error : " + type );
			return DailyGachaGroupType.NONE;
		}
	}
	
	public static MissionVisualType MissionVisualTypeWithString( string type )
	{
		// An unknown name logs an error and gives NONE.
		try {
			return (MissionVisualType)System.Enum.Parse(typeof(MissionVisualType), type);
		}catch {
			Debug.LogError( "GameDefine.MissionVisualType Enum.Parse Error : " + type );
			return MissionVisualType.NONE;
		}
	}
	public static MissionConditionType MissionConditionTypeWithString( string type )
	{
		// An unknown name logs an error and gives NONE.
		try {
			return (MissionConditionType)System.Enum.Parse(typeof(MissionConditionType), type);
		}catch {
			Debug.LogError( "GameDefine.MissionConditionType Enum.Parse Error : " + type );
			return MissionConditionType.NONE;
		}
	}
	public static MissionHistoryStatusType MissionHistoryStatusTypeWithString( string type )
	{
		// An unknown name logs an error and gives NONE.
		try {
			return (MissionHistoryStatusType)System.Enum.Parse(typeof(MissionHistoryStatusType), type);
		}catch {
			Debug.LogError( "GameDefine.MissionHistoryStatusType Enum.Parse Error : " + type );
			return MissionHistoryStatusType.NONE;
		}
	}
	
	public static QuestStageHighRankType QuestStageHighRankTypeWithString( string type )
	{
		// An unknown name logs an error and gives NONE. Both IntWithQuestStageHighRankType
		// overloads rely on this NONE to score such input as 0.
		try {
			return (QuestStageHighRankType)System.Enum.Parse(typeof(QuestStageHighRankType), type);
		}catch {
			Debug.LogError( "GameDefine.QuestStageHighRankType Enum.Parse Error : " + type );
			return QuestStageHighRankType.NONE;
		}
	}

	// イベントタイプ
	// 汎用補填用にも使わせるのでNONEは追加しておく
	public enum EventType
	{
		/// <summary>
		/// NONE is declared first, so it is 0 and also the zero default.
		/// </summary>
		NONE,
		RANKING,				// ハニメランキング
		TOWER,					// ハニメタワー
		LEAGUE,					// リーグ
		LEAGUE_EVENT,			// リーグイベント
	};
	public static EventType EventTypeWithString(string type )
	{
		// An unknown name logs an error and gives NONE.
		try {
			return (EventType)System.Enum.Parse(typeof(EventType), type);
		}catch {
			Debug.LogError( "GameDefine.EventType Enum.Parse Error : " + type );
			return EventType.NONE;
		}
	}

#endregion


	//Leagueメッセージのタイプ.
	public enum LeagueMessageType { NONE=0, NORMAL, PLUS, MINUS, }
	/// <summary>
	/// An unknown name logs an error and gives NONE, which is 0.
	/// </summary>
	public static LeagueMessageType LeagueMessageTypeWithString(string type ){
		try {
			return (LeagueMessageType)System.Enum.Parse(typeof(LeagueMessageType), type);
		}
		catch {
			Debug.LogError( "GameDefine.LeagueMessageType Enum.Parse Error : " + type );
			return LeagueMessageType.NONE;
		}

	}

}
