/// <summary>
/// 戦闘オブジェクト情報のインターフェース
/// </summary>
public interface IBattleObjectInfo
{
}
