/*
 * Flashes a screen-edge sprite in the color of the enemy attack attribute, fading from full alpha
 * to zero over 0.5 s.
 */
using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// 被ダメージ時に画面の縁を敵の攻撃属性の色で光らせる
/// </summary>
public class GameDamageFrame : MonoBehaviour
{
	private UISprite frameSprite;

	void Awake ()
	{
		frameSprite = GetComponent<UISprite>();
		frameSprite.alpha = 0f;
	}

	public void DamageFrameMotion(GameDefine.AttributeType attType)
	{
		frameSprite.spriteName = "damage_frame_" + GameInGameDataManager.GetInGameChecker().GetAttributeColorConvertString(attType);
		// Kills any running fade first, so a repeated hit restarts at full alpha instead of two
		// tweens competing.
		HOTween.Kill(frameSprite);
		frameSprite.alpha = 1f;
		HOTween.To(frameSprite, 0.5f, new TweenParms().Prop("alpha", 0f).Ease(EaseType.EaseInQuad));
	}
}
