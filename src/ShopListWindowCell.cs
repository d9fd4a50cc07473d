/*
 * Shows one product in the shop list. ShopListWindow calls SetShopData, which stores the item and
 * its bonus and sets _init; the Start coroutine waits for that flag, then writes count, granted
 * amount and price labels, adding the bonus amount to both counts when a bonus item is given.
 * InitOthers then shows either a downloaded texture or a built-in sprite chosen by the item's
 * point count.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShopListWindowCell : CommonCellBase
{
	[SerializeField] protected UILabel _countLabel = null;
	[SerializeField] protected UILabel _plusCountLabel = null;
	[SerializeField] protected UILabel _priceLabel = null;
	[SerializeField] public UITexture _iconTex = null;
	[SerializeField] private UISprite _iconSprite = null;
	public float areaHeight = 95;

	//IsLoadImage = true DownloadImage URL
	//IsLoadImage = false Use inner image
	[SerializeField] private bool IsLoadImage = true;

	private bool _init = false;
	
	/// <summary>
	/// Downloads the icon with WWW; whenever uiTexture is not null its color is set white, whether
	/// the URL is empty, the download fails or it succeeds.
	/// </summary>
	protected IEnumerator LoadImage(string reqeustURL, UITexture uiTexture)
	{
		if(string.IsNullOrEmpty(reqeustURL) || uiTexture == null)
		{
			if(uiTexture != null)
				uiTexture.color = Color.white;
			yield break;
		}

		using (WWW www = new WWW(reqeustURL))
		{
			yield return www;
							
			if(string.IsNullOrEmpty(www.error))
			{
				Texture2D tex = www.texture;

				uiTexture.mainTexture = tex;

				uiTexture.color = Color.white;
				while(!www.isDone)
				{
					yield return null;
				}
			}
			else
			{
				uiTexture.color = Color.white;
			}
		}
	}

	public IShopItem _shopItem{ get; protected set; }
	
	public InAppBonusItemDto _shopBonusItem{ get; protected set; }

	
	/// <summary>
	/// Waits frame by frame until SetShopData has run, so labels are filled only after the item is
	/// known; e.g. point 100 with bonus 20 shows 120.
	/// </summary>
	private IEnumerator Start()
	{
		while(!_init) yield return 0; //trueになるまで待機

		if( _shopBonusItem != null)
		{
			_countLabel.text = (_shopItem.point + _shopBonusItem.bonus).ToString();
			_plusCountLabel.text = "" + (_shopItem.grant + _shopBonusItem.bonus).ToString() + "";
		}
		else
		{
			_countLabel.text = _shopItem.point.ToString();
			_plusCountLabel.text = "" + _shopItem.grant.ToString() + "";
		}
		
		_priceLabel.text = _shopItem.price.ToString();
		
		InitOthers();
	}


	/// <summary>
	/// Virtual so subclasses can change the icon setup; IsLoadImage enables exactly one of the
	/// texture or the sprite.
	/// </summary>
	public virtual void InitOthers()
	{
		if(_iconTex != null)
			_iconTex.enabled = IsLoadImage;

		if(_iconSprite != null)
			_iconSprite.enabled = !IsLoadImage;
		
		if(IsLoadImage)
			StartCoroutine(LoadImage(_shopItem.img, _iconTex));
		else
			UpdateIconByItemPoint();
	}
	public void SetShopData(IShopItem item, InAppBonusItemDto shopBonusItem)
	{
		_shopItem = item;
		_shopBonusItem = shopBonusItem;
		_init = true;
	}
	
	/// <summary>
	/// Compares point with the first five entries of ShopManager.SHOP_ITEM_PRICE_COUNT_ARRAY in
	/// turn: at or below entry k gives star sprite k+1, above all five gives shop_star_06, then the
	/// sprite is resized to its pixel size.
	/// </summary>
	protected void UpdateIconByItemPoint()
	{
		if(_iconSprite == null)
			return;

		if(_shopItem.point <= ShopManager.SHOP_ITEM_PRICE_COUNT_ARRAY[0])
		{
			_iconSprite.spriteName = "shop_star_01";
		}
		else if(_shopItem.point <= ShopManager.SHOP_ITEM_PRICE_COUNT_ARRAY[1])
		{
			_iconSprite.spriteName = "shop_star_02";
		}
		else if(_shopItem.point <= ShopManager.SHOP_ITEM_PRICE_COUNT_ARRAY[2])
		{
			_iconSprite.spriteName = "shop_star_03";
		}
		else if(_shopItem.point <= ShopManager.SHOP_ITEM_PRICE_COUNT_ARRAY[3])
		{
			_iconSprite.spriteName = "shop_star_04";
		}
		else if(_shopItem.point <= ShopManager.SHOP_ITEM_PRICE_COUNT_ARRAY[4])
		{
			_iconSprite.spriteName = "shop_star_05";
		}
		else
		{
			_iconSprite.spriteName = "shop_star_06";
		}
		
		_iconSprite.MakePixelPerfect();
	}
}
