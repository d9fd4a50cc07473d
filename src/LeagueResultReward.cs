/*
 * Creates a reward display from a prefab in Resources and fills it from an item record. Ordinary
 * items set a sprite by icon name. HIME items get a full ability icon built from the item id, and
 * the plain sprite is hidden. The count label is set in both cases.
 */
using UnityEngine;

public class LeagueResultReward : MonoBehaviour
{
	public static LeagueResultReward Create()
	{
		var go = Instantiate( Resources.Load( "Shared/Prefabs/League/LeagueResultReward" ) ) as GameObject;
		return go.GetComponent<LeagueResultReward>();
	}

	public void ShowItem( ItemData itemData )
	{
		var itemTf = transform.Find( "ItemSprite" );
		if( itemData.type != GameDefine.ItemType.HIME )
		{
			var reward = itemTf.GetComponent<UISprite>();
			reward.spriteName = itemData.IconSpriteName;
		}
		else
		{
			var work = new HimeWork( itemData.id, HimeWork.IdType.HIME, itemData.abilities );
			var icon = PrincessIconController.CreateFull( gameObject, work, PrincessIconController.IconMode.ABILITY, true );
			icon.IconSize = new Vector2( 128,128 );
			// The collider is disabled so the icon does not respond to taps.
			icon.GetComponent<BoxCollider>().enabled = false;
			icon.SetDepth( 5 );
			itemTf.gameObject.SetActive( false );
		}

		transform.Find( "Count/Count" ).GetComponent<UILabel>().text = itemData.num.ToString();
	}
}
