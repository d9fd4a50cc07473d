/*
 * Runs a fire vent obstacle. It owns a separate DamageArea object that burns the player in one of
 * four directions. Generate creates the area as a sibling, fills it from place status and turns
 * the model to face Direction. ActionDisplay then starts LoopAnim, which switches the area on and
 * off on a fixed cycle. Death, disabling and destruction hide or destroy the area along with the
 * obstacle.
 */
using Holoville.HOTween;
using System.Collections;
using UnityEngine;

public class GameBattleObjectObstacleDamageRange : GameBattleObjectObstacle
{
	/// <summary>
	/// Keeps LoopAnim cycling. The loop also ends by itself once the area is gone.
	/// </summary>
	private bool isLoop = true;

	/// <summary>
	/// Direction code 1 to 4, used for both the model rotation and the fire line.
	/// </summary>
	[SerializeField]
	protected int Direction;

	/// <summary>
	/// Seconds the fire stays on, then seconds it stays off, in each cycle.
	/// </summary>
	protected float FireDuration = 2.5f;

	protected float FireInterval = 2.5f;

	[SerializeField]
	protected float DamageInterval;

	/// <summary>
	/// Taken from the place status str and def during Generate.
	/// </summary>
	private int Damage;

	private int DamageRange;

	private DamageArea _damageArea;

	public override void Generate(GameBattleObjectData data)
	{
		base.Generate(data);
		isAttackDestroy = true;
		dontRecoverHP = false;
		ColliderIsTrigger = false;
		string path = GameCommonReference.PrefabRootPath + GameCommonReference.BattleObjectPath + "DamageArea";
		GameObject original = (GameObject)Resources.Load(path);
		// The area is added under the obstacle's parent, so it moves independently and sits at the
		// obstacle's local position.
		GameObject gameObject = InGameUtility.InstantiateAddChild(base.transform.parent.gameObject, original);
		_damageArea = gameObject.GetComponent<DamageArea>();
		if (_damageArea != null)
		{
			_damageArea.enabled = true;
			_damageArea.collider.enabled = true;
			// The area is kept hidden until ActionDisplay shows it.
			_damageArea.gameObject.SetActive(value: false);
			_damageArea.transform.localPosition = base.transform.localPosition;
			Damage = GetTempBattlePlaceStatus().str;
			DamageRange = GetTempBattlePlaceStatus().def;
			// The fire can only harm objects tagged playerTag.
			_damageArea.Setup(Damage, DamageRange, Direction, true, true, true, DamageInterval, GameDefine.AttributeType.FIRE, new string[] { playerTag });
			_damageArea.SetEffect("Game/Prefabs/Fx/Stage/FxBombLine_A_FIRE", Direction);
		}
		Vector3 localEulerAngles = target.transform.localEulerAngles;
		// Maps Direction to yaw: 1 is 90, 2 is 180, 3 is -90, 4 is -180. Any other value falls
		// back to -90, the same as 3.
		switch (Direction)
		{
		case 1:
			localEulerAngles.y = 90f;
			break;
		case 2:
			localEulerAngles.y = 180f;
			break;
		case 3:
			localEulerAngles.y = -90f;
			break;
		case 4:
			localEulerAngles.y = -180f;
			break;
		default:
			localEulerAngles.y = -90f;
			break;
		}
		target.transform.localEulerAngles = localEulerAngles;
	}

	protected override void ActionDisplay()
	{
		// On a replay quest a broken vent is revived. Otherwise one with no hp stays hidden
		// without a collider.
		if (GameInGameDataManager.GetTempQuestStatus().IsOkawari() && GetTempBattlePlaceStatus().hp <= 0)
		{
			OkawariObstacle();
		}
		else if (GetTempBattlePlaceStatus().hp <= 0)
		{
			ColliderEnable = false;
			return;
		}
		isLoop = true;
		// The area must be shown before LoopAnim toggles its component and collider.
		_damageArea.gameObject.SetActive(value: true);
		base.gameObject.SetActive(value: true);
		StartCoroutine("LoopAnim");
	}

	private IEnumerator LoopAnim()
	{
		while (isLoop)
		{
			// Checked again after each wait, because the area can be destroyed meanwhile, and the
			// loop then ends.
			if (_damageArea == null)
			{
				isLoop = false;
				StopCoroutine("LoopAnim");
				yield break;
			}
			_damageArea.enabled = true;
			_damageArea.collider.enabled = true;
			_damageArea.ShowAnimation();
			// Example with the defaults: 2.5 s burning, then 2.5 s off, which is a 5 s cycle.
			yield return new WaitForSeconds(FireDuration);
			if (_damageArea == null)
			{
				isLoop = false;
				StopCoroutine("LoopAnim");
				yield break;
			}
			_damageArea.enabled = false;
			_damageArea.collider.enabled = false;
			_damageArea.StopAnimation();
			yield return new WaitForSeconds(FireInterval);
		}
	}

	protected override void ActionDeath()
	{
		base.ActionDeath();
		if ((bool)_damageArea)
		{
			_damageArea.gameObject.SetActive(value: false);
			// This destroys only the DamageArea component and leaves its GameObject hidden.
			// LoopAnim then sees null and stops.
			UnityEngine.Object.Destroy(_damageArea);
		}
	}

	protected override void HitAction()
	{
	}

	protected override void HitEffect()
	{
		SoundManager.PlaySE("Game", "obstacle_needle", false);
	}

	public override void HitObjectToStrike()
	{
		// Collider access is skipped once the GameObject is gone.
		if (base.gameObject != null)
		{
			ColliderEnable = false;
		}
		if (shadow != null)
		{
			shadow.SetActive(value: false);
		}
		int num = 1;
		Vector3 pos = defaultPosition;
		pos.y += 2f;
		pos.z -= 2f;
		string name = "FxBreakableObj" + num;
		GameCommonAnimation.GetEffectPool(name, GameCommonReference.FxObstaclePath).PlayEffect(pos);
		float time = 0.2f;
		float delay = 0f;
		// Sinks the model 2.5 units over 0.2 s, then hides both objects and plays the crush sound.
		HOTween.To(target, time, new TweenParms().Prop("localPosition", new Vector3(0f, -2.5f, 0f), isRelative: true).Ease(EaseType.EaseOutSine).Delay(delay)
			.OnComplete(delegate
			{
				DisableObject();
				SoundManager.PlaySE("Game", "obstacle_crush", 14, false);
			}));
	}

	public override void DisableObject()
	{
		if (base.gameObject != null)
		{
			base.gameObject.SetActive(value: false);
		}
		if (_damageArea != null)
		{
			_damageArea.gameObject.SetActive(value: false);
		}
	}

	public override void DestroyBattleObject()
	{
		// The area is cleaned up before the break effect, and the vent is removed 1 s later.
		base.DestroyBattleObject();
		if (_damageArea != null)
		{
			_damageArea.CleanAnimation();
			_damageArea.gameObject.SetActive(value: false);
			UnityEngine.Object.Destroy(_damageArea);
		}
		HitObjectToStrike();
		UnityEngine.Object.Destroy(base.gameObject, 1f);
		Delayed.Execute(delegate
		{
		}, 1f);
	}
}
