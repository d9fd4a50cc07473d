/*
 * Holds a skill's index and attribute together with its ability types and executable conditions;
 * the constructor keeps the given lists by reference, so later changes to them show through here.
 */
using System.Collections.Generic;

public class SkillConditionData {
    public int index;
    public GameDefine.AttributeType skillAttribute;
    public List<GameDefine.AbilityType> abilityList;
    public List<GameLeaderSkillUtility.ExecutableCondition> condition;

    public SkillConditionData(
            int index,
            GameDefine.AttributeType skillAttribute,
            List<GameDefine.AbilityType> abilityList,
            List<GameLeaderSkillUtility.ExecutableCondition> condition
    ) {
        this.index = index;
        this.skillAttribute = skillAttribute;
        this.abilityList = abilityList;
        this.condition = condition;
    }
}
