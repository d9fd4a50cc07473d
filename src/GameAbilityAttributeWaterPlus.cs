/// <summary>
/// While the current attribute is water, each turn's run sets the shared water add ratio to the
/// larger of 0.2 and Value1. OnShotComp sets the ratio back to 0, even if it was never set.
/// </summary>
public class GameAbilityAttributeWaterPlus : GameAbilityTurnBase
{
	public override void OnInitialize()
	{
		this.skillAmountList = new System.Collections.Generic.List<SkillAmount<float>>();
		this.skillAmountList.Add(new SkillAmount<float>(0, 0.2f));
		this.MaxCapacity = this.skillAmountList.Count;
	}
	protected override void Value(bool isSettings)
	{
		if (isSettings)
		{
			if (GameCommonReference.NowAttributeType == GameDefine.AttributeType.WATER)
			{
				// The list has one entry, so AmountIndex is 0. For example, a Value1 of 0.35 gives
				// 0.35, and a Value1 of 0 gives 0.2.
				float attributeAbilityAddRatioWater = UnityEngine.Mathf.Max(this.skillAmountList[this.AmountIndex].Amount, base.Value1);
				base.DataRatio().AttributeAbilityAddRatioWater = attributeAbilityAddRatioWater;
			}
		}
		else
		{
			base.DataRatio().AttributeAbilityAddRatioWater = 0f;
		}
	}
}
