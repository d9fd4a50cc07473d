/*
 * Picks the gacha presentation: GetHighestRarelity reduces a result list to SR, HR or OTHER, and
 * GetGachaAnimationType makes a weighted random choice of animation for that rarity. Both methods
 * are static and keep no state.
 */
using System.Collections.Generic;
using UnityEngine;

public class GachaUtil : MonoBehaviour
{
    public static GachaDefine.AnimationType GetGachaAnimationType(GachaDefine.RarelityValue highestRare)
    {
        // Unity's float Random.Range includes both ends, so 1 can be drawn and then falls to the
        // last case.
        float num = Random.Range(0f, 1f);
        switch (highestRare)
        {
            // SR is about 90% gold-rainbow, 9% gold and 1% blue-gold.
            case GachaDefine.RarelityValue.SR:
                if (num < 0.9f)
                {
                    return GachaDefine.AnimationType.GOLD_RAINBOW;
                }
                if (num < 0.99f)
                {
                    return GachaDefine.AnimationType.GOLD;
                }
                return GachaDefine.AnimationType.BLUE_GOLD;
            // HR is 5% gold-rainbow, 55% gold, 30% blue-gold and 10% blue.
            case GachaDefine.RarelityValue.HR:
                if (num < 0.05f)
                {
                    return GachaDefine.AnimationType.GOLD_RAINBOW;
                }
                if (num < 0.6f)
                {
                    return GachaDefine.AnimationType.GOLD;
                }
                if (num < 0.9f)
                {
                    return GachaDefine.AnimationType.BLUE_GOLD;
                }
                return GachaDefine.AnimationType.BLUE;
            // OTHER and any other value are 10% blue-gold and 90% blue.
            default:
                if (num < 0.1f)
                {
                    return GachaDefine.AnimationType.BLUE_GOLD;
                }
                return GachaDefine.AnimationType.BLUE;
        }
    }


    /// <summary>
    /// Any SR tier wins over HR, and HR wins over the rest; an empty list returns OTHER.
    /// </summary>
    public static GachaDefine.RarelityValue GetHighestRarelity(List<GachaExecuteDisplay.GachaData> list)
    {
        bool flag = false;
        bool flag2 = false;
        foreach (GachaExecuteDisplay.GachaData item in list)
        {
            GameDefine.RarelityType rarelity = item.himeWork.Rarelity;
            if (rarelity == GameDefine.RarelityType.SR1 || rarelity == GameDefine.RarelityType.SR2 || rarelity == GameDefine.RarelityType.SR3)
            {
                flag = true;
            }
            else if (rarelity == GameDefine.RarelityType.HR1 || rarelity == GameDefine.RarelityType.HR2 || rarelity == GameDefine.RarelityType.HR3)
            {
                flag2 = true;
            }
        }
        if (flag)
        {
            return GachaDefine.RarelityValue.SR;
        }
        if (flag2)
        {
            return GachaDefine.RarelityValue.HR;
        }
        return GachaDefine.RarelityValue.OTHER;
    }
}
