// Stands in for NGUI 3's helpers and assets (NGUITools, NGUIMath, NGUIText, NGUIDebug, Localization, UIAtlas, UIFont), written from how src/ calls them.
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
	/// <summary>go 自身から親へたどって最初に見つかった T を返す</summary>
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null)
		{
			return null;
		}
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T[] comps = t.GetComponents<T>();
			if (comps.Length > 0)
			{
				return comps[0];
			}
		}
		return null;
	}

	/// <summary>有効にするときは子がすべて無効なら子も有効にする (NGUI の互換動作)</summary>
	public static void SetActive(GameObject go, bool state)
	{
		if (go == null)
		{
			return;
		}
		if (state)
		{
			Activate(go.transform);
		}
		else
		{
			go.SetActive(false);
		}
	}

	static void Activate(Transform t)
	{
		t.gameObject.SetActive(true);
		for (int i = 0; i < t.childCount; ++i)
		{
			if (t.GetChild(i).gameObject.activeSelf)
			{
				return;
			}
		}
		for (int i = 0; i < t.childCount; ++i)
		{
			Activate(t.GetChild(i));
		}
	}

	public static BoxCollider AddWidgetCollider(GameObject go)
	{
		if (go == null)
		{
			return null;
		}
		BoxCollider box = go.GetComponent<BoxCollider>();
		if (box == null)
		{
			box = go.AddComponent<BoxCollider>();
			box.isTrigger = true;
		}
		UpdateWidgetCollider(box);
		return box;
	}

	public static void UpdateWidgetCollider(GameObject go)
	{
		if (go == null)
		{
			return;
		}
		BoxCollider box = go.GetComponent<BoxCollider>();
		if (box != null)
		{
			UpdateWidgetCollider(box);
		}
	}

	/// <summary>コライダーをウィジェット (無ければ子のウィジェット全体) の大きさに合わせる</summary>
	static void UpdateWidgetCollider(BoxCollider box)
	{
		UIWidget w = box.GetComponent<UIWidget>();
		if (w != null)
		{
			Vector4 dr = w.drawingDimensions;
			box.center = new Vector3((dr.x + dr.z) * 0.5f, (dr.y + dr.w) * 0.5f, 0f);
			box.size = new Vector3(dr.z - dr.x, dr.w - dr.y, 0f);
		}
		else
		{
			Bounds b = NGUIMath.CalculateRelativeWidgetBounds(box.transform);
			box.center = b.center;
			box.size = new Vector3(b.size.x, b.size.y, 0f);
		}
	}

	public static void SetLayer(GameObject go, int layer)
	{
		go.layer = layer;
		Transform t = go.transform;
		for (int i = 0; i < t.childCount; ++i)
		{
			SetLayer(t.GetChild(i).gameObject, layer);
		}
	}

	/// <summary>親から外して破棄する</summary>
	public static void Destroy(Object obj)
	{
		if (obj == null)
		{
			return;
		}
		if (obj is Transform)
		{
			obj = ((Transform)obj).gameObject;
		}
		if (obj is GameObject)
		{
			((GameObject)obj).transform.parent = null;
		}
		Object.Destroy(obj);
	}

	/// <summary>
	/// Unlike NGUI, which first looks through the cameras carrying a UICamera, this checks
	/// Camera.main and then every enabled camera; for layer 5 the mask is 1 &lt;&lt; 5 = 32.
	/// </summary>
	public static Camera FindCameraForLayer(int layer)
	{
		int layerMask = 1 << layer;
		Camera cam = Camera.main;
		if (cam != null && (cam.cullingMask & layerMask) != 0)
		{
			return cam;
		}
		foreach (Camera c in Camera.allCameras)
		{
			if (c != null && c.enabled && (c.cullingMask & layerMask) != 0)
			{
				return c;
			}
		}
		return null;
	}
}

public static class NGUIMath
{
	/// <summary>trans の下の有効なウィジェットを trans のローカル座標で囲む範囲</summary>
	public static Bounds CalculateRelativeWidgetBounds(Transform trans)
	{
		bool found = false;
		Vector3 min = Vector3.zero;
		Vector3 max = Vector3.zero;
		foreach (UIWidget w in trans.GetComponentsInChildren<UIWidget>())
		{
			if (!w.enabled)
			{
				continue;
			}
			Vector4 d = w.drawingDimensions;
			Vector3[] corners = { new Vector3(d.x, d.y, 0f), new Vector3(d.x, d.w, 0f), new Vector3(d.z, d.w, 0f), new Vector3(d.z, d.y, 0f) };
			foreach (Vector3 corner in corners)
			{
				Vector3 v = trans.InverseTransformPoint(w.transform.TransformPoint(corner));
				min = found ? Vector3.Min(min, v) : v;
				max = found ? Vector3.Max(max, v) : v;
				found = true;
			}
		}
		Bounds b = new Bounds(min, Vector3.zero);
		b.Encapsulate(max);
		return b;
	}

	internal static Vector2 GetPivotOffset(UIWidget.Pivot pv)
	{
		Vector2 v = Vector2.zero;
		if (pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Bottom)
		{
			v.x = 0.5f;
		}
		else if (pv == UIWidget.Pivot.TopRight || pv == UIWidget.Pivot.Right || pv == UIWidget.Pivot.BottomRight)
		{
			v.x = 1f;
		}
		if (pv == UIWidget.Pivot.Left || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Right)
		{
			v.y = 0.5f;
		}
		else if (pv == UIWidget.Pivot.TopLeft || pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.TopRight)
		{
			v.y = 1f;
		}
		return v;
	}

	/// <summary>フレーム時間に依らないばねの補間係数</summary>
	internal static float SpringLerp(float strength, float deltaTime)
	{
		if (deltaTime > 1f)
		{
			deltaTime = 1f;
		}
		int ms = Mathf.RoundToInt(deltaTime * 1000f);
		float cumulative = 0f;
		for (int i = 0; i < ms; ++i)
		{
			cumulative = Mathf.Lerp(cumulative, 1f, 0.001f * strength);
		}
		return cumulative;
	}
}

public static class NGUIText
{
	/// <summary>色を "RRGGBB" にする ([RRGGBB] の書式用)</summary>
	public static string EncodeColor(Color c)
	{
		int r = Mathf.RoundToInt(Mathf.Clamp01(c.r) * 255f);
		int g = Mathf.RoundToInt(Mathf.Clamp01(c.g) * 255f);
		int b = Mathf.RoundToInt(Mathf.Clamp01(c.b) * 255f);
		return ((r << 16) | (g << 8) | b).ToString("X6");
	}
}

public class NGUIDebug : MonoBehaviour
{
	/// <summary>
	/// Only stores the flag; unlike NGUI, setting it shows no raycast hits.
	/// </summary>
	public static bool debugRaycast { get; set; }
}

public static class Localization
{
	static Dictionary<string, string> mDictionary = new Dictionary<string, string>();
	static string mLanguage;

	/// <summary>設定すると Resources の同名テキスト ("key = value" の行) を読み込む</summary>
	public static string language
	{
		get { return mLanguage; }
		set
		{
			mLanguage = value;
			mDictionary.Clear();
			TextAsset asset = Resources.Load(value, typeof(TextAsset)) as TextAsset;
			if (asset == null || asset.text == null)
			{
				return;
			}
			foreach (string line in asset.text.Split('\n'))
			{
				int eq = line.IndexOf('=');
				if (eq > 0 && !line.StartsWith("//"))
				{
					mDictionary[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
				}
			}
		}
	}

	/// <summary>読み込んだ表の値。無ければ key をそのまま返す</summary>
	public static string Get(string key)
	{
		string val;
		return (key != null && mDictionary.TryGetValue(key, out val)) ? val : key;
	}
}

/// <summary>
/// Holds no sprites, material or texture here, unlike NGUI's atlas, so nothing that asks an atlas
/// for sprite data can find any.
/// </summary>
public class UIAtlas : MonoBehaviour
{
}

/// <summary>
/// Holds no glyphs or material, unlike NGUI's font; labels given one are never measured or drawn by
/// it.
/// </summary>
public class UIFont : MonoBehaviour
{
}
