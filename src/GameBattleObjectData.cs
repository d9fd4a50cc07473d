/*
 * Pairs a battle object's type with its placement status, either supplied directly or built from
 * fixed test values chosen by object type. The second constructor sets ObjType first and then
 * fills BattlePlaceStatus through GetTestBattlePlaceStatus, which reads only its own arguments.
 */
using UnityEngine;
using TalsaRa;

public class GameBattleObjectData
{
	public GameDefine.BattleObjType ObjType { get; private set; }
	public TempBattlePlaceStatus BattlePlaceStatus { get; private set; }

	public GameBattleObjectData(GameDefine.BattleObjType objType, TempBattlePlaceStatus battlePlaceStatus)
	{
		ObjType = objType;
		BattlePlaceStatus = battlePlaceStatus;
	}

	/// <summary>
	/// The objId goes straight into the generated status, and nothing is looked up by id here.
	/// </summary>
	public GameBattleObjectData(GameDefine.BattleObjType objType, int objId)
	{
		ObjType = objType;
		BattlePlaceStatus = GetTestBattlePlaceStatus(ObjType, objId);
	}

	// テスト用データ(モンスター、宝箱、etc...)
	public TempBattlePlaceStatus GetTestBattlePlaceStatus(GameDefine.BattleObjType objType, int objId)
	{

		TempBattlePlaceStatus data1 = null;

		// Every case builds the status with the same shape and differs only in numeric arguments;
		// the boss passes 100 where the monster passes 10 and the others pass 1.
		switch (objType)
		{
		case GameDefine.BattleObjType.MONSTER:
			data1 = new TempBattlePlaceStatus(objType, objId, GameDefine.AttributeType.NORMAL, 1, 0, 0, 10, 1, 20, 2, 2, 10,
				null, 0, 0, 0, GameDefine.TrajectoryType.NO_PASS, null, null, null, null,null);
			break;
		case GameDefine.BattleObjType.OBSTACLE:
			data1 = new TempBattlePlaceStatus(objType, objId, GameDefine.AttributeType.NORMAL, 1, 0, 0, 1, 1, 0, 0, 0, 0,
				null, 0, 0, 0, GameDefine.TrajectoryType.NO_PASS, null, null, null, null,null);
			break;
		case GameDefine.BattleObjType.TREASURE:
			data1 = new TempBattlePlaceStatus(objType, objId, GameDefine.AttributeType.NORMAL, 1, 0, 0, 1, 1, 0, 0, 0, 0,
				null, 0, 0, 0, GameDefine.TrajectoryType.NO_PASS, null, null, null, null,null);
			break;
		case GameDefine.BattleObjType.RECOVER:
			data1 = new TempBattlePlaceStatus(objType, objId, GameDefine.AttributeType.NORMAL, 1, 0, 0, 1, 50, 0, 0, 0, 0,
				null, 0, 0, 0, GameDefine.TrajectoryType.NO_PASS, null, null, null, null,null);
			break;
		case GameDefine.BattleObjType.BOSS:
			data1 = new TempBattlePlaceStatus(objType, objId, GameDefine.AttributeType.NORMAL, 1, 0, 0, 100, 5, 20, 3, 3, 30,
				null, 0, 0, 0, GameDefine.TrajectoryType.NO_PASS, null, null, null, null,null);
			break;
		}

		// A type with no matching case returns null, which leaves BattlePlaceStatus null.
		return data1;
	}

	public enum MethodType{
		None,
		Init,
		Loop,
		Exe,
		Hit,
	}
	
}
