/*
 * Builds a princess icon cell from a prefab and shows its CellType flags as overlay sprites and
 * icon settings. Create instantiates the prefab and assigns Work. Start then finds the child
 * sprites, builds the icon from Work, applies the current flags, wires the click and long-press
 * handlers and sets Ready. Type stays NONE from Awake until SetCellType, and UpdateCellType must
 * be called afterwards to redraw.
 */
using UnityEngine;
using System.Collections;
using System;

// System.Collectionsの後にInteger64を再定義している.
using Int64 = System.Int64;

public class PartyPrincessCell : CommonCellBase {

	/// <summary>
	/// Each value is one bit, so states combine, for example SELECT | PARTY gives 3.
	/// </summary>
	[Flags] public enum CellType : int {
		NONE		= 0,
		SELECT 		= 1 << 0,
		PARTY		= 1 << 1,
		FAV			= 1 << 2,
		GRAY		= 1 << 3,
		BLANK		= 1 << 4,
		DISDUPLI	= 1 << 5,
		DISLVMAX	= 1 << 6,
		LOVE_UP     = 1 << 7
	};

	public CellType Type { get; private set; }
	public HimeWork Work { get; private set; }

	private Action<CommonCellBase> _longPressAction = null;
	public Action<CommonCellBase> LongPressAction
	{
		get { return _longPressAction; }
		// Re-wiring on assignment lets a handler set after Start take effect; before Start _icon
		// is null, and Start wires it itself.
		set { 
			_longPressAction = value;
			SetIconLongPressAction();
		}
	}

	private PrincessIconController _icon;
	private UISprite _infoSprite;
	private UISprite _selectSprite;
	private UISprite _disableSprite;

	public static PartyPrincessCell Create(HimeWork work) {
		GameObject obj = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(HomeSceneDefine.COMMON_PREFAB_DIRECTORY + "PartyPrincessCell"));
		PartyPrincessCell cell = obj.GetComponent<PartyPrincessCell>();
		cell.Work = work;
		return cell;
	}

	void Awake() {
		Type = CellType.NONE;
	}

	// Use this for initialization
	void Start () {
		_infoSprite = transform.Find("Info").GetComponent<UISprite>();
		_infoSprite.enabled = false;
		
		_selectSprite = transform.Find("Select").GetComponent<UISprite>();
		_selectSprite.enabled = false;
		
		_disableSprite = transform.Find("Disable").GetComponent<UISprite>();
		_disableSprite.enabled = false;

		// The icon is built from Work here, so Work must already be set, as Create does.
		_icon = PrincessIconController.CreateFull(this.gameObject, Work, PrincessIconController.IconMode.LV, true);
		UpdateCellType();

		SetIconClickAction();
		SetIconLongPressAction();

		Ready = true;

	}

	void SetIconClickAction() {
		if (_icon != null) {
			_icon.ClickAction = (PrincessIconController icon) => {
				// The click is forwarded only while the input position is inside the drag panel's
				// hit area, and it passes the cell on the icon's parent rather than the icon.
				if(_dragPanel!=null && _dragPanel.CheckPointInHitArea(InputManager.position) && ClickAction != null) ClickAction(icon.transform.parent.GetComponent<CommonCellBase>());	
			};
		}
	}

	void SetIconLongPressAction() {
		if (_icon != null) {
			_icon.LongPressAction = (PrincessIconController icon) => {
				if(_dragPanel!=null && _dragPanel.CheckPointInHitArea(InputManager.position) && LongPressAction != null) LongPressAction(icon.transform.parent.GetComponent<CommonCellBase>());
			};	
		}
	}

	/// <summary>
	/// True only when every bit of the argument is set; NONE gives true for any Type, since Type
	/// &amp; 0 equals 0.
	/// </summary>
	public bool IsCellTypeFlag(CellType type) {
		return (Type & type) == type;
	}

	public void SetCellType(CellType type) {
		Type = type;
	}

	public CellType GetCellType(){
		return Type;
	}

	/// <summary>
	/// Needs the icon created in Start, so calling it earlier fails.
	/// </summary>
	public void UpdateHimeIcon(HimeWork work, PrincessIconController.IconMode mode) {
		Work = work;
		_icon.UpdateIcon(work, mode);
	}
	
	public void UpdateCellType() {
		_dragPanel.panel.widgetsAreStatic = false;
		if (IsCellTypeFlag(CellType.SELECT)) {
			_selectSprite.spriteName = "party_selectedframe";
			_selectSprite.enabled = true;
			_selectSprite.MakePixelPerfect();
		}
		else {
			_selectSprite.enabled = false;
		}
		
		// The party badge is shown only for PARTY; FAV or any other state hides it.
		if (IsCellTypeFlag(CellType.PARTY)) {
			_infoSprite.spriteName = "princess_icon_party";
			_infoSprite.enabled = true;
			_infoSprite.MakePixelPerfect();
		}
		else if (IsCellTypeFlag(CellType.FAV)) {
			_infoSprite.enabled = false;
		}
		else {
			_infoSprite.enabled = false;
		}
		
		// DISDUPLI is checked before DISLVMAX, so when both are set the duplicate sprite wins;
		// either one switches the icon to IconMode.NONE.
		if (IsCellTypeFlag(CellType.DISDUPLI)) {
			_disableSprite.spriteName = "princess_disable_dupli";
			_disableSprite.enabled = true;
			_disableSprite.MakePixelPerfect();
			UpdateHimeIcon(Work, PrincessIconController.IconMode.NONE);
		}
		else if (IsCellTypeFlag(CellType.DISLVMAX)) {
			_disableSprite.spriteName = "princess_disable_lvmax";
			_disableSprite.enabled = true;
			_disableSprite.MakePixelPerfect();
			UpdateHimeIcon(Work, PrincessIconController.IconMode.NONE);
		}
		else {
			_disableSprite.enabled = false;
		}
		
		if (IsCellTypeFlag(CellType.GRAY)) {
			_icon.SetPrincessImageColor(Color.gray);
		}
		else {
			_icon.SetPrincessImageColor(Color.white);
		}

		if (IsCellTypeFlag(CellType.BLANK)) {
			_icon.IsBlank = true;
		}
		else {
			_icon.IsBlank = false;
		}

		_dragPanel.panel.widgetsAreStatic = false;
	}

	private IEnumerator SetPrincessImageColor(Color c) {
		while(_icon == null) {
			yield return 0;
		}
		_icon.SetPrincessImageColor(c);
	}

}
