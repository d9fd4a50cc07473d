using JsonFx.Json;

/// <summary>
/// 戦闘オブジェクト情報のインターフェース
/// </summary>
public interface IBattleObjectInfo
{
	[JsonName("objType")]
	GameDefine.BattleObjType battleObjType { get; }

	int id { get; }

	string name { get; }

	string GetAssetName();
}
