using UnityEngine;

/// <summary>
/// アセット確認ツールの画面ドラッグ (バトルオブジェクトを回す)
/// </summary>
public class AssetsCheckScreenTouchController : MonoBehaviour
{
	/// <summary>
	/// ドラッグした量を受け取る
	/// </summary>
	public System.Action<Vector2> dragAction;

	void OnDrag(Vector2 delta)
	{
		if (dragAction != null)
		{
			dragAction(delta);
		}
	}
}
