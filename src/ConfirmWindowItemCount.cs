/*
 * Builds a confirmation window that shows an item icon with a count beside the main text, and maps
 * between its own item kinds and GameDefine.ItemType. OnConfirmStart loads the prefab under
 * _mainObject, anchors it to windowSprite, fills the text, count and icon, and sets the window
 * size. It keeps the count label in _countLabel, so UpdateCountText works only after
 * OnConfirmStart has run. The two static GetType overloads convert item kinds in each direction.
 */
using UnityEngine;
using System;

/// <summary>
/// 個数指定アイテムの確認ウィンドウ
/// </summary>
public class ConfirmWindowItemCount : ConfirmWindow
{

	//----------------------------------------------
	// enum
	//----------------------------------------------

	public enum ItemType
	{
		NONE,
		STAR,
		MEDAL,
		RANKING_UP,
		MOON,
		HIME,
		GAME_MONEY,
		TOWER_ITEM,
	}

	//----------------------------------------------
	// メンバ変数
	//----------------------------------------------
		
	// UI
	protected UILabel _countLabel;
	/// <summary>
	/// Declared here but not used in this class.
	/// </summary>
	protected UIWidgetContainerOld widgetContainer;
	

	//----------------------------------------------
	// プロパティ
	//----------------------------------------------

	// 個数
	public int Count { get; set; }

	// アイテム種別
	public ItemType Item { get; set; }


	//----------------------------------------------
	// パブリックメソッド
	//----------------------------------------------

	// 個数の設定
	/// <param name="pCount">P count.</param>
	public void UpdateCountText( int pCount )
	{
		// _countLabel is assigned only in OnConfirmStart, so calling this before then leaves it
		// null.
		Count = pCount;
		_countLabel.text = Count.ToString();
	}


	//----------------------------------------------
	// 確認開始
	//----------------------------------------------

	/// <summary>
	/// Raises the confirm start event.
	/// </summary>
	protected override void OnConfirmStart()
	{
		// インスタンス生成 親にアタッチ
		GameObject instance = (GameObject)GameObject.Instantiate(Resources.Load("Shared/Prefabs/ConfirmWindowItemCount"));
		// Parents the new prefab instance under _mainObject and resets its local transform.
		GameUtility.InitializeLocalTransform(_mainObject, instance);

		UIAnchor anchor = instance.GetComponent<UIAnchor>();
		// Anchors the prefab to the window sprite so it follows the window's position.
		anchor.container = windowSprite.gameObject;

		// メインラベル
		mainLabel = instance.transform.Find ("Text").GetComponent<UILabel>();
		mainLabel.text = MainText;
		// Only LEFT and CENTER change the pivot; any other alignment keeps the prefab's pivot.
		switch (MainTextAlign)
		{
		case Align.LEFT:
			mainLabel.pivot = UIWidget.Pivot.TopLeft;
			break;
		case Align.CENTER:
			mainLabel.pivot = UIWidget.Pivot.Top;
			break;
		}
		mainLabel.topAnchor.target = windowSprite.transform;
		// Puts the label's top 55 units below the window sprite's top edge.
		mainLabel.topAnchor.absolute = -55;

		// アイテム数量Label
		UILabel countLabel = instance.transform.Find("Icon/Count").GetComponent<UILabel>();
		countLabel.text = Count.ToString();
		// Keeps the label so UpdateCountText can change the shown count later.
		_countLabel = countLabel;

		// スプライト名
		UISprite sprite = instance.transform.Find("Icon").GetComponent<UISprite>();
		// HIME, GAME_MONEY, TOWER_ITEM and NONE have no case here, so the icon keeps the prefab's
		// sprite.
		switch( this.Item )
		{
		case ItemType.MEDAL:
			sprite.spriteName = "shop_icon_medal";
			break;
		case ItemType.STAR:
			sprite.spriteName = "shop_icon_star";
			break;
		case ItemType.RANKING_UP:
			sprite.spriteName = "shop_icon_perfume";
			break;
		case ItemType.MOON:
			sprite.spriteName = "shop_icon_moon";
			break;
		}
		
		//-- サイズ計算
		size = new Vector2(540, 390 + mainLabel.height);
		yoffset = 0.0f;
	}

	//----------------------------------------------
	// スタティックメソッド
	//----------------------------------------------

	/// <summary>
	/// Type取得
	/// </summary>
	/// <returns>Type</returns>
	/// <param name="type"></param>
	public static ConfirmWindowItemCount.ItemType GetType( GameDefine.ItemType type )
	{
		// HIME, GAME_MONEY and TOWER_ITEM each map to the value of the same name, and any unlisted
		// type gives NONE.
		switch( type )
		{
		case GameDefine.ItemType.POINT:
			return ConfirmWindowItemCount.ItemType.MEDAL;
		case GameDefine.ItemType.REAL_MONEY:
			return ConfirmWindowItemCount.ItemType.STAR;
		case GameDefine.ItemType.RANKING_POINT_UP:
			return ConfirmWindowItemCount.ItemType.RANKING_UP;
		case GameDefine.ItemType.MOON_PIECE:
			return ConfirmWindowItemCount.ItemType.MOON;
		case GameDefine.ItemType.HIME:
			return ConfirmWindowItemCount.ItemType.HIME;
		case GameDefine.ItemType.GAME_MONEY:
			return ConfirmWindowItemCount.ItemType.GAME_MONEY;
		case GameDefine.ItemType.TOWER_ITEM:
			return ConfirmWindowItemCount.ItemType.TOWER_ITEM;
		default:
			return ConfirmWindowItemCount.ItemType.NONE;
		}
	}

	/// <summary>
	/// Type取得
	/// </summary>
	/// <returns>Type</returns>
	/// <param name="type"></param>
	public static GameDefine.ItemType GetType( ConfirmWindowItemCount.ItemType type )
	{
		// Only MEDAL, STAR, RANKING_UP, MOON and TOWER_ITEM map back, so HIME and GAME_MONEY also
		// return GameDefine.ItemType.NONE here.
		switch( type )
		{
		case ConfirmWindowItemCount.ItemType.MEDAL:
			return GameDefine.ItemType.POINT;
		case ConfirmWindowItemCount.ItemType.STAR:
			return GameDefine.ItemType.REAL_MONEY;
		case ConfirmWindowItemCount.ItemType.RANKING_UP:
			return GameDefine.ItemType.RANKING_POINT_UP;
		case ConfirmWindowItemCount.ItemType.MOON:
			return GameDefine.ItemType.MOON_PIECE;
		case ConfirmWindowItemCount.ItemType.TOWER_ITEM:
			return GameDefine.ItemType.TOWER_ITEM;
		default:
			return GameDefine.ItemType.NONE;
		}				
	}

}
