/*
 * Static helpers shared across the game: reparenting with a reset local transform, converting
 * positions into NGUI coordinates, formatting numbers as text, and choosing a hime's talk type
 * from love thresholds.
 */
using UnityEngine;

/// <summary>
/// ゲーム全体で使う汎用処理
/// </summary>
public static class GameUtility
{
	/// <summary>
	/// 子ノードに追加し、ローカルのTransformを初期化する
	/// </summary>
	public static void InitializeLocalTransform(GameObject parent, GameObject child)
	{
		Transform t = child.transform;
		// The parent is set first, then the local values are reset, so the child sits at the
		// parent's origin with no rotation, unit scale and the parent's layer; the layer is set on
		// the child object only.
		t.parent = parent.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		child.layer = parent.layer;
	}

	/// <summary>
	/// 最前面のUIRootのオブジェクトを返す
	/// </summary>
	public static GameObject GetTopUIRootObject()
	{
		return ScreenManager.GetRootObject().gameObject;
	}

	/// <summary>
	/// UIRootから見たNGUI上の座標を返す
	/// </summary>
	public static Vector3 GetNGUIGlobalPosition(GameObject go)
	{
		// Expresses the object's world position in the local space of its hierarchy's root
		// transform.
		return go.transform.root.InverseTransformPoint(go.transform.position);
	}

	/// <summary>
	/// ワールド座標をNGUIの画面座標に変換する
	/// </summary>
	public static Vector3 ConvertWorldToNGUIScreen(Camera camera, Vector3 pos, bool isCenter)
	{
		Vector3 screen = camera.WorldToScreenPoint(pos);
		if (isCenter)
		{
			// Moves the origin from the bottom-left corner to the screen centre.
			screen.x -= Screen.width * 0.5f;
			screen.y -= Screen.height * 0.5f;
		}
		// Scales pixels to the ScreenManager active height; e.g. Screen.height 1920 and active
		// height 960 give ratio 0.5, so screen x 100 becomes 50. Depth is dropped.
		float ratio = (float)ScreenManager.GetActiveHeight() / Screen.height;
		return new Vector3(screen.x * ratio, screen.y * ratio, 0f);
	}

	/// <summary>
	/// 3桁ごとにカンマを入れた文字列にする
	/// </summary>
	public static string ConvertCommaNumberString(long number)
	{
		// E.g. 1234567 becomes "1,234,567" and 0 becomes "0".
		return number.ToString("#,0");
	}

	/// <summary>
	/// 桁数に合わせて0で埋めた文字列にする
	/// </summary>
	public static string ConvertID2String(int id, int digit)
	{
		// PadLeft never shortens the text: id 7 with digit 3 gives "007", id 12345 with digit 3
		// stays "12345".
		return id.ToString().PadLeft(digit, '0');
	}

	/// <summary>
	/// 好感度に応じた姫の台詞の種類を返す
	/// </summary>
	public static GameDefine.HimeWordType GetTalkType(HimeWork work, int love)
	{
		int index = 0;
		// Index 0 of HimeLoveUp is never tested, and the last index whose threshold is met wins;
		// e.g. love that meets the thresholds at 1 and 2 gives index 2, so LOVE_1 + 1.
		for (int i = 1; i < GameDefine.HimeLoveUp.Length; i++)
		{
			if (love >= GameDefine.HimeLoveUp[i])
			{
				index = i;
			}
		}
		return index == 0 ? GameDefine.HimeWordType.APPEARANCE : GameDefine.HimeWordType.LOVE_1 + (index - 1);
	}
}
