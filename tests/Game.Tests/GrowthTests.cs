/*
 * Drives the growth features from the home screen the way a player would, through scripted taps
 * and sends on named scene objects, then checks both the player's data and the labels on screen.
 * Each test starts at my page. The helpers move from screen to screen by waiting for a display
 * state, or for an object path to appear, before the next step. Several tests first draw the
 * ten-princess point gacha, so there are spare princesses to put in a deck, sell or feed to a
 * level-up. The last test builds princess objects directly and checks their level, love and
 * ability slot limits without any screen.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using State = HomeSceneManager.DisplayState;

namespace Game.Tests
{
	/// <summary>Jobs 11 (gacha), 12 (shop), 13 (exchanges), 14 (party) and 15 (princess growth), from the home screen as a user drives them.</summary>
	public class GrowthTests : GameTestBase
	{
		/// <summary>The point gacha ten times: ten princesses join, the points are spent, the result shows them and goes back to the gacha top.</summary>
		static void DrawPointGacha10()
		{
			// Every call opens the gacha from the footer tab, so the helper can start from any
			// home screen. It waits for the gacha top before pressing the ten-draw button, and
			// gives the confirm window a second to appear before its button [1] is tapped.
			Do("send _footerTab OnGacha");
			UntilDisplay(State.GACHA_TOP);
			Do("send GachaDisplay2 OnGameMoneyGacha10Button", "wait 1", "tap ConfirmWindowButton(Clone)[1]");
			UntilDisplay(State.GACHA_EXECUTE);
			// The result display's name is read at run time and used as the send target for the
			// next steps.
			var result = Object.FindObjectOfType<GachaExecuteDisplay>();
			Do("send " + result.name + " OnAllButton");
			// After OnAllButton the helper polls, for up to 30 seconds, until ten princess icons
			// sit under the result display; a count of ten is how it knows the whole draw is
			// shown.
			Until(() => result.GetComponentsInChildren<PrincessIconController>().Length == 10, 30f, "the ten princesses");
			Do("send " + result.name + " OnReturnGachaTop");
			// Ending on the gacha top again leaves callers at a known screen; the tests that go on
			// switch screens through the footer tab.
			UntilDisplay(State.GACHA_TOP);
		}

		/// <summary>
		/// Polls for up to 10 seconds until an object exists at the given path, passing the path as
		/// the description for the wait.
		/// </summary>
		static void UntilShown(string path)
		{
			Until(() => Player.Program.Find(path) != null, 10f, path);
		}

		[Fact]
		public void A_point_gacha_adds_the_princesses_drawn_and_spends_the_points()
		{
			StartAtMyPage();
			// The count is taken before the draw, so the check holds whatever number of princesses
			// the starting account has.
			int princesses = DataManager.GetUserStatus().himeList.Count;

			DrawPointGacha10();

			Assert.Equal(princesses + 10, DataManager.GetUserStatus().himeList.Count);
			// The balance must end at exactly zero, so the starting points pay for exactly one
			// ten-draw.
			Assert.Equal(0, DataManager.GetPoint());
			// Both the stored balance and the gacha top's label are checked, so points spent in
			// the data but not refreshed on screen fail the test.
			Assert.Equal("0", Label("GachaDisplay2/_pointGachaPoint"));
		}

		[Fact]
		public void Buying_stones_is_cancelled_unpaid_and_adds_them_once_when_paid()
		{
			StartAtMyPage();
			Do("send _footerTab OnShop");
			UntilDisplay(State.SHOP_TOP);
			// The shop's first menu button opens the stone list; its first cell is waited on
			// before any tap.
			Do("tap ShopDisplay/_drag/CommonMenuButton(Clone)");
			UntilShown("ShopListWindowCommonCellArea(Clone)/0");

			// The purchase plugin is not yet set to pay, so this tap must leave the stones at
			// zero, keep the list window open and show no result window on the top UI root. The
			// three second wait gives a purchase time to go through before these checks.
			Do("tap ShopListWindowCommonCellArea(Clone)/0", "wait 3");
			Assert.Equal(0, DataManager.GetRealMoney());
			Assert.NotNull(Object.FindObjectOfType<ShopListWindow>());
			Assert.Null(Player.Program.Find("TopUIRoot(Clone)/CommonWindowBase(Clone)"));

			// From here the plugin reports the purchase as paid, so the same cell ends in the
			// success window and the stones go from 0 to 100.
			AndroidPlugins.PluginPurchaseJava.Paid = true;
			Do("tap ShopListWindowCommonCellArea(Clone)/0");
			UntilShown("TopUIRoot(Clone)/CommonWindowBase(Clone)/Main/ConfirmWindowMain(Clone)/Text");
			Assert.Equal("shop_buy_success", Label("TopUIRoot(Clone)/CommonWindowBase(Clone)/Main/ConfirmWindowMain(Clone)/Text"));
			Assert.Equal(100, DataManager.GetRealMoney());

			// the shop's list again recovers unfinished purchases: the one applied is not added twice
			Do("tap TopUIRoot(Clone)/CommonWindowBase(Clone)/Main/ConfirmWindowButton(Clone)", "wait 1", "tap ShopDisplay/_drag/CommonMenuButton(Clone)");
			UntilShown("ShopListWindowCommonCellArea(Clone)/0");
			// Still 100, not 200.
			Assert.Equal(100, DataManager.GetRealMoney());
		}

		[Fact]
		public void The_princess_box_is_extended_for_a_moon_piece()
		{
			StartAtMyPage();
			Do("send _footerTab OnShop");
			UntilDisplay(State.SHOP_TOP);

			// The fourth shop menu button ([3]) extends the box, and button [1] of its confirm
			// window spends the moon piece.
			Do("tap ShopDisplay/_drag/CommonMenuButton(Clone)[3]", "wait 1", "tap ConfirmWindowButton(Clone)[1]");
			UntilShown("ConfirmWindowShopExtendComplete(Clone)/Target");
			// A further second lets the completion window settle before its label is read.
			Do("wait 1");

			// The box limit must read 55 both in the data and in the completion window, and the
			// moon pieces must be 0 afterwards.
			Assert.Equal(55, DataManager.GetUserBaseStatus().maxHimeCt);
			Assert.Equal(0, DataManager.GetMoonPiece());
			Assert.Equal("55", Label("ConfirmWindowShopExtendComplete(Clone)/Target"));
		}

		/// <summary>From my page the tower's exchange (past the tower's opening story the first time): the tower items held, then the first offer's cell.</summary>
		static void ToTowerExchange(bool first)
		{
			// first is passed on to ToTowerTop, so the tower's opening story is expected only on
			// the first visit. Waiting on the first cell's needed-item label makes sure the offers
			// are loaded before callers read them.
			ToTowerTop(first);
			Do("send QuestTowerTopDisplay OnGotoExchange");
			UntilDisplay(State.SHOP_EXCHANGE_BIDAMA);
			UntilShown("BidamaExchangeCell0/_needItemCount");
		}

		[Fact]
		public void The_tower_exchange_holds_back_without_the_tower_items_and_trades_those_won_in_tower_quests()
		{
			StartAtMyPage();
			ToTowerExchange(true);
			// The player holds zero items against a need of three, with five trades left, so a tap
			// on the offer must open no confirm window.
			Assert.Equal("0", Label("BidamaExchangeDisplay/possessionInfo"));
			Assert.Equal("3", Label("BidamaExchangeCell0/_needItemCount"));
			Assert.Equal("5", Label("BidamaExchangeCell0/_exchangeRemainCount"));
			Do("tap BidamaExchangeCell0", "wait 1");
			Assert.Null(Object.FindObjectOfType<ConfirmWindow>());

			// tower quests won by shots (a normal battle won on its 1st or 2nd turn pays a tower item) until three are held
			Do("send BidamaExchangeDisplay OnBackButton");
			UntilDisplay(State.QUEST_TOWER_TOP);
			Do("send QuestTowerTopDisplay OnConfirmBtn");
			UntilDisplay(State.QUEST_STAGE);
			// At most six tower quests are played, stopping as soon as three items are held. items
			// keeps the last total that TowerQuest reports, which the later checks compare with
			// the exchange's label.
			int items = 0;
			for (int quest = 0; quest < 6 && items < 3; quest++)
			{
				items = TowerQuest().totalTowerItemCount;
			}
			Do("tap _footerTab/Home/Base");
			UntilDisplay(State.MYPAGE_TOP);
			// false skips the opening story, which the first visit already went through.
			ToTowerExchange(false);
			Assert.Equal(items.ToString(), Label("BidamaExchangeDisplay/possessionInfo"));

			// traded: the offer's moon piece for three of them
			int moonPieces = DataManager.GetMoonPiece();
			// Button [1] of the confirm window makes the trade. The test then waits up to 10
			// seconds for the result window and closes it before reading the balances.
			Do("tap BidamaExchangeCell0", "wait 1", "tap ConfirmWindowButton(Clone)[1]");
			Until(() => Object.FindObjectOfType<ConfirmWindow>() != null, 10f, "the exchange's result");
			Do("wait 1", "tap ConfirmWindowButton(Clone)", "wait 2");
			Assert.Equal(moonPieces + 1, DataManager.GetMoonPiece());
			// Worked through: holding 4 items before the trade, the label must read 1 after it,
			// and the trades left fall from 5 to 4.
			Assert.Equal((items - 3).ToString(), Label("BidamaExchangeDisplay/possessionInfo"));
			Assert.Equal("4", Label("BidamaExchangeCell0/_exchangeRemainCount"));
		}

		[Fact]
		public void The_auto_deck_is_saved_as_the_active_deck()
		{
			StartAtMyPage();
			DrawPointGacha10();
			Do("send _footerTab OnParty");
			UntilDisplay(State.PARTY_TOP);
			Do("tap PartyTopDisplay/CommonMenuButton(Clone)");
			UntilDisplay(State.PARTY_EDIT);

			// The auto button opens a window whose OnTotal send makes the choice. Going back to
			// the party top comes before the active deck is read from the user data.
			Do("send PartyEditDisplay OnAutoButton", "wait 1", "send PartyEditDisplay/CommonWindowBase(Clone) OnTotal", "wait 1");
			Do("send PartyEditDisplay OnBackButton");
			UntilDisplay(State.PARTY_TOP);

			// four different princesses (one of each HimeId), the strongest (the HR one) first
			int[] deck = DataManager.GetUserStatus().GetActiveDeck().orgIds;
			// No slot may hold 0, which the check treats as empty. The distinct count maps each
			// original id to its status id, so two copies of one princess would count only once.
			Assert.DoesNotContain(0, deck);
			Assert.Equal(4, deck.Select(o => DataManager.GetUserStatus().GetHimeStatus(o).status.id).Distinct().Count());
			Assert.Equal(5, DataManager.GetUserStatus().GetHimeStatus(deck[0]).status.id);
		}

		[Fact]
		public void The_sort_window_over_the_princess_list_shows_its_buttons_and_sorts_the_list_by_the_one_pressed()
		{
			StartAtMyPage();
			Do("send _footerTab OnParty");
			UntilDisplay(State.PARTY_TOP);
			Do("send PartyManager OnEnhanceButton");
			UntilDisplay(State.PARTY_ENHANCE_BASE);

			// the header's sort button: the princess list's sort window, its eight buttons (not the helpers' three) laid out under its title
			Do("send HomeHeaderGroup/_button OnRightButton", "wait 1");
			UntilShown("SortWindow(Clone)/_strBtnLabel");
			var window = Object.FindObjectOfType<SortWindowObject>();
			// Only active buttons are kept and their local positions compared. Eight distinct
			// positions mean no two shown buttons overlap, and the title's y must lie above the
			// highest of them.
			var shown = window.btnList.Where(b => b.activeSelf).Select(b => b.transform.localPosition).ToList();
			// The friend button belongs to the helpers' sort, so its absence shows the princess
			// list's layout was built.
			Assert.Null(Player.Program.Find("SortWindow(Clone)/_friendButton"));
			Assert.Equal(8, shown.Distinct().Count());
			Assert.True(window.titleObj.transform.localPosition.y > shown.Max(p => p.y));
			Do("send SortWindow(Clone) OnStrButton", "wait 2");
			// After the STR choice and a two second wait, the window must be gone.
			Assert.Null(Object.FindObjectOfType<SortWindow>());

			// the icons show the STR, the strongest first
			var cells = Player.Program.Find("PartyEnhanceBaseListDisplay").GetComponentsInChildren<PartyPrincessRealCell>().OrderBy(c => int.Parse(c.name)).ToList();
			var strs = cells.Select(c => c.GetHimeWork().Str).ToList();
			// The values must not increase. At least two must differ, so a list of equal values
			// cannot pass as sorted. Each icon's label must show its cell's STR as text.
			Assert.Equal(strs.OrderByDescending(s => s), strs);
			Assert.NotEqual(strs.Min(), strs.Max());
			Assert.Equal(strs.Select(s => s.ToString()), cells.Select(c => c.transform.Find("PrincessIcon(Clone)/_label").GetComponent<UILabel>().text));
		}

		[Fact]
		public void A_sale_sells_only_the_princesses_still_chosen_after_going_back_to_the_list()
		{
			StartAtMyPage();
			DrawPointGacha10();
			Do("send _footerTab OnParty");
			UntilDisplay(State.PARTY_TOP);
			Do("send PartyManager OnSellButton");
			UntilDisplay(State.PARTY_SELL_BASE);
			// The original ids of the first two cells are read before the taps, so they can be
			// looked up in the user data after the sale.
			int kept = Player.Program.Find("_dragObject/0").GetComponent<PartyPrincessRealCell>().GetHimeWork().OriginalId;
			int sold = Player.Program.Find("_dragObject/1").GetComponent<PartyPrincessRealCell>().GetHimeWork().OriginalId;
			Do("tap _dragObject/0", "tap _dragObject/1", "send PartySellBaseDisplay OnConfirmButton");
			UntilDisplay(State.PARTY_SELL);

			// back to the list: both are still chosen, and one is let go
			Do("send HomeHeaderGroup/_button OnLeftButton");
			UntilDisplay(State.PARTY_SELL_BASE);
			var list = Object.FindObjectOfType<HomeHimeListObject>();
			// The count includes inactive cells and is taken before the sale, to compare with the
			// list when it reopens.
			int cells = list.GetComponentsInChildren<PartyPrincessRealCell>(true).Length;
			// A second tap on cell 0 unchooses it, so only cell 1's princess goes on to the sale.
			// The sale screen's confirm, then button [1] of its window, carry it out.
			Do("tap _dragObject/0", "send PartySellBaseDisplay OnConfirmButton");
			UntilDisplay(State.PARTY_SELL);
			Do("send PartySellDisplay OnConfirmButton", "wait 1", "tap ConfirmWindowButton(Clone)[1]", "wait 2");

			Assert.NotNull(DataManager.GetUserStatus().GetHimeStatus(kept));
			Assert.Null(DataManager.GetUserStatus().GetHimeStatus(sold));

			// the sold list opens again over the cells it already has
			Do("tap ConfirmWindowButton(Clone)");
			UntilDisplay(State.PARTY_SELL_BASE);
			// Equal counts, inactive cells included, mean that reopening the list added no cells.
			Assert.Equal(cells, list.GetComponentsInChildren<PartyPrincessRealCell>(true).Length);
		}

		[Fact]
		public void A_level_up_adds_the_materials_exp_to_the_base_and_uses_them_up()
		{
			StartAtMyPage();
			DrawPointGacha10();
			Do("send _footerTab OnParty");
			UntilDisplay(State.PARTY_TOP);
			Do("send PartyManager OnEnhanceButton");
			UntilDisplay(State.PARTY_ENHANCE_BASE);
			Do("tap _dragObject/0");
			UntilDisplay(State.PARTY_ENHANCE);
			// The first cell is the base. Its work is read before the merge, so TotalExp is the
			// value before it.
			HimeWork baseHime = Object.FindObjectOfType<PartyEnhanceDisplay>().GetBaseHime();
			Do("send PartyEnhanceDisplay OnMultiSelectButton");
			UntilDisplay(State.PARTY_ENHANCE_SELECT);
			Do("tap _dragObject/0", "tap _dragObject/1", "send PartyEnhanceSelectListDisplay OnConfirmButton");
			UntilDisplay(State.PARTY_ENHANCE);
			// Cells 0 and 1 of the select list are the materials. Selected slots left empty are
			// null and are filtered out before the ids are kept.
			int[] materials = Object.FindObjectOfType<PartyEnhanceDisplay>().GetSelectedHime().Where(h => h != null).Select(h => h.OriginalId).ToArray();
			// The money is read after the choice and before the confirm, so the difference is only
			// what the merge costs.
			int money = DataManager.GetGameMoney();

			Do("send PartyEnhanceDisplay OnConfirmButton");
			UntilDisplay(State.HIME_INFO);

			IUserHimeStatus leveled = DataManager.GetUserStatus().GetHimeStatus(baseHime.OriginalId);
			Assert.Equal(2, materials.Length);
			// Worked through: two materials add 200 exp to the base, lifting it to level 2, and
			// cost 200 game money. Each one is worth 100 exp and 100 money here, and both must be
			// gone from the user data.
			Assert.Equal(baseHime.TotalExp + 200, leveled.exp);
			Assert.Equal(2, leveled.status.level);
			Assert.All(materials, o => Assert.Null(DataManager.GetUserStatus().GetHimeStatus(o)));
			Assert.Equal(money - 200, DataManager.GetGameMoney());
		}

		[Fact]
		public void A_princess_level_love_and_ability_slots_stay_within_their_limits()
		{
			StartAtMyPage();
			var hime = new HimeWork(1, HimeWork.IdType.HIME);
			// BaseInfo of the princess with id 1 supplies the exp table read below.
			HimeInfo info = hime.BaseInfo;

			// level from exp: each level at its total exp, stopping at the max level
			Assert.Equal(2, info.GetLevel(info.GetLevelExp(3) - 1));
			Assert.Equal(3, info.GetLevel(info.GetLevelExp(3)));
			Assert.Equal(hime.LvMax, info.GetLevel(int.MaxValue));
			Assert.False(hime.IsLevelMax());

			// love up to its max; the last ability slot opens with enough love
			var status = new HimeStatus { id = 1, level = 1, loveMax = 10, love = 9, abilitySlot = 1 };
			// A new HimeWork is built after each change to the status. Love 9 of 10 is not at max;
			// 10 of 10 is.
			Assert.False(new HimeWork(status).IsLoveMax());
			status.love = 10;
			Assert.True(new HimeWork(status).IsLoveMax());
			// With love 10 the slot cost is 1. Setting both love and its max to
			// BORDER_LOVE_KEYOPEN raises it to 2, and AbilityCostMax is 5.
			Assert.Equal(1, new HimeWork(status).AbilitySlotCost);
			status.loveMax = status.love = GameDefine.BORDER_LOVE_KEYOPEN;
			Assert.Equal(2, new HimeWork(status).AbilitySlotCost);
			Assert.Equal(5, hime.AbilityCostMax);
		}
	}
}
