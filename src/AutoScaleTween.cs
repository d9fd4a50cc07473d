/*
 * Plays a scale pop each time the object is enabled and a shrink when it is disabled, using
 * HOTween. With the defaults, enabling snaps the scale to 0.01 and grows it to 1.0 over 0.2
 * seconds with ease-out, and disabling tweens it back to 0.01 with ease-in.
 */
using TalsaRa;
using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// 出現時、消失時に自動でスケールアニメ再生
/// </summary>
public class AutoScaleTween : MonoBehaviour
{
    Tweener _tween;

    public float startScale = 0.01f;
    public float endScale = 1.0f;
    public float duration = 0.2f;
    public EaseType startEaseType = EaseType.EaseOutCubic;
    public EaseType endEaseType = EaseType.EaseInCubic;

    void OnEnable()
    {
        // The start scale is set before tweening, so the growth always begins from startScale even
        // on a reused instance.
        transform.localScale = Vector3.one * startScale;

        // 念のためのコード
        if (_tween != null) {
            _tween.Kill();
            _tween = null;
        }

        // 回収されて再利用されるインスタンスを考慮して、再生をイベント経由にするべきか？
        // ただ、動作保障されないというのはそれはそれで問題なので、今の目的なら直接アニメーションをかけてもいい
        _tween = HOTween.To(transform, duration, new TweenParms().Prop("localScale", Vector3.one * endScale).Ease(startEaseType));
    }

    /// <summary>
    /// 非アクティブになったら開始、終了を挟まずにスケールを戻す
    /// </summary>
    void OnDisable()
    {
        if (_tween != null) {
            _tween.Kill();
            _tween = null;
        }

        // This shrink tween is not stored in _tween, so neither this method nor OnEnable can kill
        // it later.
        HOTween.To(transform, duration, new TweenParms().Prop("localScale", Vector3.one * startScale).Ease(endEaseType));
    }

}
