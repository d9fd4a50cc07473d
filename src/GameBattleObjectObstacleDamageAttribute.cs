/*
 * Handles a breakable obstacle that hurts the player on contact. When the player is in attack
 * mode, contact instead costs the obstacle HP. On a strike it plays a break effect and sinks the
 * model before deactivating it, and destruction is deferred so that sequence can play.
 */
using Holoville.HOTween;
using UnityEngine;

public class GameBattleObjectObstacleDamageAttribute : GameBattleObjectObstacleDamage
{
    protected override void AttackObstacle(GameObject targetObject)
    {
        // Attack mode damages the obstacle. Otherwise contact only counts if the player isn't
        // slipping and the target is tagged "Player".
        if (GameCommonStatus.IsAttackObstacle)
        {
            Debug.Log("!!!!!!!!! Damage WIN !!!!!!!!!");
            receiveDamagePoint = GameInGameDataManager.GetInGameDataRatio().SubObstaclePoint;
            HPMeter(receiveDamagePoint);
            HitChangeState();
            return;
        }
        else if (GameCommonStatus.IsPlayerSlip || !targetObject.CompareTag("Player"))
        {
            return;
        }
        ChangeActionPattern(GameBattleObjectBase.ActionPattern.DAMAGE);
    }

    protected override void ActionDamage()
    {
        base.ActionDamage();
    }

    protected override void ActionDeath()
    {
        base.ActionDeath();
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
        // Collider and shadow go off first so nothing else hits the obstacle while it sinks.
        ColliderEnable = false;
        if (shadow != null)
        {
            shadow.SetActive(value: false);
        }
        int num = 1;
        // The effect spawns 2 units above and 2 units in front of the spawn position, using pool
        // entry 1.
        Vector3 pos = defaultPosition;
        pos.y += 2f;
        pos.z -= 2f;
        string name = "FxBreakableObj" + num;
        GameCommonAnimation.GetEffectPool(name, GameCommonReference.FxObstaclePath).PlayEffect(pos);
        float time = 0.2f;
        float delay = 0f;
        // The model sinks 2.5 units, relative to where it is, over 0.2 s; DisableObject runs when
        // the tween ends.
        HOTween.To(target, time, new TweenParms().Prop("localPosition", new Vector3(0f, -2.5f, 0f), isRelative: true).Ease(EaseType.EaseOutSine).Delay(delay)
            .OnComplete(DisableObject));
    }

    public override void DisableObject()
    {
        target.animation.Stop();
        if (base.gameObject != null)
        {
            base.gameObject.SetActive(value: false);
        }
    }

    public override void DestroyBattleObject()
    {
        // An inactive object is torn down at once. An active one waits 1 s, plays the strike, then
        // is destroyed 1 s later, 2 s in total.
        if (!base.gameObject.activeInHierarchy)
        {
            base.DestroyBattleObject();
            return;
        }
        Delayed.Execute(delegate
        {
            HitObjectToStrike();
            UnityEngine.Object.Destroy(base.gameObject, 1f);
        }, 1f);
    }
}
