// J11-J15, J30, J36, J37: missions, gifts, VIP, recharge, shop, exchange, sign-in wheel and timed gifts, from the main page.
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test builds the server's replies from the default login replies plus its own command
/// entries, logs player1 in through GameRun.ToMainScene, and then drives the UI. The game state is
/// checked in three places: the printed screen, the requests the server received, and GlobalData.
/// Where a command is given as a JSON array, the assertions expect its replies in that order, one
/// per request.
/// </summary>
public class RewardTests
{
	/// <summary>
	/// Each prefix ends in "/", so appending a relative path gives a full path in the form
	/// Player.Print shows.
	/// </summary>
	const string Main = "Camera/Panel_contents/MainPage/", Mission = "Camera/Panel_contents/MissionPage/", Gift = "Camera/Panel_contents/GiftPage/",
		Shop = "Camera/Panel_contents/Shop/", Buy = "Camera/Panel_contents/BuyInput/", Vip = "Camera/Panel_contents/VipPage/";

	// The load reply again (the later "load" entry is the one served), with the gifts of the gift table and more userinfo keys or lists.
	static string Load(string userinfo = "", string lists = "", int firstGift = -1) =>
		",\"load\": {\"userinfo\": {\"id\": 1, \"user_name\": \"player1\", \"level\": 5, \"gold_count\": 100, \"silver_count\": 5000, \"wheat_count\": 50,"
		+ " \"shiqi_count\": 50, \"complete_tutorial\": 8, \"cur_line_up\": 1" + userinfo + "}, \"friendsCount\": 0, \"index\": 0,"
		+ " \"userhero\": {\"id\": {\"$int[]\": [1]}, \"hero_id\": {\"$int[]\": [1]}, \"level\": {\"$int[]\": [5]}, \"type\": {\"$int[]\": [1]}, \"battle_order_1\": {\"$int[]\": [1]}},"
		+ " \"usergift\": {\"id\": {\"$int[]\": [1, 2, 3, 4, 5, 6, 7, 8, 9]}, \"gift_id\": {\"$int[]\": [1, 2, 3, 4, 5, 6, 7, 8, 9]},"
		+ " \"is_get\": {\"$int[]\": [0, 0, 0, 0, " + firstGift + ", 0, 0, 0, 0]}, \"type\": {\"$int[]\": [0, 0, 0, 1, 3, 2, 2, 2, 1]}}" + lists + "}";

	/// <summary>
	/// Three missions with row ids 11, 12 and 13 for mission ids 1, 2 and 3, and none claimed. Row
	/// 11 is complete at 5/5, row 12 is at 0/1, and row 13 is complete at 1/1.
	/// </summary>
	const string Missions = ",\"missionlist\": {\"usermission\": {\"id\": {\"$int[]\": [11, 12, 13]}, \"mission_id\": {\"$int[]\": [1, 2, 3]},"
		+ " \"finish_count\": {\"$int[]\": [5, 0, 1]}, \"total_count\": {\"$int[]\": [5, 1, 1]}, \"is_get\": {\"$int[]\": [0, 0, 0]}}}";

	/// <summary>
	/// After the load reply, silver is 5000. The mission award's nums carry 6000 and the gift
	/// award's carry 7000 in second place, and the silver assertions follow those values.
	/// </summary>
	[Fact]
	public void J11_mission_reward_and_liveness_chest_claimed()
	{
		using GameRun run = GameRun.ToMainScene(GameRun.Replies(commands: Load(", \"liveness_count\": 30") + Missions
			+ ",\"getmissionaward\": {\"items\": [], \"nums\": {\"$int[]\": [100, 6000, 50, 50, 30]}}"
			+ ",\"getgiftaward\": {\"gift_id\": 1, \"items\": [], \"heros\": [], \"equips\": [], \"nums\": {\"$int[]\": [100, 7000, 50, 50]}}"));
		// Main-page button 22 opens the mission page, whose rows live under the Mission prefix.
		Assert.True(run.Click(Main + "buttons/22"));
		string row = Mission + "mainMissionPage/boxs/adjust1scrollview/uigrid/";
		// This waits at most 2 seconds of frames for row 11 to print as 5/5 before any clicks.
		Assert.True(run.UntilShown("uigrid/11/Progress Bar/Label  label \"完成度：5/5\"", 2));
		// Row 12 is at 0/1, so its button prints as disable, and clicking it must return false.
		Assert.Contains("12/Button/disable/Label", run.Screen(row + "12"));
		Assert.False(run.Click(row + "12/Button"));
		Assert.True(run.Click(row + "11/Button"));
		// Silver goes from 5000 to the 6000 in the reply's nums, a gain of 1000, which matches the
		// message.
		Assert.True(run.UntilShown("msgLabel  label \"Got 1000 silver.\"", 2));
		// Single requires exactly one claim request. It carries the row id 11 as "id" and mission
		// id 1 as "m_id".
		GameServer.Server.Request claim = run.Server.Requests.Single(r => r.Cmd == "getmissionaward");
		Assert.Equal(11, claim.Params.GetInt("id"));
		Assert.Equal(1, claim.Params.GetInt("m_id"));
		Assert.Equal(6000, GlobalData.userInfo.silver_count);

		// The daily tab lists mission 13, already at 1/1.
		Assert.True(run.Click(Mission + "tab_daily"));
		Assert.True(run.UntilShown("uigrid/13/Progress Bar/Label  label \"完成度：1/1\"", 2));
		// The load reply sets liveness_count to 30. With that, box_1 prints open and box_2 prints
		// closed.
		string chests = run.Screen(Mission + "dailyMissionPage/huoyuedu");
		Assert.Contains("box_1/open/icon  sprite \"chest1_2\"", chests);
		Assert.Contains("box_2/close", chests);
		// Opening a chest shows the gift list page, and gift 1's row button sends getgiftaward.
		Assert.True(run.Click(Mission + "dailyMissionPage/huoyuedu/items/box_1"));
		Assert.True(run.Click(Mission + "liBaoPage/scrollview/uigrid/1/Button"));
		Assert.True(run.UntilShown("uigrid/1/Button/disable/Label  label \"Claimed\"", 2));
		Assert.Equal(1, run.Server.Requests.Single(r => r.Cmd == "getgiftaward").Params.GetInt("id"));
		// The claimed gift is marked with is_get 1 locally, and silver takes the 7000 from the
		// reply.
		Assert.Equal(1, Helper.GetUserGiftByGiftId(1).is_get);
		Assert.Equal(7000, GlobalData.userInfo.silver_count);
		Assert.Contains("gift_1/Background  sprite \"chest1_3\"", run.Screen(Mission + "liBaoPage"));
	}

	/// <summary>
	/// getmissionaward answers the first claim with sync_error 3 and the second with sync_error 2.
	/// getgiftaward answers with sync_error 2.
	/// </summary>
	[Fact]
	public void J11_refused_claims_change_nothing()
	{
		using GameRun run = GameRun.ToMainScene(GameRun.Replies(commands: Load(", \"liveness_count\": 30") + Missions
			+ ",\"getmissionaward\": [{\"sync_error\": 3}, {\"sync_error\": 2}], \"getgiftaward\": {\"sync_error\": 2}"));
		Assert.True(run.Click(Main + "buttons/22"));
		string row = Mission + "mainMissionPage/boxs/adjust1scrollview/uigrid/11/Button";
		// The claim button must print as normal, meaning claimable, before it is clicked.
		Assert.True(run.UntilShown("uigrid/11/Button/normal", 2));
		Assert.True(run.Click(row));
		// sync_error 3 shows the full-bag message, and silver stays at the loaded 5000.
		Assert.True(run.UntilShown("msgLabel  label \"The hero bag is full.\"", 2));
		Assert.Equal(5000, GlobalData.userInfo.silver_count);
		Assert.True(run.Click(row));
		// After the second refusal (sync_error 2), the game asks for the mission list again, so
		// two missionlist requests are counted.
		Assert.True(run.Until(() => run.Server.Requests.Count(r => r.Cmd == "missionlist") == 2, 2));

		Assert.True(run.Click(Mission + "tab_daily"));
		// box_2 is closed at liveness 30, but clicking it still opens the gift page. Gift 2's
		// button prints as disable there, and clicking it returns false.
		Assert.True(run.Click(Mission + "dailyMissionPage/huoyuedu/items/box_2"));
		Assert.True(run.Click(Mission + "liBaoPage/gift_2"));
		Assert.Contains("uigrid/2/Button/disable", run.Screen(Mission + "liBaoPage"));
		Assert.False(run.Click(Mission + "liBaoPage/scrollview/uigrid/2/Button"));
		// Gift 1 is claimable, and the server's sync_error 2 shows the liveness message and leaves
		// is_get at 0.
		Assert.True(run.Click(Mission + "liBaoPage/gift_1"));
		Assert.True(run.Click(Mission + "liBaoPage/scrollview/uigrid/1/Button"));
		Assert.True(run.UntilShown("msgLabel  label \"Not enough liveness.\"", 2));
		Assert.Equal(0, Helper.GetUserGiftByGiftId(1).is_get);
	}

	/// <summary>
	/// The three getgiftaward replies answer the claims in the order the test makes them: gift 5 on
	/// the first tab, gift 4 on the level tab, and gift 6 on the sign-in tab. The sign-in reply
	/// also carries a last sign-in time of today plus one and id 6.
	/// </summary>
	[Fact]
	public void J12_gift_centre_level_and_sign_in_gifts_and_a_gift_code()
	{
		// This is today's zero time as the game's Helper computes it. The sign-in reply is built
		// from it.
		int today = Helper.GetNowadayZeroDate();
		string award = ", \"items\": [], \"heros\": [], \"equips\": [], \"nums\": {\"$int[]\": [100, 5500, 50, 50]}";
		using GameRun run = GameRun.ToMainScene(GameRun.Replies(commands: Load(firstGift: 0)
			+ ",\"getgiftaward\": [{\"gift_id\": 5" + award + "}, {\"gift_id\": 4" + award + "}, {\"gift_id\": 6, \"lastsignintime\": " + (today + 1) + ", \"lastsigninid\": 6" + award + "}]"
			+ ",\"cdkey\": {\"userinfo\": {\"id\": 1, \"user_name\": \"player1\", \"level\": 5, \"gold_count\": 150, \"silver_count\": 5500, \"wheat_count\": 1},"
			+ " \"additems\": [{\"id\": 3, \"item_id\": 7, \"num\": 2}]}"));
		// Main-page button 14 opens the gift centre. Load(firstGift: 0) sets gift 5, the only
		// type-3 gift, to is_get 0, so the first tab shows its get button and no recharge button.
		Assert.True(run.Click(Main + "buttons/14"));
		string first = run.Screen(Gift + "first");
		Assert.Contains("first/5/awards/1/normal/Label  label \"Lan Wei\"", first);
		Assert.Contains("first/5/awards/4/normal/Label  label \"War Horse\"", first);
		Assert.DoesNotContain("first/recharge", first);
		Assert.Contains("tabs/1/Ani/Label  label \"1\"", run.Screen(Gift + "tabs"));
		Assert.True(run.Click(Gift + "first/5/btns/get"));
		// Once claimed, the get button prints as disable and a second click returns false. Only
		// the one request with id 5 is sent.
		Assert.True(run.UntilShown("first/5/btns/get/disable", 2));
		Assert.Equal(5, run.Server.Requests.Single(r => r.Cmd == "getgiftaward").Params.GetInt("id"));
		Assert.False(run.Click(Gift + "first/5/btns/get"));

		Assert.True(run.Click(Gift + "tabs/1"));
		string level = Gift + "level/scrollview/grid/";
		// Row 9 needs level 12, while the loaded player is level 5. Its button is therefore
		// disabled and a click returns false.
		Assert.Contains("9/others/disable/LvDisplay/Lv  label \"12\"", run.Screen(level + "9"));
		Assert.False(run.Click(level + "9/others/disable/Button_lingqu"));
		Assert.True(run.Click(level + "4/others/normal/Button_lingqu"));
		Assert.True(run.UntilShown("message  label \"You got a free draw.\"", 2));
		// Last picks the second getgiftaward request, the one sent after gift 5's claim.
		Assert.Equal(4, run.Server.Requests.Last(r => r.Cmd == "getgiftaward").Params.GetInt("id"));
		Assert.Contains("4/others/disable/Button_lingqu/Label  label \"Claimed\"", run.Screen(level + "4"));
		// Both award replies carry 5500 in second place of nums, so silver stays at 5500 after
		// this claim.
		Assert.Equal(5500, GlobalData.userInfo.silver_count);
		// The free-draw message stays open in the tip box, so it is closed before the next tab is
		// used.
		Assert.True(run.Click("SmallUI/tipBox/close"));

		Assert.True(run.Click(Gift + "tabs/4"));
		string signIn = Gift + "signin/scrollview/grid/";
		Assert.Contains("7/others/disable", run.Screen(signIn + "7"));
		// After gift 6 is claimed, last_get_sigin_in_gift_id takes the reply's lastsigninid of 6.
		// Row 7 stays disabled, with its label still reading Claim.
		Assert.True(run.Click(signIn + "6/others/normal/Button_lingqu"));
		Assert.True(run.UntilShown("6/others/disable/Button_lingqu/Label  label \"Claimed\"", 2));
		Assert.Equal(6, GlobalData.userInfo.last_get_sigin_in_gift_id);
		Assert.Contains("7/others/disable/Button_lingqu/Label  label \"Claim\"", run.Screen(signIn + "7"));

		Assert.True(run.Click(Gift + "tabs/2"));
		// The typed code is sent as the "cdkey" UTF string.
		Assert.True(run.Type(Gift + "code/input", "GIFT2024"));
		Assert.True(run.Click(Gift + "code/sure"));
		Assert.True(run.UntilShown("msgLabel  label \"Code redeemed.\"", 2));
		Assert.Equal("GIFT2024", run.Server.Requests.Single(r => r.Cmd == "cdkey").Params.GetUtfString("cdkey"));
		// Gold takes the reply's 150 and bag row 3 gets 2 items. wheat_count is expected to stay
		// at 50, even though the reply's userinfo carries 1.
		Assert.Equal(150, GlobalData.userInfo.gold_count);
		Assert.Equal(50, GlobalData.userInfo.wheat_count);
		Assert.Equal(2, Helper.GetUserBagById(3).num);
		// After the code is accepted, the input box is emptied.
		Assert.Contains("code/input  input \"\"", run.Screen(Gift + "code"));
	}

	/// <summary>
	/// getgiftaward is always refused with sync_error 3. cdkey is refused first with sync_error 4
	/// and then with sync_error 9.
	/// </summary>
	[Fact]
	public void J12_refused_gift_and_codes_keep_the_state()
	{
		using GameRun run = GameRun.ToMainScene(GameRun.Replies(commands: Load()
			+ ",\"getgiftaward\": {\"sync_error\": 3}, \"cdkey\": [{\"sync_error\": 4}, {\"sync_error\": 9}]"));
		Assert.True(run.Click(Main + "buttons/14"));
		// The default Load leaves gift 5 at is_get -1, so the first tab shows no get button but
		// does show the recharge button clicked at the end.
		Assert.DoesNotContain("btns/get", run.Screen(Gift + "first"));
		Assert.True(run.Click(Gift + "tabs/1"));
		Assert.True(run.Click(Gift + "level/scrollview/grid/4/others/normal/Button_lingqu"));
		// The refusal only shows a message. Gift 4 keeps is_get 0, and its button stays normal.
		Assert.True(run.UntilShown("msgLabel  label \"Claimed\"", 2));
		Assert.Equal(0, Helper.GetUserGiftByGiftId(4).is_get);
		Assert.Contains("4/others/normal/Button_lingqu", run.Screen(Gift + "level"));

		Assert.True(run.Click(Gift + "tabs/2"));
		Assert.True(run.Type(Gift + "code/input", "NOPE"));
		Assert.True(run.Click(Gift + "code/sure"));
		// After sync_error 4 the typed code stays in the input, so the next click sends it again.
		Assert.True(run.UntilShown("msgLabel  label \"This code does not exist.\"", 2));
		Assert.Contains("code/input  input \"NOPE\"", run.Screen(Gift + "code"));
		Assert.True(run.Click(Gift + "code/sure"));
		// sync_error 9 shows the busy text in the tip box, and gold stays at 100.
		Assert.True(run.UntilShown("message  label \"The server is busy. Please try again.\"", 2));
		Assert.Equal(100, GlobalData.userInfo.gold_count);
		Assert.True(run.Click("SmallUI/tipBox/sure"));
		Assert.True(run.Click(Gift + "tabs/0"));
		// The first tab's recharge button opens the pay page, whose first price is 6, and hides
		// the gift centre.
		Assert.True(run.Click(Gift + "first/recharge"));
		Assert.True(run.UntilShown("Camera/Panel_contents/Pay/Centre/boxs/content/uigrid/0/price/Label  label \"6\"", 2));
		Assert.False(Player.Find("Camera/Panel_contents/GiftPage").activeSelf);
	}

	// Discounted War Drums (item 2, gold 5): 15 bought by everyone, discounts from 10, 30 and 60.
	const string Offers = ",\"preferential_item\": {\"gold_count\": 100, \"silver_count\": 5000, \"new_time\": 0, \"preferitem\": {\"id\": {\"$int[]\": [1]},"
		+ " \"item_id\": {\"$int[]\": [2]}, \"num\": {\"$int[]\": [15]}, \"discount_9\": {\"$int[]\": [10]}, \"discount_8\": {\"$int[]\": [30]},"
		+ " \"discount_7\": {\"$int[]\": [60]}, \"end_time\": {\"$utf[]\": [\"2030/12/31\"]}}}";

	/// <summary>
	/// Offers lists War Drum 1 as discounted. buy_item first replies with gold 90 and bag row 7
	/// holding 2 drums, then with gold 75.
	/// </summary>
	[Fact]
	public void J15_shop_discounted_and_normal_items_bought()
	{
		using GameRun run = GameRun.ToMainScene(GameRun.Replies(commands: Offers + ",\"buy_item\": [{\"gold_count\": 90,"
			+ " \"userbag\": {\"id\": {\"$int[]\": [7]}, \"item_id\": {\"$int[]\": [2]}, \"num\": {\"$int[]\": [2]}}}, {\"gold_count\": 75}]"));
		Assert.True(run.Click(Main + "buttons/12"));
		// Opening the shop must request the discounted offers before the tab is read.
		Assert.True(run.Until(() => run.Sent("preferential_item"), 2));
		Assert.True(run.Click(Shop + "tabs/0"));
		Assert.True(run.UntilShown("Shop/tab_0/scrollview/uigrid/1/item_1/name  label \"War Drum\"", 2));
		string row = run.Screen(Shop + "tab_0/scrollview/uigrid/1");
		// With 15 bought against thresholds of 10, 30 and 60, the row prints a 0.24 bar and the
		// discount_9 sprite. The end time prints with dashes.
		Assert.Contains("discount/ProgressBar  slider 0.24", row);
		Assert.Contains("discount/discount_1  sprite \"discount_9\"", row);
		Assert.Contains("time  label \"2030-12-31\"", row);
		Assert.True(run.Click(Shop + "tab_0/scrollview/uigrid/1/Button"));
		Assert.Contains("mItemName  label \"War Drum\"", run.Screen(Buy + "mItemName"));
		// Button [1] raises the quantity to 2, which is the num sent, and the price reads 10.
		Assert.True(run.Click(Buy + "mBtnChangeNum[1]"));
		Assert.Contains("mPrice  label \"10\"", run.Screen(Buy + "mPrice"));
		Assert.True(run.Click(Buy + "mBtnOK"));
		Assert.True(run.UntilShown("msgLabel  label \"Bought.\"", 2));
		GameServer.Server.Request buy = run.Server.Requests.Single(r => r.Cmd == "buy_item");
		// The request carries item 2, num 2 and type 1, in that order.
		Assert.Equal(new[] { 2, 2, 1 }, new[] { buy.Params.GetInt("item_id"), buy.Params.GetInt("num"), buy.Params.GetInt("type") });
		Assert.Equal(2, Helper.GetUserBagById(7).num);
		Assert.Contains("Shop/gold  label \"90\"", run.Screen(Shop + "gold"));

		Assert.True(run.Click(Shop + "tabs/1"));
		// The normal tab allows 3 buys a day. Typing 9 sends a num of only 3, and the counter then
		// reads 3/3.
		Assert.Contains("buy_time  label \"Bought today: 0/3\"", run.Screen(Shop + "tab_1"));
		Assert.True(run.Click(Shop + "tab_1/scrollview/uigrid/1/Button"));
		Assert.True(run.Type(Buy + "mInput", "9"));
		Assert.True(run.Click(Buy + "mBtnOK"));
		Assert.True(run.UntilShown("buy_time  label \"Bought today: 3/3\"", 2));
		Assert.Equal(3, run.Server.Requests.Last(r => r.Cmd == "buy_item").Params.GetInt("num"));
		Assert.Equal(75, GlobalData.userInfo.gold_count);
		Assert.True(run.Click(Shop + "tabs/2"));
		Assert.Contains("item_1/name  label \"Novice Pack\"", run.Screen(Shop + "tab_2"));
	}

	/// <summary>
	/// buy_item always replies with sync_error 2. The first quantity is not a number, so the game
	/// warns before any request.
	/// </summary>
	[Fact]
	public void J15_shop_refuses_bad_quantities_and_sends_the_poor_to_recharge()
	{
		using GameRun run = GameRun.ToMainScene(GameRun.Replies(commands: Offers + ",\"buy_item\": {\"sync_error\": 2}"));
		Assert.True(run.Click(Main + "buttons/12"));
		Assert.True(run.Click(Shop + "tabs/0"));
		Assert.True(run.UntilShown("Shop/tab_0/scrollview/uigrid/1", 2));
		Assert.True(run.Click(Shop + "tab_0/scrollview/uigrid/1/Button"));
		Assert.True(run.Type(Buy + "mInput", "x"));
		Assert.True(run.Click(Buy + "mBtnOK"));
		// The warning is checked on the same frame as the click, and no buy_item has been sent.
		Assert.Contains("message  label \"Please enter a number.\"", run.Screen("SmallUI"));
		Assert.False(run.Sent("buy_item"));
		Assert.True(run.Click("SmallUI/tipBox/sure"));
		Assert.True(run.Type(Buy + "mInput", "2"));
		Assert.True(run.Click(Buy + "mBtnOK"));
		// sync_error 2 asks whether to recharge, and gold stays at 100. Confirming opens the pay
		// page.
		Assert.True(run.UntilShown("message  label \"Not enough gold. Recharge now?\"", 2));
		Assert.Equal(100, GlobalData.userInfo.gold_count);
		Assert.True(run.Click("SmallUI/tipBox/sure"));
		Assert.True(run.UntilShown("Camera/Panel_contents/Pay/Centre/boxs/content/uigrid/0/price/Label  label \"6\"", 2));
	}

	/// <summary>
	/// Load sets is_first_recharge to 1, so the pay page shows the first-recharge panel and not
	/// Centre/boxs.
	/// </summary>
	[Fact]
	public void J14_recharge_prices_first_recharge_panel_unpaid_web_pay_and_the_resource_push()
	{
		using GameRun run = GameRun.ToMainScene(GameRun.Replies(commands: Load(", \"is_first_recharge\": 1") + Offers));
		Assert.True(run.Click("Camera/UserInfo/Button_plus"));
		string pay = "Camera/Panel_contents/Pay/Centre/shouchongjiangli";
		Assert.True(run.UntilShown(pay + "/content/uigrid/0/price/Label  label \"6\"", 2));
		string panel = run.Screen(pay);
		Assert.Contains("uigrid/0/0_Gold/Label  label \"60\"", panel);
		Assert.Contains("uigrid/0/1_Gold/Label  label \"120\"", panel);
		Assert.Contains("uigrid/2/0_Gold/Label  label \"980\"", panel);
		Assert.Contains("reward/0/card_item/Item/icon  sprite \"item_wheat\"", panel);
		Assert.DoesNotContain("Centre/boxs", run.Screen("Camera/Panel_contents/Pay"));

		// Topping up opens a web page, recorded by EtceteraAndroid.shownUrls, with code and user
		// name in its query. No payorder request is sent, and gold stays unchanged.
		Assert.True(run.Click(pay + "/content/uigrid/1/Button_top-up"));
		Assert.Contains("code=gold_300", EtceteraAndroid.shownUrls.Last());
		Assert.Contains("user_name=player1", EtceteraAndroid.shownUrls.Last());
		Assert.False(run.Sent("payorder"));
		Assert.Equal(100, GlobalData.userInfo.gold_count);

		var paid = new Sfs2X.Entities.Data.SFSObject();
		paid.PutInt("goldcount", 400);
		paid.PutInt("isfirstrecharge", 0);
		paid.PutInt("rechargenum", 1);
		paid.PutInt("rechargegoldnum", 300);
		paid.PutInt("is_get", 0);
		// The server pushes a "resource" message unasked. The game takes gold 400 from it and sets
		// the first type-3 gift (gift 5, loaded at -1) to is_get 0.
		run.Server.Push("resource", paid);
		Assert.True(run.UntilShown("msgLabel  label \"Recharge received.\"", 2));
		Assert.Equal(400, GlobalData.userInfo.gold_count);
		Assert.Equal(0, Helper.GetUserGiftListByType(3)[0].is_get);
		Assert.Contains("gold/Label  label \"400\"", run.Screen("Camera/UserInfo"));
	}

	// The sign-in wheel's four prizes and the spins taken today (slot of each).
	static string Wheel(int times, int first, int second) => "\"itemidList\": {\"$int[]\": [1, 2, 8, 26]}, \"obj\": {\"times\": " + times
		+ ", \"item_1\": " + first + ", \"item_2\": " + second + ", \"item_3\": 0, \"item_4\": 0}";

	/// <summary>
	/// The check reply gives prize slot 2, item 8, a bag row 5 with 1 item, a last sign-in time,
	/// and one spin taken today.
	/// </summary>
	[Fact]
	public void J36_sign_in_wheel_stops_on_the_prize()
	{
		using GameRun run = GameRun.ToMainScene(GameRun.Replies(commands: ",\"check\": {\"item\": 2, \"itemid\": 8, \"type\": 1, \"lastsignintime\": 1700000000,"
			+ " \"itemobj\": {\"id\": 5, \"item_id\": 8, \"num\": 1}, " + Wheel(1, 0, 0) + "}"));
		Assert.True(run.Click(Main + "checkin"));
		string wheel = Main + "TdTurntable/centre/";
		// This waits up to 5 seconds for the wheel to stop and the prize name to print.
		Assert.True(run.UntilShown("label/name  label \"【Skill Seal】\"", 5));
		// The pointer's z angle is compared to 270 at one decimal place.
		Assert.Equal(270f, Player.Find(wheel + "Turntable/pointer").transform.localEulerAngles.z, 1);
		string screen = run.Screen(Main + "TdTurntable");
		Assert.Contains("itemg_1/itemg  sprite \"item_wheat\"", screen);
		Assert.Contains("itemg_3/item  sprite \"item_seal\"", screen);
		Assert.Contains("award_1/award_1/item/disable/item  sprite \"item_wheat\"", screen);
		Assert.Contains("award_2/award_1/item/normal  sprite \"item_seal\"", screen);
		// The item object from the reply becomes bag row 5, and last_sign_in_time takes the
		// reply's value.
		Assert.Equal(1, Helper.GetUserBagById(5).num);
		Assert.Equal(1700000000, GlobalData.userInfo.last_sign_in_time);
		// A click on the wheel closes it.
		Assert.True(run.Click(Main + "TdTurntable"));
		Assert.False(Player.Find(Main + "TdTurntable").activeSelf);
	}

	/// <summary>
	/// sync_error 2 means no spin today. The wheel still shows two spins taken, in slots 3 and 1.
	/// </summary>
	[Fact]
	public void J36_sign_in_already_taken_shows_the_wheel_without_a_spin()
	{
		using GameRun run = GameRun.ToMainScene(GameRun.Replies(commands: ",\"check\": {\"sync_error\": 2, " + Wheel(2, 3, 1) + "}"));
		// The bag count is recorded here so the test can prove that no item is added.
		int bag = GlobalData.userBagList.Count;
		Assert.True(run.Click(Main + "checkin"));
		Assert.True(run.UntilShown("award_2/award_1/item/disable/item  sprite \"item_drum\"", 2));
		string screen = run.Screen(Main + "TdTurntable");
		Assert.Contains("itemg_4/itemg  sprite \"item_charm\"", screen);
		Assert.Contains("award_3/award_1/item/nothing", screen);
		// No prize name prints, because no spin ran.
		Assert.DoesNotContain("label/name", screen);
		Assert.Equal(bag, GlobalData.userBagList.Count);
		Assert.True(run.Click(Main + "TdTurntable"));
		Assert.False(Player.Find(Main + "TdTurntable").activeSelf);
	}

	/// <summary>
	/// The load reply sets timinggift_is_get to 1, so button 18 opens the timed gifts. Gift 1 is
	/// claimed already, and the gifts were opened 400 seconds ago.
	/// </summary>
	[Fact]
	public void J37_timed_gifts_count_down_and_are_claimed()
	{
		// This is the current time from the game's Helper. open_time is built from it.
		int now = Helper.GetCurrentTime();
		using GameRun run = GameRun.ToMainScene(GameRun.Replies(commands: Load(", \"timinggift_is_get\": 1")
			+ ",\"opentiminggift\": {\"giftobj\": {\"open_time\": " + (now - 400) + ", \"is_get_1\": 1}}"
			+ ",\"gettiminggift\": {\"itemobj\": {\"id\": 4, \"item_id\": 2, \"num\": 1}}"));
		Assert.True(run.Click(Main + "buttons/18"));
		string grid = Main + "mKeepTimeGiftPage/uigrid/";
		// Gift 2's button prints as claimable, and gift 1's prints gray.
		Assert.True(run.UntilShown("uigrid/2/buttons/button_nor", 2));
		Assert.Contains("1/buttons/button_gray", run.Screen(grid + "1"));
		Assert.Contains("9/icon/Nor/Hero/name  label \"Mei Ling\"", run.Screen(grid + "9"));
		// Gift 3 is still counting down. The pattern accepts 03:00 through 03:29, and its button
		// does not respond to a click.
		Assert.True(run.Until(() => Regex.IsMatch(run.Screen(grid + "3"), "3/buttons/time/time  label \"03:[0-2][0-9]\""), 2));
		Assert.False(run.Click(grid + "3/buttons/button_nor"));
		Assert.True(run.Click(grid + "2/buttons/button_nor"));
		Assert.True(run.UntilShown("msgLabel  label \"Gift claimed.\"", 2));
		// The claim sends id 2. The item object becomes bag row 5's neighbour, row 4, with 1 item.
		Assert.Equal(2, run.Server.Requests.Single(r => r.Cmd == "gettiminggift").Params.GetInt("id"));
		Assert.Contains("2/buttons/button_gray", run.Screen(grid + "2"));
		Assert.Equal(1, Helper.GetUserBagById(4).num);
		Assert.True(run.Click(Main + "mKeepTimeGiftPage/button_back"));
		Assert.False(Player.Find(Main + "mKeepTimeGiftPage").activeSelf);
	}

	/// <summary>
	/// opentiminggift is refused with sync_error 2. The main-page button then hides itself, and
	/// timinggift_is_get becomes 2.
	/// </summary>
	[Fact]
	public void J37_timed_gifts_all_taken_hide_the_button()
	{
		using GameRun run = GameRun.ToMainScene(GameRun.Replies(commands: Load(", \"timinggift_is_get\": 1") + ",\"opentiminggift\": {\"sync_error\": 2}"));
		Assert.True(run.Click(Main + "buttons/18"));
		Assert.True(run.Until(() => !Player.Find(Main + "buttons/18").activeSelf, 2));
		Assert.Equal(2, GlobalData.userInfo.timinggift_is_get);
		Assert.False(Player.Find(Main + "mKeepTimeGiftPage").activeSelf);
	}

	// From the header's VIP label through the player page to the VIP page.
	static void OpenVipPage(GameRun run)
	{
		// The VIP page is reached in three clicks: the header label, the player page's VIP button,
		// and then the VIP page, which is waited for.
		Assert.True(run.Click("Camera/UserInfo/vip"));
		Assert.True(run.Click("Camera/Panel_contents/PlayerInfoPage/vip"));
		Assert.True(run.UntilShown("VipPage/Centre/boxs/vip/vip", 2));
	}

	/// <summary>
	/// The buy_vip_bag reply raises the player to VIP2 with gold 450 and bag row 9. get_free_item
	/// adds bag row 10 with 3 items.
	/// </summary>
	[Fact]
	public void J13_vip_page_bag_bought_level_up_and_free_bag()
	{
		using GameRun run = GameRun.ToMainScene(GameRun.Replies(commands: Load(", \"vip_lv\": 1, \"expendamount\": 40, \"gold_count\": 500")
			+ ",\"buy_vip_bag\": {\"baglevel\": 1, \"userinfo\": {\"id\": 1, \"user_name\": \"player1\", \"level\": 5, \"vip_lv\": 2, \"expendamount\": 120,"
			+ " \"gold_count\": 450, \"vipbag_1_is_get\": 1, \"complete_tutorial\": 8, \"cur_line_up\": 1}, \"items\": [{\"id\": 9, \"item_id\": 2, \"num\": 1}], \"heros\": [], \"equips\": []}"
			+ ",\"get_free_item\": {\"items\": [{\"id\": 10, \"item_id\": 1, \"num\": 3}]}"));
		OpenVipPage(run);
		string page = run.Screen(Vip + "Centre");
		// With expendamount 40 against a target of 100, the bar reads 40/100 and the text names
		// the 60 still needed for VIP2.
		Assert.Contains("boxs/vip/Progress Bar/Label  label \"40/100\"", page);
		Assert.Contains("boxs/vip/explain  label \"60，你将成为VIP2\"", page);
		Assert.Contains("Table/2/Content/2/1  label \"Friends: 30\"", page);
		Assert.Contains("Table/2/draw/Background  sprite \"other_26\"", page);
		Assert.Contains("Table/1/reward/uigrid/0/Label  label \"War Drum\"", page);

		// Buying the level 1 bag sends baglevel 1 and shows the level-up page going from VIP1 to
		// VIP2.
		Assert.True(run.Click(Vip + "Centre/tequan/scrollview/Table/1/draw"));
		Assert.True(run.UntilShown("VipLevelUpPage/vip_later  label \"VIP2\"", 2));
		Assert.Equal(1, run.Server.Requests.Single(r => r.Cmd == "buy_vip_bag").Params.GetInt("baglevel"));
		Assert.Contains("vip_ago  label \"VIP1\"", run.Screen("Camera/Panel_contents/VipLevelUpPage/vip_ago"));
		Assert.Contains("VipTipBox/tequan/item/0/Label  label \"War Drum\"", run.Screen(Vip + "VipTipBox"));
		Assert.Equal(450, GlobalData.userInfo.gold_count);
		// The reply's userinfo carries no wheat_count, and wheat stays at the loaded 50.
		Assert.Equal(50, GlobalData.userInfo.wheat_count);
		Assert.Equal(1, Helper.GetUserBagById(9).num);
		Assert.Contains("Table/1/alreadydraw", run.Screen(Vip + "Centre/tequan/scrollview/Table/1"));
		Assert.Contains("boxs/vip/vip  label \"VIP2\"", run.Screen(Vip + "Centre/boxs"));
		// The level-up page and the tip box are closed in turn before the free bag is taken.
		Assert.True(run.Click("Camera/Panel_contents/VipLevelUpPage/Button"));
		Assert.True(run.Click(Vip + "VipTipBox/lijilingqu"));

		Assert.True(run.Click(Vip + "Centre/button_vip"));
		Assert.True(run.UntilShown("VipTipBox1/tequan/item/0/number  label \"3\"", 2));
		// free_special_bag_is_get becomes 1, and the free button is swapped for its disabled twin.
		Assert.Equal(1, GlobalData.userInfo.free_special_bag_is_get);
		Assert.Equal(3, Helper.GetUserBagById(10).num);
		Assert.False(Player.Find(Vip + "Centre/button_vip").activeSelf);
		Assert.True(Player.Find(Vip + "Centre/button_vip_dis").activeSelf);
	}

	/// <summary>
	/// get_free_frag is always refused with sync_error 3. get_free_vipbag is refused first with
	/// sync_error 2 and then granted baglevel 1.
	/// </summary>
	[Fact]
	public void J13_vip_refusals_free_vip_bag_and_fragment()
	{
		using GameRun run = GameRun.ToMainScene(GameRun.Replies(commands: Load()
			+ ",\"get_free_frag\": {\"sync_error\": 3}, \"get_free_vipbag\": [{\"sync_error\": 2}, {\"baglevel\": 1}]"));
		Assert.True(run.Click(Main + "buttons/14"));
		Assert.True(run.Click(Gift + "tabs/3"));
		string vip = Gift + "vip/";
		// The default Load has no vip_lv, so the gift centre's VIP tab shows VIP0 with the free
		// button hidden.
		Assert.True(run.UntilShown("vip/Centre/boxs/vip/vip  label \"VIP0\"", 2));
		Assert.False(Player.Find(vip + "Centre/button_vip").activeSelf);
		Assert.Contains("Table/1/draw  disabled", run.Screen(vip + "Centre/tequan/scrollview/Table/1/draw"));
		// The disabled draw still takes the click, but no buy_vip_bag request is sent.
		Assert.True(run.Click(vip + "Centre/tequan/scrollview/Table/1/draw"));
		Assert.False(run.Sent("buy_vip_bag"));

		OpenVipPage(run);
		Assert.True(run.Click(Vip + "Centre/button_frag"));
		Assert.True(run.UntilShown("msgLabel  label \"Not enough gold.\"", 2));
		// The first free-bag reply shows the low-VIP message and leaves free_vipbag_1_is_get at 0.
		// The second sets it to 1 and shows the tip box.
		Assert.True(run.Click(Vip + "Centre/tequan/scrollview/Table/1/free"));
		Assert.True(run.UntilShown("msgLabel  label \"Your VIP level is too low.\"", 2));
		Assert.Equal(0, GlobalData.userInfo.free_vipbag_1_is_get);
		Assert.True(run.Click(Vip + "Centre/tequan/scrollview/Table/1/free"));
		Assert.True(run.UntilShown("VipPage/VipTipBox/lijilingqu", 2));
		Assert.Equal(1, GlobalData.userInfo.free_vipbag_1_is_get);
		Assert.Contains("Table/1/alreadydraw", run.Screen(Vip + "Centre/tequan/scrollview/Table/1"));
	}

	// The siege page's exchange tab: bottom menu, PvP menu, siege, tab 1.
	static string OpenExchange(GameRun run)
	{
		// Button 3 of the bottom menu opens the PvP menu. Its first entry opens the siege page,
		// and tab 1 there is the exchange tab, whose prefix is returned.
		Assert.True(run.Click("Camera/Panel_UI/Functions/Functions/ScrollView/UIGrid/button_3"));
		Assert.True(run.Click("Camera/Panel_contents/PvpUI/Top/uigrid/0/normal"));
		Assert.True(run.Click("Camera/Panel_contents/PvpAttackItemUI/1"));
		return "Camera/Panel_contents/PvpAttackItemUI/exchange/";
	}

	/// <summary>
	/// This is the siege page's load reply: 120 exploits and an empty item list.
	/// </summary>
	const string Siege = ",\"load_attack_top\": {\"time\": 0, \"exploits\": 120, \"attack_top\": 8, \"item_list\": []}";

	/// <summary>
	/// The first exchange_item_list reply lists the rows with 35 feats. The second reply answers
	/// the exchange with 5 feats and bag row 12 holding 2 drums.
	/// </summary>
	[Fact]
	public void J30_feats_exchange_rows_and_an_exchange()
	{
		using GameRun run = GameRun.ToMainScene(GameRun.Replies(commands: Siege + ",\"exchange_item_list\": [{\"feats_num\": 35, \"item_list\": ["
			+ "{\"item_id\": 2, \"type\": 0, \"num\": 1}, {\"item_id\": 5, \"type\": 0, \"num\": 5}]}, {\"feats_num\": 5, \"type\": 0,"
			+ " \"item_data\": {\"id\": 12, \"item_id\": 2, \"num\": 2}, \"item_list\": [{\"item_id\": 2, \"type\": 0, \"num\": 2}, {\"item_id\": 5, \"type\": 0, \"num\": 5}]}]"));
		string page = OpenExchange(run);
		Assert.True(run.UntilShown("exchange/MyFeats  label \"35\"", 2));
		// Opening the tab asks for the list with type 1.
		Assert.Equal(1, run.Server.Requests.Single(r => r.Cmd == "exchange_item_list").Params.GetInt("type"));
		string rows = run.Screen(page + "uigrid");
		// Row indices are found on the screen by icon sprite. An index is empty if no row matches,
		// and the paths built from it then fail the checks.
		string drum = Regex.Match(rows, "uigrid/(\\d+)/item/icon  sprite \"item_drum\"").Groups[1].Value;
		string capped = Regex.Match(rows, "uigrid/(\\d+)/item/icon  sprite \"equip_1\"").Groups[1].Value;
		// The drum row reads 1/5 and costs 30 feats, the equip_1 row is gray, and row 0 costs 10.
		Assert.Contains("uigrid/" + drum + "/Num  label \"1/5\"", rows);
		Assert.Contains("uigrid/" + drum + "/Condition_2  label \"30Feats\"", rows);
		Assert.Contains("uigrid/" + capped + "/Button/Gray", rows);
		Assert.Contains("uigrid/0/Condition_2  label \"10Feats\"", rows);

		Assert.True(run.Click(page + "uigrid/" + drum + "/Button"));
		Assert.True(run.UntilShown("msgLabel  label \"Done.\"", 2));
		GameServer.Server.Request swap = run.Server.Requests.Last(r => r.Cmd == "exchange_item_list");
		// The exchange sends id 2, item_type 0 and type 1. Feats drop from 35 to the 5 in the
		// reply, since 35 - 30 = 5.
		Assert.Equal(new[] { 2, 0, 1 }, new[] { swap.Params.GetInt("id"), swap.Params.GetInt("item_type"), swap.Params.GetInt("type") });
		Assert.Equal(5, GlobalData.userInfo.feats_num);
		Assert.Equal(2, Helper.GetUserBagById(12).num);
		rows = run.Screen(page + "uigrid");
		// The drum row now reads 2/5 and is gray, because 5 feats are below its 30.
		Assert.Contains("uigrid/" + drum + "/Num  label \"2/5\"", rows);
		Assert.Contains("uigrid/" + drum + "/Button/Gray", rows);
		Assert.True(run.Click(page + "uigrid/" + drum + "/Button"));
		Assert.True(run.UntilShown("msgLabel  label \"This can not be exchanged now.\"", 2));
		// The gray row's click only shows a message, and the request count stays at 2.
		Assert.Equal(2, run.Server.Requests.Count(r => r.Cmd == "exchange_item_list"));
	}

	/// <summary>
	/// exchange_item_list is refused with sync_error 2. The game shows the points message and keeps
	/// the row grid hidden.
	/// </summary>
	[Fact]
	public void J30_exchange_list_refused()
	{
		using GameRun run = GameRun.ToMainScene(GameRun.Replies(commands: Siege + ",\"exchange_item_list\": {\"sync_error\": 2}"));
		string page = OpenExchange(run);
		Assert.True(run.UntilShown("message  label \"Not enough points.\"", 2));
		Assert.False(Player.Find(page + "uigrid").activeSelf);
	}
}
