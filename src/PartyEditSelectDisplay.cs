/*
 * Runs the princess picker for one deck slot by filling the shared home-screen list object and
 * returning the tapped princess to the party edit display. SetHimeData must run before the display
 * is enabled, because the cell flag callback reads the list, all decks, the active deck and the
 * selected slot. Enabling either re-enables dragging on the existing list or builds the list
 * fresh, depending on CheckCurrentHimeInfo, and disabling undoes whichever branch ran. The scroll
 * position saved on disable is restored on the next enable.
 */
using UnityEngine;
using System.Collections.Generic;

public class PartyEditSelectDisplay : PartyDisplayBase
{
	private HomeSceneManager _manager;
	private HomeHimeListObject _himeObject;

	private List<HimeWork> _himeList;
	//  現在の選択デッキ
	private List<HimeWork> _tmpDeckList;
	//  すべてのデッキ
	private Dictionary<int, List<HimeWork>> _tmpDecks;
	private int _selectIndex;
	
	// バーの初期位置
	public float LastScrollBarRate = 0f;


	protected override void OnPartyStart()
	{
	}

	public override void OnEnableStart()
	{
		_manager = partyManager.GetHomeSceneManager();
		if (CheckCurrentHimeInfo()){
			if( _himeObject != null )
			{
				_himeObject.DragEnable(true);
				//ズレ修正
				_himeObject.SetDragAreaPos(LastScrollBarRate);
			}
		}
		else 
		{
			SetActive(true);
			_himeObject = _manager.GetHimeListObject(true);
			// 一覧などの表示値を更新
			_himeObject.MoveListAndStart( gameObject, _himeList, OnIconClick, OnPrincessIconLong, (cell) => {
				// Runs once per cell to choose its marks; every deck key from 0 up to
				// USER_DECK_LIST_MAX minus one must exist in _tmpDecks.
				PartyPrincessCell.CellType flag = PartyPrincessCell.CellType.NONE;
				// 出動中か
				for( int i = 0; i < GameDefine.USER_DECK_LIST_MAX; i++ ){
					if( _tmpDecks[i].Exists( (obj) => { return obj.OriginalId == cell.Work.OriginalId; } ) )
					{
						flag |= PartyPrincessCell.CellType.PARTY;
					}
					if( cell.Work.IsFavorite ){
						flag |= PartyPrincessCell.CellType.FAV;
					}
				}
				// 選択中以外にかぶっているやつがいる場合はグレー
				bool bGray = false;
				// Example: slots [hime 5 / original 10, hime 7 / original 11] with slot 0
				// selected; a cell with hime 7 and original 12 turns gray, while the cell with
				// original 11 is skipped.
				for( int i = 0; i < _tmpDeckList.Count; i++ ){
					// 選択中の場所、同じIDは飛ばす
					if( i == _selectIndex || _tmpDeckList[i].OriginalId == cell.Work.OriginalId ){
						continue;
					}
					if( _tmpDeckList[i].HimeId == cell.Work.HimeId ){
						bGray = true;
					}
				}
				if( bGray )
				{
					flag |= PartyPrincessCell.CellType.GRAY;
					flag |= PartyPrincessCell.CellType.DISDUPLI;
				}
				return flag;
			}, 150f, 250f, LastScrollBarRate);
			if (GetLastSortData () != HomeHimeListObject.SortType.NONE) {
				_himeObject.SetSort (GetLastSortData ());
			}
		}

		_manager.GetHeaderComponent().SetTitleBar(Localize.Get("party_edit_select_title"), HomeHeaderButton.LeftType.BACK, () => {
			_manager.SwitchDisplay(HomeSceneManager.DisplayState.PARTY_EDIT, 1f);
		}, HomeHeaderButton.RightType.SORT, ShowSortWindow);

		_manager.GetFooterComponent().SetBlack(HomeFooterTab.TabType.NONE);
	}

	public void ShowSortWindow()
	{
		SortWindow window = SortWindow.CreateSortWindow(this.gameObject, SortWindowObject.WindowType.HIME);
		window.place = SortWindow.Place.PARTY;
		window.Open();
	}

	// 状態を見るかの保存を受け取る
	private HomeHimeListObject.SortType GetLastSortData()
	{
		return DataManager.GetLocalUserData().GetPartySortState();
	}

	public override void OnEnableComplete()
	{
		_himeObject.ShowScrollBar();
	}
	
	public override void OnDisableStart()
	{	
		// Saved before the scroll bar is hidden.
		LastScrollBarRate = HomeHimeListObject.GetScrollBarHoldPos(_himeObject.GetListScrollRate());
		_himeObject.HideScrollBar();
	}

	public override void OnDisableComplete()
	{
		if (CheckCurrentHimeInfo()) {
			_himeObject.DragEnable(false);
		} else {
			_himeObject.MoveBackListAndEnd();
			_manager.GetFooterComponent().SetWhite();
			SetActive(false);
		}
	}

	public void SetHimeData( List<HimeWork> list, Dictionary<int, List<HimeWork>> deck, int selectIndex, int activeId )
	{
		_activeId = activeId;
		_himeList = list;
		// deck must contain the activeId key.
		_tmpDeckList = deck [_activeId];
		_tmpDecks = deck;
		_selectIndex = selectIndex;
	}

	public void OnIconClick( PartyPrincessRealCell cell )
	{
		// 押せないものはスルー
		if (cell.IsCellTypeFlag(PartyPrincessCell.CellType.GRAY)) {
			return;
		}
		SoundManager.PlaySE("Common", "tap");

		// Adds the tapped princess to Selected, then switches back to party edit.
		_himeObject.Selected.Add( cell.GetHimeWork() );
		partyManager.GetHomeSceneManager().SwitchDisplay(HomeSceneManager.DisplayState.PARTY_EDIT, 1f);
	}
}
