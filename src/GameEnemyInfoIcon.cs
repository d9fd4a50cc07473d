/*
 * Info icon placed beside an enemy in NGUI screen space. SetTargetPosition converts the enemy's
 * world position, Set picks the sprite from the enemy's attribute color, and Show fades the icon
 * in over 0.2 s. Awake must run before Set or Show, because both use the cached child sprite.
 */
using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// 敵の横に出す情報アイコン（属性など）
/// </summary>
public class GameEnemyInfoIcon : MonoBehaviour
{
	public enum EnemyIconType
	{
		Attribute,	// 敵の属性
	}

	private UISprite iconSprite;

	void Awake()
	{
		// Requires a child named Icon that has a UISprite.
		iconSprite = transform.Find("Icon").GetComponent<UISprite>();
	}

	/// <summary>
	/// カメラに対する敵の座標をセットする
	/// </summary>
	public void SetTargetPosition(Camera gameCamera, Vector3 pos)
	{
		transform.localPosition = GameUtility.ConvertWorldToNGUIScreen(gameCamera, pos, true);
	}

	public void Set(GameBattleObjectBase battleObject, EnemyIconType type)
	{
		switch (type)
		{
		// Attribute is the only icon type, so it is the only case.
		case EnemyIconType.Attribute:
			iconSprite.spriteName = "icon_attribute_" + GameInGameDataManager.GetInGameChecker().GetAttributeColorConvertString(battleObject.EnemyAttribute);
			break;
		}
	}

	public void Show()
	{
		gameObject.SetActive(true);
		// Alpha is reset before the fade, so repeated Show calls always fade in from invisible.
		iconSprite.alpha = 0f;
		HOTween.To(iconSprite, 0.2f, new TweenParms().Prop("alpha", 1f));
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
