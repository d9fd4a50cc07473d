/*
 * Scrolls its own transform along one axis between edgeStart and edgeEnd from touch input. Each
 * LateUpdate reads input through a TalsaRa.ListDragObjectSetting. A press that starts inside
 * scrollHitArea enables dragging, and the frame's delta becomes _scrollOffset. After release, the
 * offset decays by dampenScale, or a SpringPosition pulls the panel back when it would pass an
 * edge. The position then moves by the offset, and UpdateScrollBar maps it onto a
 * UISimpleScrollBar. Nothing scrolls until scrollEnable is set, as InitByStartEdge does;
 * IsClickEnable tells callers whether the current touch still counts as a click.
 */
using System.Collections.Generic;
using UnityEngine;

/*
 *	UIScrollView->UIDraggablePanelの自社アレンジ版
 **/
[AddComponentMenu("NGUI/Extend/Simple Draggable Panel")]
public class UISimpleDraggablePanel : MonoBehaviour {
	// シンプルドラッグパネルの種類
	public enum ScrollType
	{
		X_AXIS,		// 横スクロール
		Y_AXIS,		// 縦スクロール
	}

	#region var & editer param
	// リストの親
	[SerializeField] private Transform listParent;

	// 座標計算用のコンテンツ保存
	protected List<CommonCellBase> _cellContents;

	// スクロール中の移動オフセット一時保存用
	private float _scrollOffset;

	/// <summary>
	/// Dragging is allowed only while edgeStart is not above edgeEnd. Positions outside this range
	/// are resisted during a drag and sprung back on release.
	/// </summary>
	public float edgeStart;	// ドラッグの開始端
	public float edgeEnd;		// ドラッグの終了端
	// スクロール判定
	public UnityEngine.Vector4 scrollHitArea;

	// ドラッグの消費系
	// ドラッグ権限付与フラグ
	private bool _dragEnable;
	// スクロールの弾力
	public float dampenScale = 0.9f;
	// スクロールの端移動塩梅
	public float edgeOffsetScale = 0.5f;
	// スクロールバー定義
	public UISimpleScrollBar scrollBar;

	// 広告追加モードフラグ
	/// <summary>
	/// The is advance.
	/// スロット追加で表示する特別枠用モード切替フラグ
	/// </summary>
	public bool isAdvance = false;
	// 広告追加モード用のマージン
	private float _margin1;

	// 番号振り分け方法
	private int _count1;
	private int _count2;

	// パネルの速度オフセット
	public float springPower = 10.0f;
	// ドラッグ状態か否か
	public	bool	IsScrollMove {
		get;
		private set;
	}

	// ドラッグした量がこの値より小さい場合クリック成立とする
	public float clickDistance = 5.0f;
	// クリック処理出来るか
	public bool IsClickEnable {
		get;
		private set;
	}

	// スクロール方向
	public ScrollType _scrollType = ScrollType.Y_AXIS;

	// コンポーネント用
	private SpringPosition _scrollSpring;
	private TalsaRa.ListDragObjectSettingBase _settings;
	// - 幅算出用
    private float _widthRate = Screen.width / 640.0f;
	public UIPanel panel { get; set; }
	// タッチ用
	Vector2 _inputFirstPosition = Vector2.zero;

	// なぜか操作を受け付けない場合がある問題の対策用
	public bool	scrollEnable { get; set; }
	#endregion


	#region UI Contoroller
	/// <summary>
	/// 全ての大本。
	/// GameObjectの全イベントが走った後の為、楽っちゃ楽だ。
	/// </summary>
	void LateUpdate() {
		// While scrolling is disabled, only the bar and the numbering are refreshed; the position
		// and offset stay as they are.
		if (this.scrollEnable == false) {
			// スクロールバー操作
			this.UpdateScrollBar();
			// 番号振り直し
			this.NumberingIndex();
			return;
		}

		// 座標の保存
		var old = (this._scrollType == ScrollType.Y_AXIS) ? 
			this.transform.localPosition.y :
			this.transform.localPosition.x;

		if( this._settings.inputDown ){
			// 入力
			if ( this._settings.inputFirstDown ) {
				// 入力のスタート地点における処理
				if (this.CheckPointInHitArea(this._settings.inputPosition)) {
					// Whether a press can drag is decided once, on its first frame, so a press
					// that starts outside the hit area never scrolls even if it later moves
					// inside.
					this._dragEnable = true;
					this._inputFirstPosition = this._settings.inputPosition;
				} else {
					this._dragEnable = false;
				}
				// IsClickEnable is set at every new press, but a press that cannot drag has it
				// cleared again in the same frame by the branch below.
				this.IsClickEnable = true;
			}

			if (this._dragEnable) {
				// オフセット値を加算
				var firstPosition = this._settings.inputPosition;
				// This is a squared distance, and it is compared with the linear threshold
				// clickDistance times the multiplier. With the defaults, a click is cancelled
				// after moving more than about 2.24 units, or 5 units when Screen.height exceeds
				// 960, once the press has lasted over 1 second.
				float dragMag = (firstPosition - this._inputFirstPosition).sqrMagnitude;

				// iPhone4
				int iphoneService = 1;
				if (Screen.height/960.0f > 1.0f) {
					iphoneService = 5;
				}

				// クリックかどうか
				if (this.CheckEnableDrag() && this.IsClickEnable && 
				    dragMag > this.clickDistance * iphoneService && InputManager.pressTime > 1.0f) {
					this.IsClickEnable = false;
				}

				// クリック判定オフセット
				this._scrollOffset = (this._scrollType == ScrollType.Y_AXIS) ?  
                    this._settings.inputDelta.y :
                    this._settings.inputDelta.x;

				this.IsScrollMove = true;

				// 端判定
				if (old < this.edgeStart || old > this.edgeEnd) {
					this._scrollOffset *= edgeOffsetScale;
				}

				// ドラッグ中はgo位置の制御は外す
				if (this._scrollSpring != null) {
					// A running spring would also move the transform, so it is turned off while
					// the finger is down.
					this._scrollSpring.enabled = false;	
				}
			} else {
				// ドラッグ不可時
				this._scrollOffset = 0.0f;
				this.IsClickEnable = false;
			}
		} else {
			this.IsScrollMove = false;

			if (this.CheckEnableDrag()) {
				// 移動量のオフセットを加算
				if (old + this._scrollOffset < this.edgeStart) {
					// 上部
					this._scrollSpring = SpringPosition.Begin(this.gameObject,
                        (this._scrollType == ScrollType.Y_AXIS) ? 
                        new Vector3(0.0f, this.edgeStart, 0.0f) :
                        new Vector3(this.edgeStart, 0.0f, 0.0f),
                        this.springPower);
					this._scrollOffset *= 0.5f;
				} else if (old + this._scrollOffset > this.edgeEnd) {
					// 下部
					this._scrollSpring = SpringPosition.Begin(this.gameObject,
                         (this._scrollType == ScrollType.Y_AXIS) ? 
                         new Vector3(0.0f, this.edgeEnd, 0.0f) :
                         new Vector3(this.edgeEnd, 0.0f, 0.0f),
                         this.springPower);
					this._scrollOffset *= 0.5f;
				} else {
					// 減衰
					this._scrollOffset *= dampenScale;
				}
			}
		}

		// If edgeStart is above edgeEnd, nothing scrolls. Otherwise any offset under 1 unit (5
		// when Screen.height exceeds 960) stops the motion, and any larger move cancels a pending
		// click.
		if (this.CheckEnableDrag() == false) {
			this._scrollOffset = 0.0f;
		} else {
			// iPhone4
			int iphoneService = 1;
			if (Screen.height/960.0f > 1.0f) {
				iphoneService = 5;
			}
			// フル移動量以下なら無視する
			if (Mathf.Abs(this._scrollOffset) < 1.0f * iphoneService) {
				this._scrollOffset = 0.0f;	
			} else {
				this.IsClickEnable = false;
			}
		}

		// 現在値に加算
		old += this._scrollOffset;
		// ドラッグ値にブレーキを掛けていく処理
		Vector3 toPos = this.transform.localPosition;
		// Only the scroll axis is rewritten; the other coordinates keep their current values.
		if (this._scrollType == ScrollType.Y_AXIS) {
			toPos.y = old;
		} else {
			toPos.x = old;
		}
		this.transform.localPosition = toPos;

		// スクロールバー操作
		this.UpdateScrollBar();

		// 番号振り直し
		this.NumberingIndex();
	}

	/// <summary>
	/// スクロールバーの制御処理
	/// </summary>
	private void UpdateScrollBar() {
		if (scrollBar == null ||
			scrollBar.scrollBaseLength < float.Epsilon) {
			// バーがないなら扱わない
			return;
		}
		// バー
		float areaLength = (this._scrollType == ScrollType.Y_AXIS) ? scrollHitArea.w : scrollHitArea.z;
		// barScale is the visible share of the content, area / (range + area). Example: an area of
		// 400 with edges 0 and 600 gives 400 / 1000 = 0.4.
		float barScale = areaLength / (edgeEnd - edgeStart + areaLength);
		// 現在座標
		float current = (this._scrollType == ScrollType.Y_AXIS) ? 
			this.transform.localPosition.y :
			this.transform.localPosition.x;
		// 率に変換する
		float barPos = (current - edgeStart) / ( edgeEnd - edgeStart );
		// 超えた先は短くする
		if (barPos < 0.0f) {
			// Overscroll shortens the bar in proportion to the overshoot. Example:
			// scrollBaseLength 300 and 30 units past the start multiply the scale by 0.9.
			barScale *= 1.0f - Mathf.Abs(edgeStart - current) / scrollBar.scrollBaseLength;
			barPos = 0.0f;
		} else if (barPos > 1.0f) {
			barScale *= 1.0f - Mathf.Abs(edgeEnd - current) / scrollBar.scrollBaseLength;
			barPos = 1.0f;
		}

		scrollBar.posRate = barPos;
		scrollBar.scaleRate = barScale;
	}

	/// <summary>
	/// スクロールバーの率調整内部実装
	/// </summary>
	/// <param name="scrollRate">Scroll rate.</param>
	public void UpdateByScrollBarRate(float scrollRate) {
		// バー
		float areaLength = (this._scrollType == ScrollType.Y_AXIS) ? scrollHitArea.w : scrollHitArea.z;
		float barScale = areaLength / (edgeEnd - edgeStart + areaLength);

		// 0.0～1.0に丸めちゃう
		var pos = (scrollRate > 1.0f) ? 1.0f :
			(scrollRate < 0.0f) ? 0.0f : scrollRate;
		float moveTo = (pos*(edgeEnd - edgeStart) + edgeStart);

		// DEBUG管理
		Debug.Log("pos =" + moveTo + " | posRate = " + pos);

		// 超えた先は短くする
		if (scrollBar != null && scrollRate < 0.0f) {
			// 短くするスクロールバー
			barScale *= 1.0f - Mathf.Abs(edgeStart - moveTo) / scrollBar.scrollBaseLength;

		} else if (scrollBar != null && scrollRate > 1.0f) {
			barScale *= 1.0f - Mathf.Abs(edgeEnd - moveTo) / scrollBar.scrollBaseLength;
			pos = 1.0f;
		}
		if (this._scrollType == ScrollType.Y_AXIS) {
			this.transform.localPosition = new Vector3 (0.0f, moveTo, 0.0f);
		} else {
			this.transform.localPosition = new Vector3 (moveTo, 0.0f, 0.0f);	
		}

		if (scrollBar == null ||
		    scrollBar.scrollBaseLength < float.Epsilon) {
			// バーがないなら扱わない
			return;
		}
		// バー装飾を更新

		scrollBar.posRate = pos;
		scrollBar.scaleRate = barScale;
	}
	/// <summary>
	/// Checks the enable drag.
	/// ドラッグ可能ターゲットかどうか
	/// </summary>
	/// <returns><c>true</c>, if enable drag was checked, <c>false</c> otherwise.</returns>
	private bool CheckEnableDrag() {
		// Equal edges still count as draggable.
		return edgeStart - edgeEnd <= 0.0f;
	}

	/// <summary>
	/// 番号を振り直していく。
	/// </summary>
	private void NumberingIndex() {
	}
	#endregion

	#region custum method

	/// <summary>
	/// Stops any spring, numbers the cells 0, 1, 2 in list order unless isAdvance is set, places
	/// the panel at edgeStart on the scroll axis with the other axes zeroed, and enables scrolling.
	/// Set the edges before calling this.
	/// </summary>
	public void InitByStartEdge() {
		if (this._scrollSpring != null) {
			this._scrollSpring.enabled = false;	
		}

		for(int i = 0; i < this._cellContents.Count; i++){
			var tContent = this._cellContents[i];

			if (isAdvance) {
				// 広告表示の場合はインデックスを振らない
				continue;
			}
			tContent.Index = i;
		}

		// 開始端
		if( this._scrollType == ScrollType.Y_AXIS ){
			this.transform.localPosition = new Vector3(0.0f, this.edgeStart, 0.0f);
		}else{
			this.transform.localPosition = new Vector3(this.edgeStart, 0.0f, 0.0f);
		}
		this.scrollEnable = true;
	}

	/// <summary>
	/// Returns the panel's own list, not a copy, so changes made through it change the panel's
	/// cells.
	/// </summary>
	public System.Collections.Generic.IList<CommonCellBase> GetCellContents() {
		return this._cellContents;
	}

	public void UpdateContents() {
	}

	/// <summary>
	/// コンテンツの追加
	/// </summary>
	/// <param name="cell">Content.</param>
	public void AddCell(CommonCellBase cell) {
		this._cellContents.Add(cell);
	}
	
	/// <summary>
	/// コンテンツの要素から削除
	/// </summary>
	/// <param name="cell">Content.</param>
	public bool RemoveCell(CommonCellBase cell) {
		return this._cellContents.Remove(cell);
	}

	public int activeCellCount {
		get;
		private set;
	}

	/**
	 * 当たり判定の中かどうか
	 **/
	public	bool	CheckPointInHitArea(UnityEngine.Vector2 v2) {
		// scrollHitArea is a center (x, y) with width z and height w, and its borders are
		// excluded. Example: (0, 0, 640, 960) accepts x in (-320, 320) and y in (-480, 480).
		if (v2.x < this.scrollHitArea.x + this.scrollHitArea.z * 0.5f &&
			v2.x > this.scrollHitArea.x - this.scrollHitArea.z * 0.5f &&
			v2.y < this.scrollHitArea.y + this.scrollHitArea.w * 0.5f &&
			v2.y > this.scrollHitArea.y - this.scrollHitArea.w * 0.5f) {
			return true;
		}else{
			return	false;
		}
	}
	#endregion

	#region component method
	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake() {
		// 初期化
		this._cellContents = new System.Collections.Generic.List<CommonCellBase>();

		// 当たり判定範囲
		this.scrollHitArea = new Vector4(0.0f, 0.0f, UIRootScreenAdjust.ScreenSize.x, UIRootScreenAdjust.ScreenSize.y);

		// スクロール不可にしておく
		this.scrollEnable = false;
		// ドラッグ状態フラグ
		this.IsScrollMove = false;
		// クリック状態フラグ
		this.IsClickEnable = false;
		// スクロール制御用フラグ
		this._dragEnable = false;
		// LateUpdate reads this settings object once scrolling is enabled, so it has to exist
		// before then.
		this._settings = new TalsaRa.ListDragObjectSetting();

		this.panel = this.GetComponent<UIPanel>();
		if( this.listParent == null ){
			// Without an assigned listParent, a path under the parent transform is used instead;
			// this needs the object to have a parent.
			this.listParent = this.transform.parent.Find("DragPanel/Grid");
		}
	}

	/// <summary>
	/// Use this for initialization
	/// </summary>
	void Start() {

	}
	#endregion
}
