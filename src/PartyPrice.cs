/*
 * Spawns a titled price panel prefab under a parent and shows prices in it with comma grouping.
 */
using UnityEngine;
using TalsaRa;

public class PartyPrice : MonoBehaviourExtend {

	[SerializeField] private UILabel _title;
	[SerializeField] private UILabel _price;

	public static PartyPrice Create(GameObject parent, string title, Vector3 pos)
	{
		GameObject obj = Instantiate(Resources.Load("Menu/Prefabs/Party/PartyPrice"), pos, Quaternion.identity) as GameObject;
		PartyPrice price = obj.GetComponent<PartyPrice>();
		price.MoveParentWithLocalTransform(parent);
		price._title.text = title;
		return  price;
	}

	/// <summary>
	/// Each call replaces the shown text, so it can be called repeatedly.
	/// </summary>
	public void UpdatePrice(int value)
	{
		_price.text = GameUtility.ConvertCommaNumberString(value);
	}
}
