/*
 * Header and container for the shop's common item grid, switching between a normal and a campaign
 * look. UpdateByBonusInfo shows the bonus group with the campaign end, converted to JST, as month,
 * day and HH:mm during a campaign, and the common group otherwise; ShopListWindow parents the grid
 * cells to this object.
 */
using UnityEngine;
using System;

public class ShopListWindowCommonCellArea : MonoBehaviour {
	public GameObject _commonGroup;
	public GameObject _bonusGroup;
	public UILabel _bonusCampaignTime_Month_Label;
	public UILabel _bonusCampaignTime_DAY_Label;
	public UILabel _bonusCampaignTime_HHMM_Label;
	public UISprite _campaignAreaRainbowBackground;
	/// <summary>
	/// Loads the prefab and applies the bonus info in one step.
	/// </summary>
	public static ShopListWindowCommonCellArea CreateShopListCommonCellArea(InAppBonusDto items_bonus)
	{
		GameObject obj = (GameObject)GameObject.Instantiate(Resources.Load ("Shared/Prefabs/ShopListWindowCommonCellArea"));
		
		ShopListWindowCommonCellArea temp = obj.GetComponent<ShopListWindowCommonCellArea>();
		temp.UpdateByBonusInfo ( items_bonus );
		return temp;
	}

	public void UpdateByBonusInfo(InAppBonusDto items_bonus)
	{
		if(MonoBehaviourSingleton<ShopManager>.Instance.IsCampaignTime(items_bonus))
		{
			_commonGroup.SetActive(false);
			_bonusGroup.SetActive(true);

			DateTime ed = CalcComponent.ChangeDateTimeJST(items_bonus.end);
			_bonusCampaignTime_Month_Label.text = ed.ToString("MM");
			_bonusCampaignTime_DAY_Label.text = ed.ToString("dd");
			_bonusCampaignTime_HHMM_Label.text = ed.ToString("HH:mm");
		}
		else
		{	//ノーマルバージョンの表示
			_commonGroup.SetActive(true);
			_bonusGroup.SetActive(false);
		}
	}

	public void UpdateCampaignRainbowSize(float height)
	{
		Vector3 orgLocalScale = _campaignAreaRainbowBackground.transform.localScale;
		_campaignAreaRainbowBackground.transform.localScale = new Vector3 (orgLocalScale.x, orgLocalScale.y, orgLocalScale.z);
	}
}
