/*
 * Stores the attack attribute and sets the sprite to "frame_active_" plus that attribute's color
 * name from the in-game checker.
 */
using UnityEngine;

/// <summary>
/// 攻撃中の姫の枠（属性の色）
/// </summary>
public class GamePrincessActiveAttribute : MonoBehaviour
{
	private GameDefine.AttributeType attributeType = GameDefine.AttributeType.NONE;

	public GameDefine.AttributeType GetAttributeType()
	{
		return attributeType;
	}

	public void SetAttributeType(GameDefine.AttributeType type)
	{
		attributeType = type;
		GetComponent<UISprite>().spriteName = "frame_active_" + GameInGameDataManager.GetInGameChecker().GetAttributeColorConvertString(type);
	}
}
