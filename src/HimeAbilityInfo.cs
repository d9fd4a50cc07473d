/*
 * Holds one ability record as public fields, with constructors that fill different subsets of
 * them, a field-by-field copy, and a static helper that picks a display name. Every constructor
 * except the copy constructor and the one taking turn and values starts turn and value1 to value3
 * at -1 rather than 0.
 */
using UnityEngine;

/// <summary>
/// ヒメ能力情報
/// </summary>
public class HimeAbilityInfo
{
    public int id;
    public string type;
    public int index;
    public string name;
    public string mesg;
    public int turn;
    public float value1;
    public float value2;
    public float value3;
    public int skillCost;
    public int childSkillId;
    public int abilityMoney;
    public string skillEffectType;

    public HimeAbilityInfo()
    {
        turn = -1;
        value1 = -1;
        value2 = -1;
        value3 = -1;
    }

    public HimeAbilityInfo(int id, string type, int index)
    {
        this.id = id;
        this.type = type;
        this.index = index;
        name = null;
        mesg = null;
        turn = -1;
        value1 = -1;
        value2 = -1;
        value3 = -1;
    }

    public HimeAbilityInfo(int id, string type, int index, string name, string mesg)
    {
        this.id = id;
        this.type = type;
        this.index = index;
        this.name = name;
        this.mesg = mesg;
        turn = -1;
        value1 = -1;
        value2 = -1;
        value3 = -1;
    }

    /// <summary>
    /// Only turn, the three values and index are set here; id, type, name, mesg, skillCost,
    /// childSkillId, abilityMoney and skillEffectType keep their type defaults of 0 or null.
    /// </summary>
    public HimeAbilityInfo(int turn, float value1, float value2, float value3, int index)
    {
        this.turn = turn;
        this.value1 = value1;
        this.value2 = value2;
        this.value3 = value3;
        this.index = index;
    }

    public HimeAbilityInfo(HimeAbilityInfo copyClass)
    {
        // The default constructor is not chained, so a null source leaves turn and the values at
        // 0, not -1.
        Set(copyClass);
    }

    /// <summary>
    /// コピー
    /// </summary>
    /// <param name="copyClass"></param>
    public void Set(HimeAbilityInfo copyClass)
    {
        // A null source is ignored silently and the current values stay as they are.
        if (copyClass == null)
            return;
        id = copyClass.id;
        type = copyClass.type;
        index = copyClass.index;
        name = copyClass.name;
        mesg = copyClass.mesg;
        turn = copyClass.turn;
        value1 = copyClass.value1;
        value2 = copyClass.value2;
        value3 = copyClass.value3;
        // skillCost, childSkillId, abilityMoney and skillEffectType are only ever filled by this
        // copy or by direct assignment.
        skillCost = copyClass.skillCost;
        childSkillId = copyClass.childSkillId;
        abilityMoney = copyClass.abilityMoney;
        skillEffectType = copyClass.skillEffectType;
    }

    /// <summary>
    /// ヒメ能力からスプライト名を取得
    /// </summary>
    /// <param name="abilityInfo"></param>
    /// <returns></returns>
    public static string GetAbilityName(HimeAbilityInfo abilityInfo)
    {
        // The argument is dereferenced without a null check. A null or empty name falls back to
        // the sprite that GameDefine maps from the record's ability type; any other name is
        // returned unchanged.
        if (string.IsNullOrEmpty(abilityInfo.name))
        {
            GameDefine.AbilityType type = GameDefine.GetAbilityType(abilityInfo);
            return GameDefine.GetAbilitySprite(type);
        }
        return abilityInfo.name;
    }
}
