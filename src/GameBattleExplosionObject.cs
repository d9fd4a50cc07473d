/*
 * Explosive battle objects: a collision or trigger entry runs CommonProcess, which drops colliders
 * matched by the ignore lists, sends the optional prepare message to triggerTarget, runs the
 * overridable ExplodeProcess, sends the optional complete message and then counts down toward
 * deactivation. The base ExplodeProcess only plays the effect, and subclasses change the explosion
 * by overriding it. Generate leaves the object inactive until ActionDisplay shows it.
 * GetExplosionObjectPool supplies a shared scene parent for spawned pieces.
 */
using UnityEngine;

/// <summary>
/// 爆炸物基础类
/// </summary>
public class GameBattleExplosionObject : GameBattleObjectBase
{
    #region 字段、接口
    /// <summary>
    /// 对象池名称
    /// </summary>
    public static string ExplosionObjectListName = "ExplosionObjectList";

    /// <summary>
    /// 触发自动销毁
    /// </summary>
    public bool autoDestroy = false;

    /// <summary>
    /// 登记事件的对象
    /// </summary>
    public GameObject triggerTarget;

    /// <summary>
    /// 忽略的名称列表
    /// </summary>
    public string[] ignoreNameArr = new string[] { string.Empty };

    /// <summary>
    /// 忽略的碰撞对象Tag
    /// </summary>
    public string[] ignoreTagArr = new string[] { string.Empty };

    /// <summary>
    /// 自动销毁所需的爆炸数
    /// </summary>
    public int explodeCount = 1;

    /// <summary>
    /// 爆炸物特效预制名称
    /// </summary>
    public string _effectPrefabName = "FxBomb_A_Fire";

    /// <summary>
    /// 爆炸物特效预制路径
    /// </summary>
    public string _effectPrefabPath;

    /// <summary>
    /// 爆炸事件前方法
    /// </summary>
    public string onPrepareFunction = string.Empty;

    /// <summary>
    /// 爆炸事件后方法
    /// </summary>
    public string onCompleteFunction = string.Empty;
    #endregion

    #region 函数

    /// <summary>
    /// 爆炸的统一处理
    /// </summary>
    protected virtual void CommonProcess(Collider collider)
    {
        // Name entries match as substrings, so an entry "Wall" skips a collider named
        // "WallColliderField". Empty entries, like the single default one, are skipped because an
        // empty substring would match every name.
        foreach (var item in ignoreNameArr)
        {
            if (!string.IsNullOrEmpty(item) && collider.name.Contains(item)) { return; }
        }
        // Tags must compare equal as whole strings. A match returns before any message, effect or
        // countdown, so ignored colliders never consume explodeCount.
        foreach (var item in ignoreTagArr)
        {
            if (!string.IsNullOrEmpty(item) && collider.gameObject.tag.CompareTo(item) == 0) { return; }
        }

        // Each message needs both triggerTarget and a non-empty method name, so either one may be
        // used alone. Init sets the target and both names together.
        if (triggerTarget != null && !string.IsNullOrEmpty(onPrepareFunction))
        {
            triggerTarget.SendMessage(onPrepareFunction);
        }

        // Subclasses override this step, and it always runs between the prepare and complete
        // messages.
        ExplodeProcess(collider);

        if (triggerTarget != null && !string.IsNullOrEmpty(onCompleteFunction))
        {
            triggerTarget.SendMessage(onCompleteFunction);
        }

        // The countdown and any deactivation happen only after both callbacks have been sent.
        AutoDestory();
    }

    /// <summary>
    /// 爆炸的特定处理
    /// </summary>
    protected virtual void ExplodeProcess(Collider collider)
    {
        ExplodeEffect(collider);
    }

    /// <summary>
    /// 爆炸的特效处理
    /// </summary>
    protected virtual void ExplodeEffect(Collider collider)
    {
        // The effect comes from the pool keyed by name and path and plays at this object's own
        // position, not at the collider's. The collider argument is not used here.
        GameCommonAnimation.GetEffectPool(_effectPrefabName, _effectPrefabPath).PlayEffect(transform.position);
    }

    /// <summary>
    /// 自动销毁处理
    /// </summary>
    protected virtual void AutoDestory()
    {
        // With autoDestroy false the count is left untouched and the object stays active. Example:
        // with autoDestroy true and explodeCount 3, the object deactivates on the third explosion.
        // SkillHit also spends one count.
        if (autoDestroy)
        {
            explodeCount -= 1;
            if (explodeCount <= 0)
            {
                gameObject.SetActive(false);
            }
        }
    }
	#endregion
	public GameBattleExplosionObject()
    {
    }

    #region UnitiyEvent

    protected override void OnBattleCollisionEnter(Collision collision)
    {
        CommonProcess(collision.collider);
    }

    protected override void OnBattleTriggerEnter(Collider collider)
    {
        CommonProcess(collider);
    }

    protected override void OnStart()
    {
        // Replaces any path set earlier through the inspector or SetEffectPrefab with the stage
        // effect path, so a path given before this runs does not survive.
        _effectPrefabPath = GameCommonReference.FxStagePath;
    }

    protected override void OnUpdate()
    {
    }

    #endregion

    /// <summary>
    /// 实例化
    /// </summary>
    public override void Generate(GameBattleObjectData data)
    {

        // Looks for a direct child with the same name as this object and stores it in target. The
        // local position is stored before base.Generate runs.
        target = transform.FindChild(transform.name);

        defaultPosition = transform.localPosition;
        base.Generate(data);

        // Hidden after generation until ActionDisplay activates it again.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 显示处理
    /// </summary>
    protected override void ActionDisplay()
    {
        gameObject.SetActive(true);

        TriggerCheck();
    }

    public override void SkillHit()
    {
        // A skill hit spends one explodeCount through the same countdown, but it plays no effect
        // and sends no messages.
        AutoDestory();
    }

    public override void Hit()
    {

    }

    protected override void HitEffect()
    {

    }

    /// <summary>
    /// 初始化
    /// </summary>
    public void Init(GameObject target, string onPrepare, string onComplete)
    {
        this.triggerTarget = target;
        this.onPrepareFunction = onPrepare;
        this.onCompleteFunction = onComplete;
    }

    /// <summary>
    /// 设置爆炸特效
    /// </summary>
    public void SetEffectPrefab(string effectPrefabName, string effectPrefabPath)
    {
        this._effectPrefabName = effectPrefabName;
        this._effectPrefabPath = effectPrefabPath;
    }

    /// <summary>
    /// 获取爆炸物对象池
    /// </summary>
    public static GameObject GetExplosionObjectPool()
    {
        // Reuses the scene object with the pool name, or creates an empty one if none exists, so
        // repeated calls share one parent.
        GameObject explosionObjectList = GameObject.Find(ExplosionObjectListName);
        if (explosionObjectList == null)
        {
            explosionObjectList = new GameObject(ExplosionObjectListName);
        }
        return explosionObjectList;
    }
}
