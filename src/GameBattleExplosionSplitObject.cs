/*
 * A splitting explosion: after the base effect and a large damage sound, it spawns splitNumber
 * copies of splitObjectPrefab under the shared pool object. Each copy gets a Rigidbody, is fanned
 * out by splitAngle around a center heading, pushed out by splitRadius and launched at splitSpeed.
 * Angle and upward speed can each get optional random jitter. Each copy is then sent its owner by
 * message, which the split child class needs before it reacts to hits.
 */
using UnityEngine;

/// <summary>
/// 爆炸物分列类
/// </summary>
public class GameBattleExplosionSplitObject : GameBattleExplosionObject
{
    /// <summary>
    /// 分裂数量
    /// </summary>
    public int splitNumber = 5;

    /// <summary>
    /// 中心箭头偏移角度
    /// </summary>
    public float splitCenterAngle = 180f;

    /// <summary>
    /// 箭头间偏移角度
    /// </summary>
    public float splitAngle = 30f;

    /// <summary>
    /// 基准朝向
    /// </summary>
    public Vector3 baseForwardDir = Vector3.forward;

    /// <summary>
    /// 基准上方
    /// </summary>
    public Vector3 baseUpDir = Vector3.up;

    /// <summary>
    /// 是否使用随机朝向
    /// </summary>
    public bool randomAngle = false;

    /// <summary>
    /// 随机角度容许值
    /// </summary>
    public float randomAngleTolerance = 5f;

    /// <summary>
    /// 是否使用随机跳跃
    /// </summary>
    public bool randomJump = false;

    /// <summary>
    /// 随机跳跃速度容许值
    /// </summary>
    public float randomJumpSpeedTolerance = 1f;

    /// <summary>
    /// 箭头速度
    /// </summary>
    public float splitSpeed = 3f;

    /// <summary>
    /// 箭头的初始偏移半径
    /// </summary>
    public float splitRadius = 2f;

    /// <summary>
    /// 指定箭头预设
    /// </summary>
    public GameObject splitObjectPrefab = null;

    /// <summary>
    /// 指定不使用物体的朝向
    /// </summary>
    public bool notUseTransformRotation = false;

    #region 函数

    /// <summary>
    /// 爆炸的特定处理
    /// </summary>
    protected override void ExplodeProcess(Collider collider)
    {
        base.ExplodeEffect(collider);

        SoundManager.PlaySE("Game", "common_damage_L");

        float angleBase = splitCenterAngle;
        // The base directions are normalized and then turned into world space by this object's
        // rotation. These world vectors give the spin axis and the launch direction.
        Vector3 forwardBaseDir = baseForwardDir.normalized;
        Vector3 upBaseDir = baseUpDir.normalized;

        // my forward
        forwardBaseDir = transform.TransformDirection(forwardBaseDir).normalized;
        upBaseDir = transform.TransformDirection(upBaseDir).normalized;

        if (!notUseTransformRotation)
        {
            // The center heading becomes this object's angle from world forward, negative unless
            // it points into the forward half. Example: facing world forward gives 0, facing back
            // gives -180 and facing sideways gives -90. splitCenterAngle is used only when
            // notUseTransformRotation is set.
            angleBase = Vector3.Angle(transform.forward, Vector3.forward) * ((Vector3.Dot(Vector3.forward, transform.forward) > 0) ? 1 : -1);
        }

        var splitObjectList = GetExplosionObjectPool();

        for (int i = 0; i < splitNumber; i++)
        {
            // Each copy is a fresh instance with a newly added Rigidbody, parented to the shared
            // pool object.
            GameObject obj = Instantiate(splitObjectPrefab) as GameObject;

            Rigidbody rigidbody = obj.AddComponent(typeof(Rigidbody)) as Rigidbody;
            rigidbody.transform.parent = splitObjectList.transform;

            // 禁止绕Y轴旋转
            rigidbody.constraints = RigidbodyConstraints.FreezeRotationY;

            float tempEffect = 0f;
            if (randomAngle)
            {
                tempEffect = Random.Range(-randomAngleTolerance, randomAngleTolerance);
            }
            // The fan is centered on the middle copy. With splitNumber 5 and splitAngle 30, the
            // offsets are -60, -30, 0, 30 and 60 degrees, plus angleBase and a random jitter
            // within plus or minus randomAngleTolerance.
            rigidbody.transform.rotation = Quaternion.AngleAxis(splitAngle * (i - 0.5f * (splitNumber - 1)) + angleBase + tempEffect, upBaseDir);
            rigidbody.transform.position = transform.position;
            // Each copy starts at this object's position and is pushed splitRadius along its own
            // new forward, so copies begin on a ring instead of overlapping.
            rigidbody.transform.localPosition += rigidbody.transform.forward * splitRadius;

            Vector3 speedEffect = Vector3.zero;
            if (randomJump)
            {
                speedEffect = Random.Range(0, randomJumpSpeedTolerance) * upBaseDir;
            }
            // Launch speed is splitSpeed along the rotated base forward. With randomJump set, up
            // to randomJumpSpeedTolerance is added along the up axis. With the defaults and no
            // jump, the speed is 3.
            rigidbody.velocity = (rigidbody.transform.rotation * forwardBaseDir).normalized * splitSpeed + speedEffect;

            obj.SetActive(true);
            // Sent after activation; SetOwner lets the child ignore this object and explode on
            // other hits.
            obj.SendMessage("SetOwner", this.gameObject);
        }
    }

    void OnDrawGizmos()
    {
        Vector3 forwardBaseDir = baseForwardDir.normalized;
        Vector3 upBaseDir = baseUpDir.normalized;

        if (!notUseTransformRotation)
        {
            forwardBaseDir = transform.TransformDirection(Vector3.forward).normalized;
            upBaseDir = transform.TransformDirection(Vector3.up).normalized;
        }

        // The editor preview draws the center direction twice, at 4 and 2 times splitRadius, and
        // one shorter line per copy. It always uses splitCenterAngle, even when the runtime
        // heading comes from the transform.
        Quaternion quaternion = Quaternion.AngleAxis(splitCenterAngle, upBaseDir);
        Gizmos.DrawLine(transform.position, transform.position + quaternion * forwardBaseDir * splitRadius * 4f);
        Gizmos.DrawLine(transform.position, transform.position + quaternion * forwardBaseDir * splitRadius * 2f);
        for (int i = 0; i < splitNumber; i++)
        {
            quaternion = Quaternion.AngleAxis(splitAngle * (i - 0.5f * (splitNumber - 1)) + splitCenterAngle, upBaseDir);
            Gizmos.DrawLine(transform.position, transform.position + quaternion * forwardBaseDir * splitRadius);
        }
    }
    #endregion
}
