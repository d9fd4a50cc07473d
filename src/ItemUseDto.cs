using System.Collections.Generic;

/// <summary>
/// アイテム使用の結果
/// </summary>
public class ItemUseDto
{
	/// <summary>使用後の所持アイテム</summary>
	public List<UserItemData> items;
	/// <summary>使用したアイテムの効果</summary>
	public ActiveItemEffectData activeItemEffect;
}
