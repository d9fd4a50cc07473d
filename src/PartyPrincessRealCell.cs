/*
 * Shows one princess slot in a party selection grid, driving overlay sprites from a flag set kept
 * on the bound virtual cell. Start finds the child sprites by name, builds the princess icon once
 * and applies the flags; later rebinds reuse that icon through UpdateCellView. Two static lists
 * are shared by every instance. One holds select-animation sequences, and new animations start
 * from its first entry's position. The other holds icons created without preloading. Each instance
 * removes its own entries from both lists when destroyed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using TalsaRa;

// System.Collectionsの後にInteger64を再定義している.
using Int64 = System.Int64;

using Holoville.HOTween;

public class PartyPrincessRealCell : ListRealCellBase {

	/// <summary>
	/// Set only once Start has built the icon; it stays false if no virtual cell was bound when
	/// Start ran.
	/// </summary>
	public bool _isInit { get; private set; }

	private PartyPrincessVirtualCell _cell;

	private PrincessIconController _icon;
	private UISprite _infoSprite;
	private UISprite _selectSprite;
	private UISprite _disableSprite;
	private UISprite _favoriteSprite;
	private UISprite _heartSprite;

    private Sequence _seq;
    private static List<Sequence> _seqList;
    /// <summary>
    /// Position of the first shared sequence, or 0 when there is none; new select animations jump
    /// to it so they stay in step with it.
    /// </summary>
    public float seqPosition { get { 
            return (_seqList != null && _seqList.Count > 0) ? _seqList[0].position : 0f;
        } }
    public static List<Sequence> seqList {
        get {
            // Created lazily on first access, so reading through this property never yields null.
            if (_seqList == null) _seqList = new List<Sequence>();
            return _seqList;
        }
        private set {
            _seqList = value;
        }
    }
    private void RemoveSeq()
    {
        if (_seqList != null && _seq != null)
        {
            _seqList.Remove(_seq);
        }
    }
	
	private static List<PrincessIconController> _unloadedList;
	public static List<PrincessIconController> unloadedList {
		get {
			if (_unloadedList == null) _unloadedList = new List<PrincessIconController>();
			return _unloadedList;
		}
		private set {
			_unloadedList = value;
		}
	}
	/// <summary>
	/// Static, so it clears entries for every instance at once; it does not kill or unload the
	/// icons themselves.
	/// </summary>
	public static void ClearUnloadedList() {
		if(_unloadedList != null) _unloadedList.Clear();
	}
	/// <summary>
	/// The Contains guard keeps each icon listed once, even if this is called repeatedly.
	/// </summary>
	private void AddToUnloadedList() {
		if (_icon != null && !unloadedList.Contains(_icon)) unloadedList.Add (_icon);
	}
	private void RemoveFromUnloadedList() {
		if (_icon != null && unloadedList.Contains(_icon)) unloadedList.Remove (_icon);
	}

	// Use this for initialization
	void Start () {

		_infoSprite = transform.Find("Info").GetComponent<UISprite>();
		_infoSprite.enabled = false;
		
		_selectSprite = transform.Find("Select").GetComponent<UISprite>();
		_selectSprite.enabled = false;
		
		_disableSprite = transform.Find("Disable").GetComponent<UISprite>();
		_disableSprite.enabled = false;

		_favoriteSprite = transform.Find("Favorite").GetComponent<UISprite>();
		_favoriteSprite.enabled = false;

		_heartSprite = transform.Find ("Heart").GetComponent<UISprite>();
		_heartSprite.enabled = false;

		
		_cell = GetVirtualCell() as PartyPrincessVirtualCell;
		if(_cell != null){
			// When the home list asks for a synchronous first load, the icon is created without
			// preloading and is recorded in the unloaded list.
			bool isPreLoad = HomeHimeListObject.syncLoadIconImageFirst ? false : true;
			_icon = PrincessIconController.CreateFull(this.gameObject, _cell.Work, _cell.Mode, isPreLoad);
			
			_isInit = true;
			// UpdateCellType runs only after _icon is assigned, because its GRAY and BLANK
			// branches use the icon without a null check.
			UpdateCellType();

			if(!isPreLoad) AddToUnloadedList();
		}
	}

	/// <summary>
	/// The sequence is removed from the shared list before it is killed, so other cells no longer
	/// read their start position from it.
	/// </summary>
	void OnDestroy(){
		if (_seq != null) {
			RemoveSeq();
			_seq.Kill();
		}
		_seq = null;
		RemoveFromUnloadedList();
	}

	public HimeWork GetHimeWork() {
		return _cell.Work;
	}
	
	public PartyPrincessCell.CellType GetCellType() {
		return _cell.Type;
	}
	
	public void SetCellType(PartyPrincessCell.CellType ct) {
		_cell.Type = ct;
	}

	/// <summary>
	/// CellType is used as bit flags. The check passes only when every bit of type is set, so
	/// SELECT|PARTY matches only a cell that has both.
	/// </summary>
	public bool IsCellTypeFlag(PartyPrincessCell.CellType type) {
		return (_cell.Type & type) == type;
	}
	
	/// <summary>
	/// Fetches the virtual cell again before redrawing, since the list may have bound a new one;
	/// the redraw is skipped until Start has made the icon.
	/// </summary>
	public void UpdateHimeIcon() {
		_cell = GetVirtualCell() as PartyPrincessVirtualCell;

		if(_icon!=null){
			_icon.UpdateIcon(_cell.Work, _cell.Mode);
			UpdateCellType();
		}
	}

    /// <summary>
    /// Squeezes the select frame to 95% over 0.075 s, then returns it to full scale over 0.12 s. It
    /// plays once and starts from the shared sequence position. The sequence is returned without
    /// being stored here or added to the shared list.
    /// </summary>
    public Sequence ShowSelectAnimationOnce() {
        var t = _selectSprite.transform;
        _selectSprite.width = (int)CellSize.x;
        _selectSprite.height = (int)CellSize.y;

        var seq = new Sequence();
        seq.Append(HOTween.To(t, 0.075f, new TweenParms()
                                .Prop("localScale", Vector3.one * 0.95f)
                                .Ease(EaseType.EaseOutSine)));
        seq.Append(HOTween.To(t, 0.12f, new TweenParms()
                                .Prop("localScale", Vector3.one)
                                .Ease(EaseType.EaseInOutExpo)));
        seq.loops = 1;
        seq.Play();
        seq.position = seqPosition;
        return seq;
    }

	/// <summary>
	/// Each flag is applied on its own. For the disabled overlay DISDUPLI takes priority over
	/// DISLVMAX, and either one redraws the icon with mode NONE.
	/// </summary>
	public void UpdateCellType() {
        if (IsCellTypeFlag(PartyPrincessCell.CellType.FAV))
        {
            _favoriteSprite.enabled = true;
        }
        else
        {
            _favoriteSprite.enabled = false;
        }

		if (IsCellTypeFlag(PartyPrincessCell.CellType.SELECT)) {
			_selectSprite.spriteName = "party_selectedframe";
			_selectSprite.enabled = true;
			_selectSprite.MakePixelPerfect();
		} else {
            // Deselecting kills the stored select sequence and any tween still running on the
            // frame's transform.
            if (_seq != null) {
                RemoveSeq();
                _seq.Kill();
                HOTween.Kill(_selectSprite.transform);
                _seq = null;
            }
			_selectSprite.enabled = false;
		}
		
		if (IsCellTypeFlag(PartyPrincessCell.CellType.PARTY)) {
			_infoSprite.spriteName = "princess_icon_party";
			_infoSprite.enabled = true;
			_infoSprite.MakePixelPerfect();
		}
		else if (IsCellTypeFlag(PartyPrincessCell.CellType.FAV)) {
			_infoSprite.enabled = false;
		}
		else {
			_infoSprite.enabled = false;
		}
		
		if (IsCellTypeFlag(PartyPrincessCell.CellType.DISDUPLI)) {
			_disableSprite.spriteName = "princess_disable_dupli";
			_disableSprite.enabled = true;
			_disableSprite.MakePixelPerfect();
			if(_icon!=null) _icon.UpdateIcon(_cell.Work, PrincessIconController.IconMode.NONE);
		}
		else if (IsCellTypeFlag(PartyPrincessCell.CellType.DISLVMAX)) {
			_disableSprite.spriteName = "princess_disable_lvmax";
			_disableSprite.enabled = true;
			_disableSprite.MakePixelPerfect();
			if(_icon!=null) _icon.UpdateIcon(_cell.Work, PrincessIconController.IconMode.NONE);
		}
		else {
			_disableSprite.enabled = false;
		}
		
		// The tint is set only while the object is active, so an inactive cell keeps its old tint
		// until the next update.
		if (this.gameObject.activeSelf) {
			if (IsCellTypeFlag(PartyPrincessCell.CellType.GRAY)) {
				_icon.SetPrincessImageColor(Color.gray);
			}
			else {
				_icon.SetPrincessImageColor(Color.white);
			}
		}

		if (IsCellTypeFlag(PartyPrincessCell.CellType.BLANK)) {
			_icon.IsBlank = true;
		}
		else {
			_icon.IsBlank = false;
		}

		if (IsCellTypeFlag (PartyPrincessCell.CellType.LOVE_UP)) {
			_heartSprite.enabled = true;
		} else {
			_heartSprite.enabled = false;
		}
	}

	/// <summary>
	/// Returns early before Start has built the icon, because Start applies the bound cell itself.
	/// Otherwise the old image is unloaded before the icon is pointed at the new princess.
	/// </summary>
	protected override void UpdateCellView(ListVirtualCellBase newCellData)
	{
		if(_icon==null) return;

		_icon.UnLoadIconImage();
		PartyPrincessVirtualCell cell = newCellData as PartyPrincessVirtualCell;
		this._cell = cell;
		_icon.UpdateIcon(cell.Work, cell.Mode);
		UpdateCellType();

	}
}
