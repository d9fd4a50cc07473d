// Stands in for NGUI 3's layout classes (UIPanel, UIDrawCall, UIRoot, UIAnchor, UIScrollView, UIGrid, UIWidgetContainer), written from how src/ calls them.
using System.Collections.Generic;
using UnityEngine;

public class UIDrawCall : MonoBehaviour
{
	public enum Clipping { None = 0, SoftClip = 3 }
}

public class UIPanel : UIRect
{
	public enum RenderQueue { Automatic, StartAt, Explicit }

	public RenderQueue renderQueue = RenderQueue.Automatic;
	public int startingRenderQueue = 3000;
	public bool widgetsAreStatic = false;

	[SerializeField] float mAlpha = 1f;

	[field: SerializeField] public int sortingOrder { get; set; }
	[field: SerializeField] public UIDrawCall.Clipping clipping { get; set; }
	[field: SerializeField] public Vector4 clipRange { get; set; }
	[field: SerializeField] public Vector2 clipSoftness { get; set; } = new Vector2(4f, 4f);
	[field: SerializeField] public Vector2 clipOffset { get; set; }

	public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }

	/// <summary>clipOffset を足したクリップ範囲 (中心 x, y, 幅, 高さ)</summary>
	public Vector4 finalClipRegion
	{
		// Always adds clipOffset to clipRange; NGUI's panel gives a screen-sized region instead
		// when clipping is None.
		get { return new Vector4(clipRange.x + clipOffset.x, clipRange.y + clipOffset.y, clipRange.z, clipRange.w); }
	}

	public void SetRect(float x, float y, float width, float height)
	{
		int w = Mathf.Max((Mathf.FloorToInt(width + 0.5f) >> 1) << 1, 2);
		int h = Mathf.Max((Mathf.FloorToInt(height + 0.5f) >> 1) << 1, 2);
		clipRange = new Vector4(Mathf.Floor(x + 0.5f), Mathf.Floor(y + 0.5f), w, h);
	}
}

public class UIRoot : MonoBehaviour
{
	public int manualWidth = 1280;
	public int manualHeight = 720;

	/// <summary>高さを manualHeight に合わせる (ゲームは manualHeight を決めて使う)</summary>
	public int activeHeight
	{
		get { return manualHeight; }
	}

	/// <summary>
	/// Unlike NGUI's UIRoot, no scaling style or screen height is consulted: the scale is always 2
	/// / manualHeight, e.g. 2/720 for the default.
	/// </summary>
	void Update()
	{
		if (activeHeight > 0)
		{
			float size = 2f / activeHeight;
			transform.localScale = new Vector3(size, size, size);
		}
	}
}

/// <summary>
/// Has no Update, so unlike NGUI's anchor it never moves the object to side or relativeOffset; the
/// fields are only stored.
/// </summary>
public class UIAnchor : MonoBehaviour
{
	public enum Side { BottomLeft, Left, TopLeft, Top, TopRight, Right, BottomRight, Bottom, Center }

	[System.NonSerialized] public Camera uiCamera = null;
	[System.NonSerialized] public GameObject container = null;
	public Side side = Side.Center;
	public bool runOnlyOnce = true;
	public Vector2 relativeOffset = Vector2.zero;
}

[RequireComponent(typeof(UIPanel))]
public class UIScrollView : MonoBehaviour
{
	UIPanel mPanel;

	public UIPanel panel
	{
		get
		{
			if (mPanel == null)
			{
				mPanel = GetComponent<UIPanel>();
			}
			return mPanel;
		}
	}

	/// <summary>中身の左上をクリップ範囲の左上に合わせる</summary>
	public void ResetPosition()
	{
		Bounds b = NGUIMath.CalculateRelativeWidgetBounds(transform);
		if (b.size.x == 0f || b.size.y == 0f)
		{
			return;
		}
		Vector4 clip = panel.finalClipRegion;
		float ox = b.min.x + clip.z * 0.5f;
		float oy = b.max.y - clip.w * 0.5f;
		if (panel.clipping == UIDrawCall.Clipping.SoftClip)
		{
			ox -= panel.clipSoftness.x;
			oy += panel.clipSoftness.y;
		}
		Vector3 pos = transform.localPosition;
		transform.localPosition = new Vector3(pos.x + clip.x - ox, pos.y + clip.y - oy, pos.z);
		panel.clipOffset = new Vector2(ox - panel.clipRange.x, oy - panel.clipRange.y);
	}
}

public class UIWidgetContainer : MonoBehaviour
{
}

public class UIGrid : UIWidgetContainer
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive = true;

	public bool repositionNow
	{
		set
		{
			if (value)
			{
				enabled = true;
			}
		}
	}

	void Start()
	{
		Reposition();
		enabled = false;
	}

	void Update()
	{
		Reposition();
		enabled = false;
	}

	/// <summary>子を cellWidth × cellHeight の升目に並べる</summary>
	public void Reposition()
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform t = transform.GetChild(i);
			if (!hideInactive || t.gameObject.activeSelf)
			{
				list.Add(t);
			}
		}
		int x = 0;
		int y = 0;
		foreach (Transform t in list)
		{
			float z = t.localPosition.z;
			t.localPosition = (arrangement == Arrangement.Horizontal)
				? new Vector3(cellWidth * x, -cellHeight * y, z)
				: new Vector3(cellWidth * y, -cellHeight * x, z);
			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}
	}
}
