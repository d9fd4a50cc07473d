/*
 * Shows a message window topped by an icon: either a sprite from IconName or a princess icon made
 * by SetHimeIcon. The public setters only store values. OnConfirmStart reads them when it builds
 * the prefab, so they must be called before the window starts.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConfirmWindowIconTop : ConfirmWindow 
{
	private UILabel _textLabel;
	
	private UISprite _icon;
	private UILabel _title;
	private UISprite _base;

	/// <summary>
	/// Applied to the icon and its base only when Title is non-null; otherwise the prefab's own
	/// positions stand.
	/// </summary>
	private Vector3 defaultIconPos = new Vector3( 0f, -133f, 0f );
	private Vector2 defaultWindoSize = new Vector2 (540f,430f);

	#region public
	/// <summary>親オブジェクトから見たアイコン位置を変更.</summary>
	public void SetIconPosition( Vector3 iconPos )
	{
		defaultIconPos = iconPos;
	}
	
	/// <summary>ウィンドウのサイズを変更.</summary>
	public void SetWindowSize( Vector2 windoSize )
	{
		defaultWindoSize = windoSize;
	}
	
	/// <summary>姫のアイコンを指定.</summary>
	/// <param name="id">姫のレアリティ/キャラクターID.</param>
	/// <param name="abilites">姫のアビリティ.</param>
	public void SetHimeIcon( int id, List<HimeAbilityInfo> abilites = null )
	{
		PrincessIconController icon = null;
		if(abilites == null)
		{
			icon = PrincessIconController.CreateSimple(gameObject , id);
		}
		else
		{
			icon = PrincessIconController.CreateSimple(gameObject , id , abilites);
		}
		icon.transform.localPosition = new Vector3(0 , 96.0f , -1);
		icon.SetDepth(5);
		// isHideBase makes OnConfirmStart disable the prefab's icon base and sprite. Only the
		// princess icon then shows, placed at (0, 96, -1) with depth 5.
		isHideBase = true;
	}
	
	/// <summary>アイテムを指定.</summary>
	/// <param name="item">アイテムデータ.</param>
	public void SetItemIcon( ItemData item )
	{
		IconName = GameDefine.GetItemDataSpriteName ( item );
	}

	/// <summary>アイテムを指定.</summary>
	/// <param name="type">アイテム種類.</param>
	public void SetItemIcon( GameDefine.ItemType type )
	{
		IconName = GameDefine.GetItemTypeSpriteName( type );
	}

	#endregion

	protected override void OnConfirmStart()
	{
		GameObject mainObject 
			= (GameObject)Instantiate( Resources.Load("Shared/Prefabs/ConfirmWindowIconTop") );
		GameUtility.InitializeLocalTransform( _mainObject, mainObject );

		mainObject.GetComponent<UIAnchor>().container = windowSprite.gameObject;
		
		_textLabel = mainObject.transform.Find("Text").GetComponent<UILabel>();
		
		_icon = mainObject.transform.Find("Icon").GetComponent<UISprite>();
		_base = mainObject.transform.Find("IconBase").GetComponent<UISprite>();
		
		_title = mainObject.transform.Find("Title").GetComponent<UILabel>();
		
		_textLabel.text = MainText;
		
		// An empty IconName keeps the prefab's default sprite.
		if(!string.IsNullOrEmpty(IconName))
		{
			_icon.spriteName = IconName;
		}

		if(Title != null)
		{
			_title.text = Title;
			_icon.transform.localPosition = defaultIconPos;
			_base.transform.localPosition = defaultIconPos;
		}
		else
		{
			_title.text = string.Empty;
		}
	
		if(isHideBase)
		{
			_base.enabled = false;
			_icon.enabled = false;	
		}	

		// Only LEFT and CENTER change the pivot; any other alignment leaves the prefab's pivot as
		// it was.
		switch(MainTextAlign)
		{
		case Align.LEFT:
			_textLabel.pivot = UIWidget.Pivot.TopLeft;
			break;
		case Align.CENTER:
			_textLabel.pivot = UIWidget.Pivot.Top;
			break;
		}
		// This is 540 by 430 unless SetWindowSize was called first.
		size = defaultWindoSize;
		yoffset = 0f;
	}
}
