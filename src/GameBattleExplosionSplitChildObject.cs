/*
 * A split fragment with two endings. On its first hit against anything other than its owner or the
 * wall collider, it switches to a fire effect and deactivates through the base countdown.
 * Otherwise it vanishes with its own effect and sound once lifeTime has passed.
 */
using UnityEngine;

/// <summary>
/// 爆炸物分列子类
/// </summary>
public class GameBattleExplosionSplitChildObject : GameBattleExplosionObject
{
    #region 字段、接口

    /// <summary>
    /// obj的所有者
    /// </summary>
    public GameObject owner = null;

    /// <summary>
    /// 存活时间
    /// </summary>
    public float lifeTime = 2f;

    /// <summary>
    /// 当前存活时间
    /// </summary>
    public float currentLifeTime = 0f;

    /// <summary>
    /// 消失特效预制
    /// </summary>
    public string disapperEffectPrefabName = "FxHit_Obstacle";

    /// <summary>
    /// 消失特效预制路径
    /// </summary>
    public string disapperEffectPrefabPath = "Obstacle/";

    #endregion

    protected override void ExplodeProcess(Collider collider)
    {
        // Every hit is ignored until SetOwner gives the fragment an owner. Because autoDestroy is
        // still false, these early returns leave the fragment active.
        if (owner == null || collider.gameObject == owner) { return; }
        if (collider.gameObject.name.CompareTo("WallColliderField") == 0) { return; }

        // Forcing a count of 1 makes the AutoDestory call that follows in CommonProcess deactivate
        // the fragment after this single hit.
        autoDestroy = true;
        explodeCount = 1;

        // 替换特效
        SetEffectPrefab("FxBomb_C_Fire", GameCommonReference.FxStagePath);

        // 特效
        base.ExplodeEffect(collider);

        Debug.Log("splitChild  -> Name :" + this.gameObject.name + " | Tag: " + collider.gameObject.tag + " | Name :" + collider.gameObject.name);
        SoundManager.PlaySE("Game", "common_damage_M");
    }

    protected override void OnUpdate()
    {
        currentLifeTime += Time.deltaTime;

        // Example: with lifeTime 2 at 60 frames per second, the fragment disappears after about
        // 120 updates.
        if (currentLifeTime > lifeTime)
        {
            autoDestroy = true;
            explodeCount = 1;

            // 特效
            GameCommonAnimation.GetEffectPool(disapperEffectPrefabName, disapperEffectPrefabPath).PlayEffect(transform.position);
            SoundManager.PlaySE("Game", "player_slash");
            this.gameObject.SetActive(false);
        }
    }

    protected override void HitEffect()
    {
    }

    /// <summary>
    /// 设置onwer
    /// </summary>
    public void SetOwner(GameObject obj)
    {
        owner = obj;
    }
}
