/*
 * Shows one ability entry in a recycled list. AbilityVirtualCell holds the data and a bit-flag
 * cell state. AbilityCell is the on-screen cell: it finds and hides its child widgets in Start,
 * then redraws them from whichever virtual cell it is bound to. Looping selection-pulse sequences
 * are kept in a static list shared by every cell, so a new pulse can jump to the position of the
 * first one and stay in step with it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TalsaRa;

using Holoville.HOTween;

public class AbilityVirtualCell : ListVirtualCellBase
{
	public AbilityCellObject abilityCellObject;
	/// <summary>
	/// Used as a bit set: several CellType values can be combined, and the methods below test and
	/// clear bits.
	/// </summary>
	public PartyPrincessCell.CellType type;
	public PrincessIconController.IconMode mode;
	
	public AbilityVirtualCell( AbilityCellObject abilityCellObject, PartyPrincessCell.CellType type, PrincessIconController.IconMode mode )
	{
		this.abilityCellObject = abilityCellObject;
		this.type = type;
		this.mode = mode;
	}
	
	public bool IsCellTypeFlag( PartyPrincessCell.CellType type )
	{
		// True only when every bit of the argument is set. For example, SELECT|X tested for SELECT
		// gives true, and an argument of zero always gives true.
		return (this.type & type) == type;
	}
	
	public void RemoveCellType( PartyPrincessCell.CellType type )
	{
		this.type = this.type & (~type);
	}
}

public class AbilityCell : TalsaRa.ListRealCellBase
{
	public bool _isInit
	{
		get;
		private set;
	}
	
	AbilityVirtualCell _cell;
	UILabel _titleLabel;
	UISprite _infoSprite;
	UISprite _selectSprite;
	UISprite _disableSprite;
	UISprite _abilitySprite;
	
	UILabel _CountLabel;
	UISprite _CountBackImageSprite;

	Sequence _seq;
	
	/// <summary>
	/// Static, so all cells share one list of running pulses, and index 0 sets the timing the
	/// others copy.
	/// </summary>
	private static List< Sequence > _seqList;
	
	public static List< Sequence > seqList
	{
		get
		{
			if( _seqList == null )
			{
				_seqList = new List< Sequence >( );
			}
			return _seqList;
		}
		private set{ _seqList = value; }
	}
	
	public float seqPosition
	{
		// Reads _seqList rather than seqList, so asking for the position never creates the list.
		// With nothing registered the result is 0, the start of a sequence.
		get
		{
			// NotSelect状態で遷移した場合は _seqList == null
			if( _seqList == null || _seqList.Count == 0 )
			{
				return 0f;
			}
			return _seqList[0].position;
		}
	}
	
	/// <summary>
	/// Only unregisters the sequence; the caller still has to Kill it.
	/// </summary>
	void RemoveSeq( )
	{
		if( _seqList == null || _seq == null )
		{
			return;
		}
		
		_seqList.Remove( _seq );
	}
	
	/// <summary>
	/// Every child widget stays hidden until UpdateCellType decides what to show. With no
	/// AbilityVirtualCell attached, _isInit stays false and drawing waits for UpdateCellView.
	/// </summary>
	void Start( )
	{
		_infoSprite = transform.Find( "Info" ).GetComponent< UISprite >( );
		_infoSprite.enabled = false;
		
		_selectSprite = transform.Find( "Select" ).GetComponent< UISprite >( );
		_selectSprite.enabled = false;
		
		_disableSprite = transform.Find( "Disable" ).GetComponent< UISprite >( );
		_disableSprite.enabled = false;
		
		_abilitySprite = transform.Find( "Ability" ).GetComponent< UISprite >( );
		_abilitySprite.enabled = false;
		
		_titleLabel = transform.Find( "Label" ).GetComponent< UILabel >( );
		_titleLabel.enabled = false;

		_CountLabel = transform.Find( "CountLabel" ).GetComponent< UILabel >( );
		_CountLabel.enabled = false;
		
		_CountBackImageSprite = transform.Find( "CountBackImage" ).GetComponent< UISprite >( );
		_CountBackImageSprite.enabled = false;
		
		_cell = GetVirtualCell( ) as AbilityVirtualCell;
		if( _cell != null )
		{
			_isInit = true;
			UpdateCellType( );
		}
	}
	
	/// <summary>
	/// Unregisters before killing, so the shared list never keeps a dead sequence whose position
	/// other cells would read.
	/// </summary>
	void OnDestroy( )
	{
		if( _seq != null )
		{
			RemoveSeq( );
			
			_seq.Kill( );
		}
		
		_seq = null;
	}
	
	public AbilityCellObject GetAbilityCellObject( )
	{
		return this._cell.abilityCellObject;
	}
	
	public PartyPrincessCell.CellType GetCellType( )
	{
		return _cell.type;
	}
	
	public void SetCellType( PartyPrincessCell.CellType ct )
	{
		_cell.type = ct;
	}
	
	public bool IsCellTypeFlag( PartyPrincessCell.CellType type )
	{
		return (_cell.type & type) == type;
	}
	
	/// <summary>
	/// 選択枠のスケールアニメーションを一度再生する
	/// </summary>
	/// <returns>作成したシーケンス</returns>
	public Sequence ShowSelectAnimationOnce( )
	{
		Transform targetTran = _selectSprite.transform;
		
		// The pulse dips to 95% of the cell size over 0.075 s and returns over 0.12 s.
		Vector3 defaultScale = new Vector3( CellSize.x, CellSize.y, 1.0f );
		
		targetTran.localScale = defaultScale;
		
		Sequence scaleSeq = new Sequence( );
		scaleSeq.Append( HOTween.To( targetTran, 0.075f, new TweenParms( ).Prop( "localScale", defaultScale * 0.95f ).Ease( EaseType.EaseInOutSine ) ) );
		scaleSeq.Append( HOTween.To( targetTran, 0.12f, new TweenParms( ).Prop( "localScale", defaultScale ).Ease( EaseType.EaseOutCirc ) ) );
		
		scaleSeq.loops = 1;
		
		scaleSeq.Play( );
		// Joins the shared timing but is not added to seqList, so this one-shot pulse never sets
		// the timing for others.
		scaleSeq.position = seqPosition;
		
		return scaleSeq;
	}
	
	/// <summary>
	/// Selected上のSpriteを点滅させる。
	/// </summary>
	Sequence SelectedAnimation( Transform target )
	{
		if( _seq != null )
		{
			RemoveSeq( );
			
			_seq.Kill( );
			HOTween.Kill( _selectSprite.transform );
			_seq = null;
		}
		
		Vector3 defaultScale = new Vector3( CellSize.x, CellSize.y, 1.0f );
		
		target.localScale = defaultScale;
		
		_seq = new Sequence( );
		
		_seq.AppendInterval( 1.3f );
		
		_seq.Append( HOTween.To( target, 0.075f, new TweenParms( ).Prop( "localScale", defaultScale * 0.95f ).Ease( EaseType.EaseInOutSine ) ) );
		_seq.Append( HOTween.To( target, 0.12f, new TweenParms( ).Prop( "localScale", defaultScale ).Ease( EaseType.EaseOutCirc ) ) );
		
		_seq.loops = -1;
		
		_seq.Play( );
		// Added before seqPosition is read, so if the list was empty the new sequence becomes
		// index 0 and syncs to itself.
		seqList.Add( _seq );
		
		_seq.position = seqPosition;
		
		return _seq;
	}
	
	/// <summary>
	/// セル内容を更新表示する
	/// </summary>
	public void UpdateCellType( )
	{
		_titleLabel.enabled = false;
		_infoSprite.enabled = false;
		
		GameDefine.AbilityType aType = GameDefine.AbilityTypeWithString( _cell.abilityCellObject.abilityInfo.type );
		
		_abilitySprite.spriteName = GameDefine.GetAbilitySprite( aType );
		_abilitySprite.enabled = true;
		
		_CountLabel.text = string.Format( Localize.Get( "exchange_item_count" ),this._cell.abilityCellObject.himeWorkList.Count );
		_CountLabel.enabled = true;
		
		_CountBackImageSprite.enabled = true;
		
		if( IsCellTypeFlag( PartyPrincessCell.CellType.SELECT ) )
		{
			_selectSprite.spriteName = "party_selectedframe";
			_selectSprite.enabled = true;
			
			_selectSprite.MakePixelPerfect( );
		}
		else
		{
			// Leaving the selected state stops and unregisters the pulse, so it no longer drives
			// the shared timing.
			if( _seq != null )
			{
				RemoveSeq( );
				
				_seq.Kill( );
				HOTween.Kill( _selectSprite.transform );
				_seq = null;
			}
			
			_selectSprite.enabled = false;
		}
	}
	
	protected override void UpdateCellView( ListVirtualCellBase newCellData )
	{
		// The widgets are only found in Start, so before that this call is ignored; Start later
		// reads the virtual cell itself.
		if( _titleLabel != null && _infoSprite != null && _selectSprite != null && _disableSprite != null && _abilitySprite != null )
		{
			_cell = newCellData as AbilityVirtualCell;
			UpdateCellType( );
		}
	}
}
