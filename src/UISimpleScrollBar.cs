/*
 * Draws a scroll bar from two rates, posRate and scaleRate, which UISimpleDraggablePanel writes.
 * The setters mark a change only when the value differs. Update then resizes the front sprite to
 * scaleRate of scrollBaseLength and slides it down from scrollBasePos by posRate of the leftover
 * length. Update also sets the panel's alpha to 0 in any frame where the bar fills the whole track
 * or the track length is 0, while SetShow and SetHide tween the alpha only when that is not the
 * case.
 */
using UnityEngine;

/// <summary>
/// コントローラーをプレハブ内で完結可能にするインスペクター
/// </summary>
[AddComponentMenu("NGUI/Extend/Simple Scroll Bar")]
[RequireComponent(typeof(UIPanel))]
public class UISimpleScrollBar : MonoBehaviour {

    // 編集可能な物
    // バー・背景
    public UISprite scrollBarFront;
    public UISprite scrollBarBack;

    // スクロール枠の高さ
    public int scrollBaseLength;
    // スクロールバーの基準位置
    public float scrollBasePos;

    // 判定
    private bool _changed;
    /// <summary>
    /// Gets or sets the position rate.
    /// </summary>
    /// <value>The position rate.</value>
    public float posRate {
        get{
            return this._posRate;
        }
        set {
            // Setting the same value again does not trigger a recompute in Update.
            if ( !this._posRate.Equals(value) )
            {
                this._changed = true;
            }
            this._posRate = value;
        }
    }

    /// <summary>
    /// The scale rate.
    /// </summary>
    public float scaleRate {
        get{
            return this._scaleRate;
        }
        set {
            if ( !this._scaleRate.Equals(value) )
            {
                this._changed = true;
            }
            this._scaleRate = value;
        }
    }

    // 以下裏で動くやつら
    // 位置・大きさ比
    private float _posRate;
    private float _scaleRate;

    // フェード系
    private UIPanel _panel;

    // アンカー
    private UIAnchor _anchor;

    /// <summary>
    /// アンカーを取得する。無ければ追加する
    /// </summary>
    public UIAnchor Anchor {
        // Each read looks the component up again and adds a UIAnchor if there is none.
        get {
            this._anchor = this.GetComponent<UIAnchor>();
            if (this._anchor == null) {
                this._anchor = this.gameObject.AddComponent<UIAnchor>();
            }
            return this._anchor;
        }
    }

    #region component method
    void Awake() {
        this._panel = this.GetComponent<UIPanel>();
    }

    void Start() {

    }
    #endregion


    #region business logic
    void Update () {
        if ( this.scrollBarFront == null ||
            this.scrollBarBack == null ||
            float.IsNaN(this.posRate)) {
            return;
        }

        // 変化があったら計算しなおす
        if ( this._changed ) {
            var newPos = this.scrollBarFront.transform.localPosition;

            // The scale is clamped to 1 percent through full length, and the cast truncates.
            // Example: length 300 and scaleRate 0.4 give 120; posRate 0.5 then places the bar at
            // scrollBasePos minus 90.
            var maxLength = (int)(scrollBaseLength * Mathf.Clamp(scaleRate, 0.01f, 1.0f));

            newPos.y = scrollBasePos - (scrollBaseLength - maxLength) * this.posRate;
            this.scrollBarFront.height = maxLength;
            this.scrollBarFront.transform.localPosition = newPos;

            this.scrollBarBack.height = scrollBaseLength;
        }

        if ( !IsDrag() ) {
            this._panel.alpha = 0.0f;
        }else{

        }

        // Cleared only after a recompute, so the next frame redraws only if a setter changed a
        // value.
        this._changed = false;
    }

    /// <summary>
    /// Fades the bar out over 0.3 seconds with HOTween, but only when the bar is shorter than the
    /// track.
    /// </summary>
    public void SetHide() {

        if (IsDrag()) {
            Holoville.HOTween.HOTween.To(this._panel,
                                         0.3f,
                                         new Holoville.HOTween.TweenParms()
                                         .Prop("alpha", 0.0f));

        }
    }

    public void SetShow() {
        if (IsDrag()) {
            Holoville.HOTween.HOTween.To(this._panel,
                                         0.3f,
                                         new Holoville.HOTween.TweenParms()
                                         .Prop("alpha", 1.0f));
        }
    }

    /// <summary>
    /// True when the track is non-zero and the front sprite is shorter than it; this reads
    /// scrollBarFront without a null check.
    /// </summary>
    private bool IsDrag() {
        if (this.scrollBaseLength == this.scrollBarFront.height ||
            this.scrollBaseLength == 0) {
                return false;
            } else {
                return true;
            }
    }
    #endregion

    #region animation method

    // アニメーション用メソッド
    // 表示時に見たい時はこれを使用していく
    void OnEnable() {
        if ( this.scrollBarFront != null ) {
            this.scrollBarFront.enabled = true;
        }

        if (this.scrollBarBack != null) {
            this.scrollBarBack.enabled = true;
        }
    }

    // アニメーション用メソッド
    // 非表示時はバーの描画を止める
    void OnDisable() {
        if ( this.scrollBarFront != null ) {
            this.scrollBarFront.enabled = false;
        }
        
        if (this.scrollBarBack != null) {
            this.scrollBarBack.enabled = false;
        }
    }
    #endregion
}
