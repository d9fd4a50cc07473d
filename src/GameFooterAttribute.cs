/*
 * Swaps the footer background sprite to the one named for the given attribute's color string.
 */
using UnityEngine;

/// <summary>
/// フッター背景の属性表示
/// </summary>
public class GameFooterAttribute : MonoBehaviour
{
	private UISprite bgSprite;

	void Awake ()
	{
		bgSprite = GetComponent<UISprite>();
	}

	public void ChangeAttribute(GameDefine.AttributeType attType)
	{
		bgSprite.spriteName = "footer_bg_" + GameInGameDataManager.GetInGameChecker().GetAttributeColorConvertString(attType);
	}
}
