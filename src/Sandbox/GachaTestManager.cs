/*
 * Debug buttons build a dummy gacha result and show it in a GachaRoom. The count buttons set how
 * many entries are made. The point and money buttons replace the room with a new instance, built
 * from a price type, a rarity and that many blank entries. Start then plays the current room's
 * gacha coroutine.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Sandbox
{
	public class GachaTestManager : MonoBehaviour
	{
		[SerializeField] GachaRoom _gachaPrefab;
		GachaRoom _gacha;

		/// <summary>
		/// The default of 1 is replaced by the single button (1) or the 10ren button (11) and is
		/// read each time a room is built.
		/// </summary>
		int _count = 1;

		void Start()
		{
			DebugManager.AddEventButton("hide"       , gameObject, "HideRoot");
			DebugManager.AddEventButton("point"      , gameObject, "Point");
			DebugManager.AddEventButton("money_HR"   , gameObject, "Money_HR");
			DebugManager.AddEventButton("money_SR"   , gameObject, "Money_SR");
			DebugManager.AddEventButton("Start"      , gameObject, "GachaStart");
			DebugManager.AddEventButton("single"     , gameObject, "Count", 1);
			DebugManager.AddEventButton("10ren"      , gameObject, "Count", 11);

			// Hides the child named GachaRoom at start. Results appear in the rooms that Show
			// creates.
			transform.FindChild("GachaRoom").gameObject.SetActive(false);
		}

		void Count(int cnt)
		{
			_count = cnt;
		}

		void GachaStart()
		{
			SoundManager.LoadSEGroup("Gacha");

			// Needs a prior point or money click, because _gacha is only assigned in Show.
			StartCoroutine( _gacha.StartGachaCoroutine() );
		}

		void Show(IGachaInfo info, GachaDefine.RarelityValue rare, List<GachaExecuteDisplay.GachaData> list)
		{
			// Only one room exists at a time: the previous one is destroyed before the new one is
			// added as a child.
			if( _gacha != null ) Destroy( _gacha.gameObject );

			_gacha = InGameUtility.InstantiateAddChild(gameObject, _gachaPrefab.gameObject).GetComponent<GachaRoom>();
			_gacha.Initialize( info, rare, list );
		}

		IGachaInfo CreateGachaInfo(GameDefine.ItemType type)
		{
			var info = new GachaInfo();
			info.priceType = type;
			return info;
		}

		List<GachaExecuteDisplay.GachaData> CreateList(int count)
		{
			var list = new List<GachaExecuteDisplay.GachaData>();
			for( int i = 0; i < count; i++ ) list.Add( CreateGachaData() );
			return list;
		}

		GachaExecuteDisplay.GachaData CreateGachaData()
		{
			var data       = new GachaExecuteDisplay.GachaData();
			// Each entry gets only a new default HimeWork; nothing else is filled in.
			data.himeWork  = new HimeWork();
			return data;

		}

		void Point()
		{
			Show(CreateGachaInfo(GameDefine.ItemType.POINT), GachaDefine.RarelityValue.OTHER, CreateList( _count ));
		}

		void Money_HR()
		{
			Show(CreateGachaInfo(GameDefine.ItemType.REAL_MONEY), GachaDefine.RarelityValue.HR, CreateList( _count ));
		}

		void Money_SR()
		{
			Show(CreateGachaInfo(GameDefine.ItemType.REAL_MONEY), GachaDefine.RarelityValue.SR, CreateList( _count ));
		}

		void HideRoot()
		{
			ScreenManager.GetRootObject().gameObject.SetActive( false );
		}
	}
}
