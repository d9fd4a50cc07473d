/*
 * A range explosion that adds area damage to the base effect. It plays a large damage sound, takes
 * the current left enemy list and checks each enemy's distance. For each enemy closer than
 * rangeRadius, it waits a random 0.5 to 0.8 seconds, then plays a hit effect and a medium sound
 * and sends an optional message to that enemy carrying this object's position.
 */
using UnityEngine;

/// <summary>
/// 范围爆炸物类
/// </summary>
public class GameBattleExplosionRangeObject : GameBattleExplosionObject
{
    /// <summary>
    /// 范围攻击范围半径
    /// </summary>
    public float rangeRadius = 5f;

    /// <summary>
    /// 范围攻击处理
    /// </summary>
    public string inRangeProcessFunction = string.Empty;

    /// <summary>
    /// 范围攻击范围目标
    /// </summary>
    public GameObject[] inRangeObjects;

    /// <summary>
    /// 范围攻击范围特效
    /// </summary>
    public string inRangeEffect = "FxBomb_C_Fire";

    /// <summary>
    /// 特效偏移值
    /// </summary>
    public Vector3 inRangeEffectOffset = new Vector3(0, 0, -2f);

    #region 函数

    /// <summary>
    /// 爆炸的特定处理
    /// </summary>
    protected override void ExplodeProcess(Collider collider)
    {
        ExplodeEffect(collider);

        SoundManager.PlaySE("Game", "common_damage_L");

        GetInRangeObjects();
        // GetInRangeObjects replaces inRangeObjects on every explosion, so targets given through
        // SetInRangeObject are overwritten here. An empty list ends the explosion after the effect
        // and sound.
        if (inRangeObjects == null || inRangeObjects.Length == 0) { return; }

        for (int i = 0; i < inRangeObjects.Length; i++)
        {
            Vector3 distance = inRangeObjects[i].transform.position - transform.position;
            // Distance is measured in full 3D and must be strictly less than the radius. With
            // rangeRadius 5, an enemy at 5 is skipped and one at 4.9 is hit.
            if (distance.magnitude < rangeRadius)
            {
                // Copied to a local so each delayed action keeps its own target instead of reading
                // the shared loop index later.
                GameObject tmpObj = inRangeObjects[i];

                Delayed.Execute(() =>
                {
                    // 特效
                    Vector3 targetPosition = tmpObj.transform.position + inRangeEffectOffset;
                    GameCommonAnimation.GetEffectPool(inRangeEffect, GameCommonReference.FxStagePath).PlayEffect(targetPosition);

                    SoundManager.PlaySE("Game", "common_damage_M");

                    if (!string.IsNullOrEmpty(inRangeProcessFunction))
                    {
                        // transform.position is read when the delayed action runs, so the enemy
                        // receives this object's position at that moment.
                        tmpObj.SendMessage(inRangeProcessFunction, transform.position);
                    }
                }, Random.Range(0.5f, 0.8f));
            }
        }
    }

    /// <summary>
    /// 获取范围目标
    /// </summary>
    void GetInRangeObjects()
    {
        inRangeObjects = GameCommonReference.BattleObjectController.GetLeftEnemyList().ToArray();
    }

    /// <summary>
    /// 设置范围目标
    /// </summary>
    public void SetInRangeObject(GameObject[] gameObjects)
    {
        inRangeObjects = gameObjects;
    }

    void OnDrawGizmos()
    {
        // Draws a 20-segment circle of radius rangeRadius in the horizontal plane; 360 / 20 is
        // integer division and gives exactly 18 degrees per segment.
        int segments = 20;
        float angle = 360 / segments;
        Vector3 center = transform.position;
        for (int i = 0; i < segments; i++)
        {
            var lastQuaternion = Quaternion.AngleAxis(angle * i, Vector3.up);
            var nowQuaternion = Quaternion.AngleAxis(angle * (i + 1), Vector3.up);
            Gizmos.DrawLine(center + lastQuaternion * Vector3.forward * rangeRadius, center + nowQuaternion * Vector3.forward * rangeRadius);
        }
    }
    #endregion
}
