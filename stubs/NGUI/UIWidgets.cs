// Stands in for NGUI 3's widgets (UIRect, UIWidget, UIBasicSprite, UISprite, UITexture, UILabel, the 2.x UISlicedSprite/UIFilledSprite and the UISpriteMirror add-on), written from how src/ calls them.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	[System.Serializable]
	public class AnchorPoint
	{
		public Transform target;
		public int absolute;
	}

	/// <summary>
	/// Only stored; nothing here positions the rect from target and absolute, as NGUI's UIRect
	/// anchoring does.
	/// </summary>
	public AnchorPoint topAnchor = new AnchorPoint();

	public abstract float alpha { get; set; }
}

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	[SerializeField] Color mColor = Color.white;

	public virtual Material material { get; set; }
	[SerializeField] int mWidth = 100;
	[SerializeField] int mHeight = 100;

	[field: SerializeField] public Pivot pivot { get; set; } = Pivot.Center;
	[field: SerializeField] public int depth { get; set; }

	public Color color { get { return mColor; } set { mColor = value; } }
	public override float alpha { get { return mColor.a; } set { mColor.a = value; } }
	public int width { get { return mWidth; } set { mWidth = Mathf.Max(value, 2); } }
	public int height { get { return mHeight; } set { mHeight = Mathf.Max(value, 2); } }

	/// <summary>pivot を基準にしたローカルの描画範囲 (x0, y0, x1, y1)</summary>
	public Vector4 drawingDimensions
	{
		get
		{
			Vector2 offset = NGUIMath.GetPivotOffset(pivot);
			float x0 = -offset.x * mWidth;
			float y0 = -offset.y * mHeight;
			return new Vector4(x0, y0, x0 + mWidth, y0 + mHeight);
		}
	}

	public virtual void MakePixelPerfect()
	{
		Vector3 pos = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.Round(pos.x), Mathf.Round(pos.y), Mathf.Round(pos.z));
		Vector3 ls = transform.localScale;
		transform.localScale = new Vector3(Mathf.Sign(ls.x), Mathf.Sign(ls.y), 1f);
	}

	/// <summary>描き直しの印 (ここでは描画しないので何もしない)</summary>
	public void MarkAsChanged()
	{
	}
}

public abstract class UIBasicSprite : UIWidget
{
	public enum Type { Simple, Sliced, Tiled, Filled, Advanced }

	[field: SerializeField] public Type type { get; set; }

	[field: SerializeField] public float fillAmount { get; set; } = 1f;
}

/// <summary>
/// MakePixelPerfect is not overridden, so unlike NGUI's sprite the size is never taken from the
/// atlas sprite named by spriteName.
/// </summary>
public class UISprite : UIBasicSprite
{
	[field: SerializeField] public string spriteName { get; set; }

	public UIAtlas atlas { get; set; }
}

public class UISlicedSprite : UISprite
{
}

public class UIFilledSprite : UISprite
{
}

/// <summary>左右対称に描くスプライト (NGUI の追加ウィジェット)</summary>
public class UISpriteMirror : UISprite
{
}

public class UITexture : UIBasicSprite
{
	[SerializeField] Texture mTexture;

	[field: SerializeField] public override Material material { get; set; }

	public Texture mainTexture
	{
		get { return mTexture != null ? mTexture : (material != null ? material.mainTexture : null); }
		set { mTexture = value; }
	}

	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		Texture tex = mainTexture;
		if (tex == null || type == Type.Tiled)
		{
			return;
		}
		width = tex.width + (tex.width & 1);
		height = tex.height + (tex.height & 1);
	}
}

public class UILabel : UIWidget
{
	public enum Effect { None, Shadow, Outline }

	[SerializeField] string mText = "";

	[field: SerializeField] public int fontSize { get; set; } = 16;
	[field: SerializeField] public bool supportEncoding { get; set; } = true;
	[field: SerializeField] public Effect effectStyle { get; set; }
	[field: SerializeField] public Color effectColor { get; set; } = Color.black;
	[field: SerializeField] public Vector2 effectDistance { get; set; } = Vector2.one;

	public UIFont bitmapFont { get; set; }
	public UIFont font { get { return bitmapFont; } set { bitmapFont = value; } }

	/// <summary>
	/// Setting text measures no glyphs, so width and height never follow the text as NGUI's
	/// resizing label would.
	/// </summary>
	public string text { get { return mText; } set { mText = value ?? ""; } }
}
