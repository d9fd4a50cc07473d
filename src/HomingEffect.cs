/*
 * Fires one pooled homing effect per enemy from the player's position and tweens it in two eased
 * legs through a midpoint bent sideways. Effects come from the pool named by the attribute's color
 * string. Each effect calls OnStop on itself when its sequence completes. The method returns the
 * flight time so the caller can schedule the hits.
 */
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// プレイヤーから敵へ弧を描いて飛ぶ追尾弾の演出
/// </summary>
public class HomingEffect
{
    /// <summary>
    /// 敵ごとに追尾弾を飛ばし、当たるまでの時間を返す
    /// </summary>
    /// <param name="homingTime">飛ぶ時間</param>
    /// <param name="homingAngle">飛び出す角度（度）</param>
    /// <param name="homingSpeed">速さの倍率</param>
    public float HomingToEnemy(List<GameBattleObjectBase> objList, GameDefine.AttributeType attribute, float homingTime, float homingAngle, float homingSpeed) {

        // Clamping the speed to at least 0.01 keeps zero or negative speeds from dividing by zero.
        // For example, homingTime 1.0 at speed 2 flies for 0.5 seconds.
        float time = homingTime / Mathf.Max(0.01f, homingSpeed);
        string color = GameInGameDataManager.GetInGameChecker().GetAttributeColorConvertString(attribute);
        Vector3 start = GameCommonReference.PlayerTransform.position;

        // num counts only the non-null targets, so skipped entries do not break the left-right
        // alternation.
        int num = 0;
        foreach (GameBattleObjectBase obj in objList) {
            if (obj == null) {
                continue;
            }
            Vector3 end = obj.transform.position;
            // 左右交互に角度をつけて膨らませる
            float angle = (num % 2 == 0 ? homingAngle : -homingAngle) * Mathf.Deg2Rad;
            Vector3 dir = end - start;
            // side is dir turned 90° in the XZ plane, scaled to half the distance times
            // tan(angle). For a 30° angle and a distance of 10, the midpoint shifts about 2.89
            // units sideways.
            Vector3 side = new Vector3(dir.z, 0f, -dir.x).normalized * Mathf.Tan(angle) * dir.magnitude * 0.5f;
            Vector3 middle = start + dir * 0.5f + side;

            GameEffectObjectBase effect = GameCommonAnimation.GetEffectPool("FxHoming_" + color, GameCommonReference.FxSkillPath).PlayEffect(start);
            Transform target = effect.transform;
            Sequence seq = new Sequence(new SequenceParms().OnComplete(() => effect.OnStop()));
            // Each leg takes half the flight time: the first decelerates into the midpoint and the
            // second accelerates into the target's position, read once at launch.
            seq.Append(HOTween.To(target, time * 0.5f, new TweenParms().Prop("position", middle).Ease(EaseType.EaseOutSine)));
            seq.Append(HOTween.To(target, time * 0.5f, new TweenParms().Prop("position", end).Ease(EaseType.EaseInSine)));
            seq.Play();
            num++;
        }
        return time;
    }
}
