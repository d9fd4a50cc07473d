/*
 * Provides the shared base for the party screens. The sealed Awake and Start hooks run a
 * subclass's OnPartyStart setup and then call SetActive(false), so each screen starts inactive.
 * The PartyManager is found by searching up the hierarchy and is cached. On top of that the class
 * offers a snapshot of the active deck, two confirm-window helpers, long-press handlers that
 * switch the home scene to the princess info view, and a tap handler that opens a material info
 * dialog for an icon.
 */
using System;
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;

public class PartyDisplayBase : DisplayBase {

	protected const float MULTI_SELECT_FOOTER_SIZE = 235;

	// コンポーネント
	private PartyManager _partyManager;

	/// <summary>
	/// One entry per deck slot, filled by SetDeckList, with null where the slot is empty.
	/// </summary>
	protected List<HimeWork> _deckList;
	protected List<UserDeckStatus> _decks;
	protected int _activeId;

	/// <summary>
	/// Searched for on first access and cached afterwards; if no parent has a PartyManager the
	/// field stays null and the search runs again on every access.
	/// </summary>
	protected PartyManager partyManager {
		get {
			if (_partyManager == null) {
				_partyManager = NGUITools.FindInParents<PartyManager>(gameObject);
			}

			return _partyManager;
		}
	}

	/// <summary>
	/// Sealed and left empty so subclasses cannot hook Awake; their setup belongs in OnPartyStart.
	/// </summary>
	public sealed override void OnAwake() {
	}

	public sealed override void OnStart() {
		// The subclass builds its UI first, and only then is the display switched off, so the UI
		// exists before the display is first shown.
		OnPartyStart();
		SetActive(false);
	}

	protected virtual void OnPartyStart() {
	}

	protected bool CheckCurrentHimeInfo() {
		// True only while the home scene's current state is HIME_INFO.
		if (partyManager.GetHomeSceneManager().currentState == HomeSceneManager.DisplayState.HIME_INFO) {
			return true;
		}
		else {
			return false;
		}
	}

	protected void SetDeckList() {
		// _activeId and _decks cover every deck, but _deckList below is built from the active deck
		// only.
		_activeId = DataManager.GetUserStatus().GetActiveDeckId();
		_decks = DataManager.GetUserStatus().GetAllDeck();

		_deckList = new List<HimeWork>();
		IUserDeckStatus deck = DataManager.GetUserStatus().GetActiveDeck();
		// Always produces exactly USER_DECK_SIZE entries; for example, orgIds {12, 0} with a size
		// of 3 gives [HimeWork(12), null, null], and a null deck gives all nulls.
		for (int i = 0; i < GameDefine.USER_DECK_SIZE; ++i) {
			if (deck != null && deck.orgIds != null && deck.orgIds.Length > i && deck.orgIds[i] > 0) {
				_deckList.Add(new HimeWork(deck.orgIds[i], HimeWork.IdType.ORIGINAL, null));
			}
			else {
				_deckList.Add(null);
			}
		}
	}



	protected ConfirmWindow CreateSimpleConfirmWindowAndOpen(string mainText) {

		// Windowの中に、backWindowは仕掛けてくれているので、
		// ボタンのイベントで閉じるのを忘れないように
		var win = CommonWindowBase.Create<ConfirmWindow>(gameObject);
		// Single green close button, and a tap outside the window also closes it; the window is
		// returned already open so the caller can adjust it further.
		win.MainText = mainText;
		win.MainTextAlign = ConfirmWindow.Align.CENTER;
		win.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN, delegate(ConfirmWindow close) {
			close.Close();
		}, 0);
		win.IsOutAreaClosable = true;
		win.Open();

		return win;
	}

	protected ConfirmWindow CreateConfirmWindowWithCancelAndOpen(string mainText, Action action) {

		// Windowの中に、backWindowは仕掛けてくれているので、
		// ボタンのイベントで閉じるのを忘れないように
		var win = CommonWindowBase.Create<ConfirmWindow>(gameObject);
		win.MainText = mainText;
		win.MainTextAlign = ConfirmWindow.Align.CENTER;
		win.AddButtonData(ConfirmWindow.ButtonData.ButtonType.NO, delegate(ConfirmWindow close) {
			close.Close();
		}, 0);
		// YES closes the window before running the optional action; NO only closes. Unlike the
		// simple window, tapping outside is not enabled here.
		win.AddButtonData(ConfirmWindow.ButtonData.ButtonType.YES, delegate(ConfirmWindow close) {
			close.Close();
			if (action != null) {
				action();
			}
		}, 0);
		win.Open();

		return win;
	}

	protected void SetConfirmButtonSprite(UISprite sprite, bool active) {
		// Active means white and tappable; inactive means grayed out with its collider off, so the
		// sprite must carry a collider.
		if (active) {
			sprite.color = Color.white;
			sprite.collider.enabled = true;
		}
		else {
			sprite.color = Color.gray;
			sprite.collider.enabled = false;
		}
	}

	protected void OnPrincessIconLong(PrincessIconController icon) {
		// Empty icons (no Work) ignore the long press, with no sound.
		if (icon.Work == null) {
			return;
		}

		SoundManager.PlaySE("Common", "tap");
		partyManager.GetHomeSceneManager().SwitchHimeInformation(icon.Work);
	}

	protected void OnPrincessIconLong(PartyPrincessRealCell cell){
		if (cell.GetHimeWork() == null)	{
			return;
		}
		
		SoundManager.PlaySE("Common", "tap");
		partyManager.GetHomeSceneManager().SwitchHimeInformation(cell.GetHimeWork());
	}

	protected void OnPrincessIconLongNotUser(PrincessIconController icon)
	{
		if (icon.Work == null)
		{
			return;
		}

		SoundManager.PlaySE("Common", "tap");
		// Same as the owned-icon long press, but opens the info view in its NOT_USER mode.
		partyManager.GetHomeSceneManager().SwitchHimeInformation(icon.Work, HomeHimeInformationDisplay.ViewType.NOT_USER);
	}

	// タッチされたら情報ダイアログ表示
	protected void OnMaterialPrincessClick(PrincessIconController icon) {
		if (icon.Work == null) {
			return;
		}

		SoundManager.PlaySE("Common", "tap");

		var win = CommonWindowBase.Create<ConfirmWindowIconTop>(gameObject);
		win.SetHimeIcon(icon.Work.HimeId);

		// Title is the localized "post_princess" template filled with the princess's degree and
		// full name.
		string buf = string.Format(Localize.Get("post_princess"), icon.Work.GetHimeWord(GameDefine.HimeWordType.DEGREE), icon.Work.GetHimeWord(GameDefine.HimeWordType.FULL_NAME));
		win.Title = buf;

		win.isHideBase = true; // 元アイコンは出さない

		win.SetIconPosition(new Vector3(0, -120, -1));

		// The evolution info message is used when it is non-empty, otherwise the localized
		// "material_" + HimeId text; a favorite count of 0 picks the template without the favorite
		// count.
		string matInfo = DataManager.GetEvolutionInfoMesg(icon.Work.HimeId);
		if (!string.IsNullOrEmpty(matInfo)) {
			if (icon.MaterialFavoriteCount == 0) {
				win.MainText = string.Format(Localize.Get("material_info"), icon.MaterialCount, matInfo);
			}
			else {
				win.MainText = string.Format(Localize.Get("material_info_with_favorite"), icon.MaterialCount, icon.MaterialFavoriteCount, matInfo);
			}
		}
		else {
			if (icon.MaterialFavoriteCount == 0) {
				win.MainText = string.Format(Localize.Get("material_info"), icon.MaterialCount, Localize.Get("material_" + icon.Work.HimeId));
			}
			else {
				win.MainText = string.Format(Localize.Get("material_info_with_favorite"), icon.MaterialCount, icon.MaterialFavoriteCount, Localize.Get("material_" + icon.Work.HimeId));
			}
		}

		win.MainTextAlign = ConfirmWindow.Align.CENTER;

		win.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN, delegate(ConfirmWindow obj2) {
			// Closes the captured window rather than using the callback parameter; a tap outside
			// the window also closes it.
			win.Close();
		}, 0);
		win.IsOutAreaClosable = true;
		win.Open();
	}
}
