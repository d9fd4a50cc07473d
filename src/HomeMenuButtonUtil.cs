/*
 * Creates home-menu buttons from prefabs under Resources and anchors each one in a grid of rows.
 * The three public Create methods differ only in prefab path and component type, and all pass
 * through the generic Create. Create loads and instantiates the prefab, parents it, sizes it from
 * the PositionType, sets its title and then anchors it through LayoutMenuButton. The anchor is a
 * fraction of the screen: x is 0 or ±SIDE_X, and y drops by ROW_STEP for each row index.
 */
using UnityEngine;

/// <summary>
/// ホームのメニューボタンを作って並べる
/// </summary>
public static class HomeMenuButtonUtil
{
	/// <summary>
	/// 行の中の位置(SMALL_は低いボタン)
	/// </summary>
	public enum PositionType
	{
		CENTER,
		LEFT,
		RIGHT,
		SMALL_CENTER,
		SMALL_LEFT,
		SMALL_RIGHT,
	}

	/// <summary>
	/// Only CENTER gets WIDE_WIDTH; every other position, SMALL_CENTER included, gets HALF_WIDTH,
	/// and the three SMALL_ positions use SMALL_HEIGHT instead of HEIGHT.
	/// </summary>
	private const int WIDE_WIDTH = 520;
	private const int HALF_WIDTH = 256;
	private const int HEIGHT = 100;
	private const int SMALL_HEIGHT = 80;

	/// <summary>
	/// 行の間隔(画面の高さに対する割合)
	/// </summary>
	private const float ROW_STEP = 0.13f;

	/// <summary>
	/// 左右のボタンの中心(画面の幅に対する割合)
	/// </summary>
	private const float SIDE_X = 0.21f;

	public static CommonMenuButton CreateButton(GameObject parent, string title, CommonMenuButton.ColorType color, int index, float offset, PositionType position, float offsetUp = 0f)
	{
		return Create<CommonMenuButton>("Shared/Prefabs/CommonMenuButton", parent, title, color, index, offset, position, offsetUp);
	}

	public static AttributeMenuButton CreateAttributeMenuButton(GameObject parent, string title, CommonMenuButton.ColorType color, int index, float offset, PositionType position, float offsetUp = 0f)
	{
		return Create<AttributeMenuButton>("Shared/Prefabs/AttributeMenuButton", parent, title, color, index, offset, position, offsetUp);
	}

	public static FriendMenuButton CreateFriendMenuButton(GameObject parent, string title, CommonMenuButton.ColorType color, int index, float offset, PositionType position, float offsetUp = 0f)
	{
		return Create<FriendMenuButton>("Shared/Prefabs/FriendMenuButton", parent, title, color, index, offset, position, offsetUp);
	}

	/// <summary>
	/// index行目のpositionに置く
	/// </summary>
	public static void LayoutMenuButton(CommonMenuButton button, int index, PositionType position, float offset)
	{
		Vector2 relativeOffset;
		// This overload passes offsetUp as 0, so only offset sets where row zero sits.
		LayoutMenuButton(index, position, offset, 0f, out relativeOffset);
		button.anchor.relativeOffset = relativeOffset;
	}

	/// <summary>
	/// index行目のpositionのアンカー位置を返す
	/// </summary>
	public static void LayoutMenuButton(int index, PositionType position, float offset, float offsetUp, out Vector2 relativeOffset)
	{
		float x = 0f;
		if (position == PositionType.LEFT || position == PositionType.SMALL_LEFT)
		{
			x = -SIDE_X;
		}
		else if (position == PositionType.RIGHT || position == PositionType.SMALL_RIGHT)
		{
			x = SIDE_X;
		}
		// For example, index 2 with offset 0.3 and offsetUp 0 gives y = 0.3 - 2 × 0.13 = 0.04, so
		// a RIGHT button anchors at (0.21, 0.04) and a CENTER button at (0, 0.04).
		relativeOffset = new Vector2(x, offset + offsetUp - index * ROW_STEP);
	}

	private static T Create<T>(string prefabPath, GameObject parent, string title, CommonMenuButton.ColorType color, int index, float offset, PositionType position, float offsetUp) where T : CommonMenuButton
	{
		GameObject go = (GameObject)Object.Instantiate(Resources.Load(prefabPath));
		GameUtility.InitializeLocalTransform(parent, go);
		T button = go.GetComponent<T>();
		bool isSmall = position == PositionType.SMALL_CENTER || position == PositionType.SMALL_LEFT || position == PositionType.SMALL_RIGHT;
		// Width is tested against CENTER alone, so SMALL_CENTER falls to HALF_WIDTH and only the
		// isSmall test tells it apart from LEFT or RIGHT.
		button.Initialize(color, position == PositionType.CENTER ? WIDE_WIDTH : HALF_WIDTH, isSmall ? SMALL_HEIGHT : HEIGHT);
		button.SetTitle(title);
		Vector2 relativeOffset;
		LayoutMenuButton(index, position, offset, offsetUp, out relativeOffset);
		button.anchor.relativeOffset = relativeOffset;
		return button;
	}
}
