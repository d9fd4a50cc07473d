/*
 * Answers in-battle questions for the rest of the game: attribute matchups and their bonus ratios,
 * display strings for attributes and rarity, skill-group blocking, boss and enemy tests, random
 * rolls, ability damage multipliers, status-ability duplicate filtering and tiered item counts. It
 * keeps almost no state of its own and reads the shared static GameCommonStatus fields and the
 * data held by GameInGameDataManager. AttributeAddBonus builds on AttributeCheckMultiply and
 * AbilityPlusBonus. GetAbilityInfoListWithDuplicateCheck builds on GetTypeListWithDuplicateCheck
 * and _IsDisplayAbility. DamageBonusRatio writes back to the ratio data by resetting the
 * first-attack bonus, so the number and order of its calls changes the results.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class InGameChecker {
    /// <summary>
    /// Keys are the enum names as strings, not the enum values, so a lookup must use ToString() of
    /// a HaveAbilityPow value; LightPlus1 to LightPlus4 map to 1 to 4.
    /// </summary>
    private static Dictionary<string, int> powDic = new Dictionary<string, int> () {
        { GameDefine.HaveAbilityPow.LightPlus1.ToString(), 1 },
        { GameDefine.HaveAbilityPow.LightPlus2.ToString(), 2 },
        { GameDefine.HaveAbilityPow.LightPlus3.ToString(), 3 },
        { GameDefine.HaveAbilityPow.LightPlus4.ToString(), 4 }
    };

    /// <summary>
    /// Selects which comparison IsPercentageCheck applies: EVEN for exact equality, UP for at
    /// least, DOWN for at most.
    /// </summary>
    public enum UpDown {
        EVEN,
        UP,
        DOWN
    }

    /// <summary>
    /// Returns the win rate, the lose rate or 1.0 for the player's attribute against the other.
    /// LIGHT and DARK each win against the other and never lose. WATER beats FIRE, FIRE beats WIND
    /// and WIND beats WATER, and each loses to the next one round that cycle. Same-attribute pairs,
    /// NORMAL and NONE all fall through to 1.0; for example, WATER against WIND gives the lose
    /// rate.
    /// </summary>
    public float AttributeCheckMultiply (GameDefine.AttributeType playerType, GameDefine.AttributeType otherType) {
        float num = 1.0f;

        switch (playerType) {
        case GameDefine.AttributeType.LIGHT:
            if (otherType == GameDefine.AttributeType.DARK) {
                num = GameDefine.GAME_WIN_ATTRIBUTE_RATE;
            }
            break;
        case GameDefine.AttributeType.DARK:
            if (otherType == GameDefine.AttributeType.LIGHT) {
                num = GameDefine.GAME_WIN_ATTRIBUTE_RATE;
            }
            break;
        case GameDefine.AttributeType.WATER:
            if (otherType == GameDefine.AttributeType.FIRE) {
                num = GameDefine.GAME_WIN_ATTRIBUTE_RATE;
            } else if (otherType == GameDefine.AttributeType.WIND) {
                num = GameDefine.GAME_LOSE_ATTRIBUTE_RATE;
            }
            break;
        case GameDefine.AttributeType.FIRE:
            if (otherType == GameDefine.AttributeType.WIND) {
                num = GameDefine.GAME_WIN_ATTRIBUTE_RATE;
            } else if (otherType == GameDefine.AttributeType.WATER) {
                num = GameDefine.GAME_LOSE_ATTRIBUTE_RATE;
            }
            break;
        case GameDefine.AttributeType.WIND:
            if (otherType == GameDefine.AttributeType.WATER) {
                num = GameDefine.GAME_WIN_ATTRIBUTE_RATE;
            } else if (otherType == GameDefine.AttributeType.FIRE) {
                num = GameDefine.GAME_LOSE_ATTRIBUTE_RATE;
            }
            break;
        }
        return num;
    }

    /// <summary>
    /// Uses the multiplier only as a sign against 1.0, not as a size. Advantage gives
    /// +(AttributeTotalAddRatio + per-attribute bonus), disadvantage gives the negative of that
    /// sum, and a neutral 1.0 gives 0. The bonus is fetched even when the result is neutral.
    /// </summary>
    public float AttributeAddBonus(GameDefine.AttributeType playerType, GameDefine.AttributeType otherType) {
        float num = 0.0f;
        var bonus = AbilityPlusBonus(playerType);
        var rate = AttributeCheckMultiply (playerType, otherType);
        if (rate > 1.0f) {
            num = DataRatio ().AttributeTotalAddRatio + bonus;
        } else if (rate < 1.0f) {
            num = (DataRatio ().AttributeTotalAddRatio + bonus) * -1.0f;
        }
        return num;
    }

    // 属性で強化される分を取得
    private float AbilityPlusBonus (GameDefine.AttributeType playerType) {
        var retRate = 0.0f;
        // Only the five elemental attributes have a per-attribute ratio; NORMAL, NONE and any
        // other value return 0.
        switch (playerType) {
        case GameDefine.AttributeType.LIGHT:
            retRate = DataRatio ().AttributeAbilityAddRatioLight;
            break;
        case GameDefine.AttributeType.DARK:
            retRate = DataRatio ().AttributeAbilityAddRatioDark;
            break;
        case GameDefine.AttributeType.FIRE:
            retRate = DataRatio ().AttributeAbilityAddRatioFire;
            break;
        case GameDefine.AttributeType.WATER:
            retRate = DataRatio ().AttributeAbilityAddRatioWater;
            break;
        case GameDefine.AttributeType.WIND:
            retRate = DataRatio ().AttributeAbilityAddRatioWind;
            break;
        }
        return retRate;
    }

	/// <summary>
	/// Returns the enum name for the five elements and "LIGHT" for everything else, such as NORMAL
	/// or NONE, so callers always get one of five strings.
	/// </summary>
	public string GetAttributeColorConvertString (GameDefine.AttributeType attribute) {
        // 各属性に合わせたもの
        string strAttribute = "LIGHT";
		switch(attribute) {
            case GameDefine.AttributeType.WIND:
			case GameDefine.AttributeType.WATER:
			case GameDefine.AttributeType.FIRE:
			case GameDefine.AttributeType.DARK:
			case GameDefine.AttributeType.LIGHT:
				strAttribute = attribute.ToString();
				break;
		}
        return strAttribute;
	}
    
    public string GetRarelityConvertString (GameDefine.RarelityType rarelity) {
        string strAttribute = rarelity.ToString();
        // Drops the final character of the enum name and keeps the rest only if it is N, R, HR or
        // SR; a name such as "HRx" becomes "HR", and anything else, including a one-character name
        // that leaves an empty string, becomes "N".
        string checkStr = strAttribute.Substring (0, strAttribute.Length - 1);
        switch (checkStr) {
        case "N":
        case "R":
        case "HR":
        case "SR":
            strAttribute = checkStr;
            break;
        default:
            strAttribute = "N";
            break;
        }
        return strAttribute;
    }

    /// <summary>
    /// Returns true as soon as any running skill-group entry shares at least one group type with
    /// targetSkillGroupList. If the target list is empty, or no entry is running, the result is
    /// false. The collection is read by integer index from 0 to Count-1, so every one of those
    /// indices must resolve to an entry.
    /// </summary>
    public bool SkillDisableCheck (List<GameSkillCommonData.SkillGroupType> targetSkillGroupList) {
        int listCount = GameCommonStatus.SkillGroupRunDic.Count;
        for (int i = 0; i < listCount; i++) {
            if (GameCommonStatus.SkillGroupRunDic [i].IsRun) {
                List<GameSkillCommonData.SkillGroupType> checkList = GameCommonStatus.SkillGroupRunDic [i].SkillGroupTypeList;
                foreach (GameSkillCommonData.SkillGroupType target in targetSkillGroupList) {
                    foreach (GameSkillCommonData.SkillGroupType check in checkList) {
                        // Logs every compared pair before testing it, so long lists produce one
                        // log line per comparison.
                        Debug.Log (InGameLogUtility.HimeSkill ("checkList " + check + " targetList " + target + " ==== " + (check == target)));
                        if (check == target) {
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }
    
    /// <summary>
    /// Unlike GetAttribute, NORMAL passes through unchanged here; any value outside the six listed
    /// becomes NONE and logs an error. The LIGHT initial value is always overwritten by the switch.
    /// </summary>
    public GameDefine.AttributeType GetEnemyAttribute (GameDefine.AttributeType att) {
        GameDefine.AttributeType res = GameDefine.AttributeType.LIGHT;
        switch (att) {
            case GameDefine.AttributeType.NORMAL:
            case GameDefine.AttributeType.WIND:
            case GameDefine.AttributeType.WATER:
            case GameDefine.AttributeType.FIRE:
            case GameDefine.AttributeType.DARK:
            case GameDefine.AttributeType.LIGHT:
                res = att;
                break;
            default:
                res = GameDefine.AttributeType.NONE;
                Debug.LogError("Enemy Attribute is Bad! " + att);
                break;
        }
        return res;
    }

    /// <summary>
    /// Never returns NORMAL or NONE: NORMAL maps to LIGHT silently, and unknown values also map to
    /// LIGHT but log an error, so callers can always index attribute-specific data.
    /// </summary>
    public GameDefine.AttributeType GetAttribute (GameDefine.AttributeType att) {
        GameDefine.AttributeType res = GameDefine.AttributeType.LIGHT;
        switch (att) {
            case GameDefine.AttributeType.WIND:
            case GameDefine.AttributeType.WATER:
            case GameDefine.AttributeType.FIRE:
            case GameDefine.AttributeType.DARK:
            case GameDefine.AttributeType.LIGHT:
                res = att;
                break;
            case GameDefine.AttributeType.NORMAL:
                res = GameDefine.AttributeType.LIGHT;
                break;
            default:
                res = GameDefine.AttributeType.LIGHT;
                Debug.LogError("Attribute is Bad! " + att);
                break;
        }
        return res;
    }

    public bool IsEnemyObject (GameBattleObjectBase enemy) {
        // Delegates entirely to the object's own IsMonster result; a null argument throws.
        return enemy.IsMonster ();
    }

    public bool IsBossObject (GameBattleObjectBase enemy) {
        // Compares exact runtime types, so a subclass of either boss class is not treated as a
        // boss.
        return enemy.GetType () == typeof(GameBattleObjectBoss) || enemy.GetType () == typeof(GameBattleObjectBossStrong);
    }
    
	public bool IsBossBattle() {
		// Reads the battle type twice; both BOSS and RARE_BOSS count as boss battles.
		return GameInGameDataManager.GetBattleType() == GameDefine.BattleType.BOSS 
                || GameInGameDataManager.GetBattleType() == GameDefine.BattleType.RARE_BOSS;
	}
    
    /// <summary>
    /// UnityEngine.Random.Range with float bounds can return either bound, so the roll lies between
    /// 0 and lotRandom inclusive. With the default 99 and checkTarget 50, true comes back about 50
    /// times in 99. A checkTarget above lotRandom is always true, and 0 or below is never true,
    /// because the test is a strict greater-than.
    /// </summary>
    public bool RandomCheck (float checkTarget, float lotRandom = 99.0f) {
        float rand = UnityEngine.Random.Range (0.0f, lotRandom);
        return checkTarget > rand;
    }

    // アビリティ効果でのダメージ倍率の調整
    public float DamageBonusRatio () {
        // Each bonus counts only if its ratio exceeds 1.0; jump and back bonuses also need the
        // matching player state. Bonuses are added, not multiplied, and floored at 1.0. For
        // example, jump 1.5 plus back 1.2 gives 2.7, and no active bonus gives max(1, 0) = 1.
        var jumpBonus = 0.0f;
        if (DataRatio ().JumpAttackDamageBonusRatio > 1.0f && GameCommonStatus.PlayerActionState == GameCommonStatus.GamePlayerActionState.JUMP) {
            jumpBonus = DataRatio ().JumpAttackDamageBonusRatio;
        }
        var backBonus = 0.0f;
        if (DataRatio ().BackAttackDamageBonusRatio > 1.0f && GameCommonStatus.PlayerAttackDirection == GameCommonStatus.GamePlayerAttackDirection.BACK) {
            backBonus = DataRatio ().BackAttackDamageBonusRatio;
        }
        var firstBonus = 0.0f;
        // The first-attack bonus is consumed: it is reset right after being read, so only the
        // first call after it is set includes it.
        if (DataRatio ().FirstAttackDamageBonusRatio > 1.0f) {
            firstBonus = DataRatio ().FirstAttackDamageBonusRatio;
            DataRatio ().ResetFirstAttackDamageBonusRatio ();
        }
        var retValue = Mathf.Max (1.0f, jumpBonus + backBonus + firstBonus);
        return retValue;
    }
    
    /// <summary>
    /// Reads from GetAbilityData rather than the DataRatio fields DamageBonusRatio uses, so these
    /// checks can disagree with the bonus actually applied.
    /// </summary>
    public bool IsJumpAttack () {
        return GameInGameDataManager.GetAbilityData ().GetJumpAttackRatio () > 1.0f &&
            GameCommonStatus.PlayerActionState == GameCommonStatus.GamePlayerActionState.JUMP;
    }
    
    public bool IsBackAttack () {
        return GameInGameDataManager.GetAbilityData ().GetBackAttackRatio () > 1.0f &&
            GameCommonStatus.PlayerAttackDirection == GameCommonStatus.GamePlayerAttackDirection.BACK;
    }

    /// <summary>
    /// Checks only the ratio, with no player-state condition, and is not affected by the reset done
    /// in DamageBonusRatio.
    /// </summary>
    public bool IsFirstAttack () {
        return GameInGameDataManager.GetAbilityData ().GetFirstAttackRatio () > 1.0f;
    }

    public bool IsBossKiller () {
        return GameInGameDataManager.GetAbilityData().GetAbilityBossKillerRatio() > 1.0f;
    }

    // 状態異常被りをチェック
    public List<GameDefine.AbilityType> GetTypeListWithDuplicateCheck (List<GameDefine.AbilityType> statusList) {
        // Works on a copy, so the caller's list is not modified. For each Plus variant present,
        // every matching base entry is removed: [Sleep, SleepPlus, Poison] becomes [SleepPlus,
        // Poison]. Lists of zero or one item come back as an unchanged copy, and repeated
        // identical entries such as [Sleep, Sleep] are kept.
        var retList = new List<GameDefine.AbilityType> ();
        retList.AddRange (statusList);
        if (statusList.Count > 1) {
            foreach (var data in statusList) {
                switch (data) {
                case GameDefine.AbilityType.SleepPlus:
                    retList.RemoveAll (item => item == GameDefine.AbilityType.Sleep);
                    break;
                case GameDefine.AbilityType.PalsyPlus:
                    retList.RemoveAll (item => item == GameDefine.AbilityType.Palsy);
                    break;
                case GameDefine.AbilityType.DefenceDownPlus:
                    retList.RemoveAll(item => item == GameDefine.AbilityType.DefenceDown);
                    break;
                case GameDefine.AbilityType.AttackTurnResetOncePlus:
                    retList.RemoveAll(item => item == GameDefine.AbilityType.AttackTurnResetOnce);
                    break;
                case GameDefine.AbilityType.STRDownPlus:
                    retList.RemoveAll(item => item == GameDefine.AbilityType.STRDown);
                    break;
                case GameDefine.AbilityType.FascinatePlus:
                    retList.RemoveAll(item => item == GameDefine.AbilityType.Fascinate);
                    break;
                case GameDefine.AbilityType.AttackTurnAddOncePlus:
                    retList.RemoveAll(item => item == GameDefine.AbilityType.AttackTurnAddOnce);
                    break;
                case GameDefine.AbilityType.PoisonPlus:
                    retList.RemoveAll(item => item == GameDefine.AbilityType.Poison);
                    break;
                case GameDefine.AbilityType.BlindPlus:
                    retList.RemoveAll(item => item == GameDefine.AbilityType.Blind);
                    break;
                }
            }
        }
        return retList;
    }

    // HimeAbilityInfoも上記の状態異常判定にあわせてフィルタリング
    public List<HimeAbilityInfo> GetAbilityInfoListWithDuplicateCheck (
        List<GameDefine.AbilityType> statusList, List<HimeAbilityInfo> abInfo) {
        // Output order follows the filtered type list, not abInfo. Infos are matched by comparing
        // their type string with the enum name. A type listed twice adds each matching info twice,
        // and infos whose type was filtered out or is hidden by _IsDisplayAbility are dropped.
        var retAbilityList = GetTypeListWithDuplicateCheck (statusList);
        var retList = new List<HimeAbilityInfo> ();
        foreach (var abType in retAbilityList) {
            foreach (var data in abInfo) {
                if (data.type == abType.ToString ()) {
                    var type = GameDefine.AbilityTypeWithString (data.type);
                    if (_IsDisplayAbility (type)) {
                        retList.Add (data);
                    }
                }
            }
        }
        return retList;
    }

    // アビリティ発動で表示しないものをフィルタ
    private bool _IsDisplayAbility (GameDefine.AbilityType checkType) {
        // Status, type, item and special abilities are hidden from the activation display; the
        // default returns true, so any AbilityType not listed here is shown.
        switch (checkType) {
        case GameDefine.AbilityType.StatusHP:
        case GameDefine.AbilityType.StatusSTR:
        case GameDefine.AbilityType.StatusDefence:
        case GameDefine.AbilityType.StatusRecover:
        case GameDefine.AbilityType.TypeStar:
        case GameDefine.AbilityType.TypeMoon:
        case GameDefine.AbilityType.TypeSun:
        case GameDefine.AbilityType.TypeLightning:
        case GameDefine.AbilityType.TypeSky:
        case GameDefine.AbilityType.TypeLand:
        case GameDefine.AbilityType.ItemArthurProof:
        case GameDefine.AbilityType.ItemDragon:
        case GameDefine.AbilityType.ItemBeast:
        case GameDefine.AbilityType.ItemMelons:
        case GameDefine.AbilityType.ItemLegs:
        case GameDefine.AbilityType.ItemGlasses:
        case GameDefine.AbilityType.SpecialEngagement:
        case GameDefine.AbilityType.SpecialLoveMaxUp:
        case GameDefine.AbilityType.SpecialLoveUp:
            return false;
        default:
            return true;
        }
    }

    // タイプの見出しに該当しているかどうか
    public bool IsTypeAbility (GameDefine.AbilityType checkType) {
        switch (checkType) {
        case GameDefine.AbilityType.TypeStar:
        case GameDefine.AbilityType.TypeMoon:
        case GameDefine.AbilityType.TypeSun:
        case GameDefine.AbilityType.TypeLightning:
        case GameDefine.AbilityType.TypeSky:
        case GameDefine.AbilityType.TypeLand:
            return true;
        default:
            return false;
        }
    }
    
    // 状態異常が被っているか判定
    public bool IsTypeDuplicateCheck (GameDefine.AbilityType checkType, List<GameDefine.AbilityType> statusList) {
        // Returns true only when checkType is a Plus variant and its base status is also in
        // statusList, using the same nine pairs as GetTypeListWithDuplicateCheck; the two switches
        // must list the same pairs to agree. Lists with fewer than two items always give false.
        bool isDump = false;
        if (statusList.Count > 1) {
            switch (checkType) {
            case GameDefine.AbilityType.SleepPlus:
                isDump = statusList.FindAll(item => item == GameDefine.AbilityType.Sleep).Any ();
                break;
            case GameDefine.AbilityType.PalsyPlus:
                isDump = statusList.FindAll(item => item == GameDefine.AbilityType.Palsy).Any ();
                break;
            case GameDefine.AbilityType.DefenceDownPlus:
                isDump = statusList.FindAll(item => item == GameDefine.AbilityType.DefenceDown).Any ();
                break;
            case GameDefine.AbilityType.AttackTurnResetOncePlus:
                isDump = statusList.FindAll(item => item == GameDefine.AbilityType.AttackTurnResetOnce).Any ();
                break;
            case GameDefine.AbilityType.STRDownPlus:
                isDump = statusList.FindAll(item => item == GameDefine.AbilityType.STRDown).Any ();
                break;
            case GameDefine.AbilityType.FascinatePlus:
                isDump = statusList.FindAll(item => item == GameDefine.AbilityType.Fascinate).Any ();
                break;
            case GameDefine.AbilityType.AttackTurnAddOncePlus:
                isDump = statusList.FindAll(item => item == GameDefine.AbilityType.AttackTurnAddOnce).Any ();
                break;
            case GameDefine.AbilityType.PoisonPlus:
                isDump = statusList.FindAll(item => item == GameDefine.AbilityType.Poison).Any ();
                break;
            case GameDefine.AbilityType.BlindPlus:
                isDump = statusList.FindAll(item => item == GameDefine.AbilityType.Blind).Any ();
                break;
            default:
                break;
            }
        }
        return isDump;
    }

	/// <summary>
	/// Buckets the input in steps of 50 into tiers 1 to 10: 120 gives 3, 450 gives 9 and 451 or
	/// more gives 10. Zero and negative inputs give 1.
	/// </summary>
	public int TowerItemCheck(int num) {
		int ret = num;
		if (ret <= 50) {
			ret = 1;
		} else if (ret <= 100) {
			ret = 2;
		} else if (ret <= 150) {
			ret = 3;
		} else if (ret <= 200) {
			ret = 4;
		} else if (ret <= 250) {
			ret = 5;
		} else if (ret <= 300) {
			ret = 6;
		} else if (ret <= 350) {
			ret = 7;
		} else if (ret <= 400) {
			ret = 8;
		} else if (ret <= 450) {
			ret = 9;
		} else {
			ret = 10;
		}
		return ret;
	}
    
	/// <summary>
	/// Thresholds are uneven (100, 300, 500, 1000, 2000, 3000, 4000, 5000, 7500); 2500 falls in the
	/// "&lt;= 3000" band and gives 6, and anything above 7500 gives 10.
	/// </summary>
	public int ScoreItemCheck(int num) {
        int ret = num;
		if (ret <= 100) {
			ret = 1;
		} else if (ret <= 300) {
			ret = 2;
		} else if (ret <= 500) {
			ret = 3;
		} else if (ret <= 1000) {
			ret = 4;
		} else if (ret <= 2000) {
			ret = 5;
		} else if (ret <= 3000) {
			ret = 6;
		} else if (ret <= 4000) {
			ret = 7;
		} else if (ret <= 5000) {
			ret = 8;
		} else if (ret <= 7500) {
			ret = 9;
		} else {
			ret = 10;
		}
		return ret;
	}
    
    /// <summary>
    /// UP and DOWN compare inclusively. EVEN uses exact float equality, so values reached by
    /// different arithmetic may not match. Any other UpDown value returns false.
    /// </summary>
    public bool IsPercentageCheck (float originPer, float targetPer, UpDown upDown) {
        switch (upDown) {
        case UpDown.UP:
            if (originPer >= targetPer) {
                return true;
            }
            break;
        case UpDown.DOWN:
            if (originPer <= targetPer) {
                return true;
            }
            break;
        case UpDown.EVEN:
            if (originPer == targetPer) {
                return true;
            }
            break;
        }
        return false;
    }

	public bool IsNotThrow() {
        // Also true if the count has gone negative, not only at exactly zero.
        return GameCommonStatus.LocalThrowCount <= 0;
	}
    
    private GameInGameDataRatio DataRatio () {
        // Fetched anew on every call with no caching, so each DataRatio() call sees whatever ratio
        // object the manager currently holds, including the reset done in DamageBonusRatio.
        return GameInGameDataManager.GetInGameDataRatio ();
    }
}
