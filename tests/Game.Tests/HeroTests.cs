// J16, J19-J26: recruiting, the hero, equipment and item bags, the lineup, inheritance, smelting, attribute change and compound.
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test scripts the server's answers through Replies, drives the game by clicking scene paths,
/// and then checks three things: the requests the fake server received, the text dumps of the
/// screens, and the GlobalData lists and user info the replies updated.
/// </summary>
public class HeroTests
{
	// player1's load reply with the hero jobs' lists (heroes 1-2 in lineup 1, hero 2 in armour 13 with fire Lv.1, hero 3 in the bag with
	// fire Lv.2; weapons 11-12
	// in the bag; items 3, 9, 26, and souls and shards of 10), then more command entries.
	static string Replies(string commands = "", string load = "")
	{
		// The load block is columnar: each "$int[]" array holds one field for every row, so index
		// i of every array describes row i (hero row 2 is id 2, hero_id 2, level 1, type 1, armour
		// 13). Any extra load text is appended after these defaults inside the same object, and
		// tests that repeat a key such as userinfo or userhero expect it to replace the default.
		// The closing brace ends the load object before the command entries, which therefore start
		// with a comma.
		return GameRun.Replies(commands: ",\"load\": {\"userinfo\": {\"id\": 1, \"user_name\": \"player1\", \"level\": 10, \"exp\": 0, \"gold_count\": 100,"
			+ " \"silver_count\": 5000, \"wheat_count\": 50, \"shiqi_count\": 50, \"complete_tutorial\": 8, \"cur_line_up\": 1}, \"friendsCount\": 0, \"index\": 0,"
			+ " \"userhero\": {\"id\": {\"$int[]\": [1, 2, 3]}, \"user_id\": {\"$int[]\": [1, 1, 1]}, \"hero_id\": {\"$int[]\": [1, 2, 3]}, \"level\": {\"$int[]\": [3, 1, 1]},"
			+ " \"type\": {\"$int[]\": [1, 1, 0]}, \"battle_order_1\": {\"$int[]\": [1, 2, 0]}, \"equitment_2\": {\"$int[]\": [0, 13, 0]}, \"wx_skill_id\": {\"$int[]\": [0, 1, 2]}},"
			+ " \"userhire\": {\"id\": {\"$int[]\": [1, 2, 3, 4]}, \"grade\": {\"$int[]\": [1, 2, 3, 4]}, \"is_active\": {\"$int[]\": [1, 0, 0, 0]}, \"is_first\": {\"$int[]\": [0, 0, 0, 1]}},"
			+ " \"userbag\": {\"id\": {\"$int[]\": [1, 2, 3, 4, 5]}, \"item_id\": {\"$int[]\": [3, 4, 9, 26, 5]}, \"num\": {\"$int[]\": [2, 10, 1, 1, 10]}},"
			+ " \"userequipment\": {\"id\": {\"$int[]\": [11, 12, 13]}, \"equipment_id\": {\"$int[]\": [1, 3, 2]}, \"level\": {\"$int[]\": [1, 1, 1]}, \"hero_id\": {\"$int[]\": [0, 0, 2]}}"
			+ load + "}" + commands);
	}

	/// <summary>
	/// Returns the text dump of the shared tip box, where refusals that need a "sure" click show
	/// their message.
	/// </summary>
	static string Tip(GameRun run) => run.Screen("SmallUI/tipBox");

	// The main page with the announcement closed, as a player leaves it.
	static GameRun Start(string replies)
	{
		// Tests that open the recruit page, or that need the tutorial state checked, call
		// ToMainScene directly; the rest go through this helper, so the announcement is out of the
		// way before the first click.
		GameRun run = GameRun.ToMainScene(replies);
		Assert.True(run.Click("Camera/Panel_contents/Announcement/button_activity"));
		return run;
	}

	/// <summary>
	/// The recruit page path: its cards are named by tier and its hero rows by user hero id.
	/// </summary>
	const string Hire = "Camera/Panel_contents/HireBuild/Centre/HirePage";

	[Fact]
	public void J16_recruit_one_hero_then_a_batch_that_sells_the_low_stars()
	{
		using GameRun run = GameRun.ToMainScene(Replies(
			",\"hire2\": {\"hire_result\": {\"id\": 4, \"user_id\": 1, \"hero_id\": 6, \"level\": 1}, \"silver_count\": 4000, \"grade\": 1, \"isactive\": true}"
			+ ",\"hire_batch\": {\"success_hero\": [{\"id\": 5, \"hero_id\": 4, \"level\": 1}], \"fail_hero\": [{\"id\": 6, \"hero_id\": 6, \"level\": 1}], \"grade\": 2, \"silver_count\": 3000}"));
		// Main-page button 5 opens the recruit page. Tier 1 costs 1000, and tier 2 starts gray
		// until the first recruit's reply comes back.
		Assert.True(run.Click("Camera/Panel_contents/MainPage/buttons/button/5"));
		Assert.Contains("cards/1/Texture/cost/Label_2  label \"1000\"", run.Screen(Hire));
		Assert.Contains("2/Texture_gray", run.Screen(Hire));

		// The single recruit sends hire2 with grade 1. The reply's silver_count replaces the local
		// one (5000 → 4000) and adds hero row 4, so the list grows from 3 to 4.
		Assert.True(run.Click(Hire + "/cards/1"));
		Assert.True(run.UntilShown("content/4/name  label \"Old Ma\"", 2));
		Assert.Equal(1, run.Server.Requests.Single(r => r.Cmd == "hire2").Params.GetInt("grade"));
		Assert.Equal(4000, GlobalData.userInfo.silver_count);
		Assert.Contains("labels[1]  label \"4000\"", run.Screen(Hire));
		// After that reply the second tier is open and shows its own cost of 5000.
		Assert.Contains("2/Texture/cost/Label_2  label \"5000\"", run.Screen(Hire));
		Assert.Equal(4, GlobalData.UserHeroList.Count);

		// Opening the settings and picking the second entry of the sale list sets the minimum star
		// to 2, which the batch request then sends as min_star.
		Assert.True(run.Click(Hire + "/setting"));
		Assert.True(run.Click(Hire + "/saleList/2"));
		Assert.True(run.Click(Hire + "/batch"));
		// The failed hero appears in the sale panel while only the success_hero row is added. The
		// count therefore goes from 4 to 5, and silver is taken from the reply (3000).
		Assert.True(run.UntilShown("saleInfoPanel/sale(Clone)  label \"出售Old Ma，获得220银锭\\n\"", 2));
		Assert.Equal(2, run.Server.Requests.Single(r => r.Cmd == "hire_batch").Params.GetInt("min_star"));
		Assert.Contains("content/5/name  label \"Shi Hu\"", run.Screen(Hire));
		Assert.Equal(3000, GlobalData.userInfo.silver_count);
		Assert.Equal(5, GlobalData.UserHeroList.Count);
	}

	[Fact]
	public void J16_locked_tier_full_list_and_too_little_silver_refuse_a_recruit()
	{
		using GameRun run = GameRun.ToMainScene(Replies(",\"hire2\": [{\"sync_error\": 2},"
			+ " {\"hire_result\": {\"id\": 4, \"hero_id\": 6, \"level\": 1}, \"silver_count\": 4000, \"grade\": 1, \"isactive\": true}]"));
		// The hire2 entry is a list, so the fake server answers the first hire2 with the sync
		// error and the second with the recruit.
		Assert.True(run.Click("Camera/Panel_contents/MainPage/buttons/button/5"));
		// A gray tier is refused before any request is made, so nothing is sent.
		Assert.True(run.Click(Hire + "/cards/2"));
		Assert.False(run.Sent("hire2"));

		// The first request gets sync_error 2, shown as a full recruit list. No hero is added, so
		// the count stays at the three from load.
		Assert.True(run.Click(Hire + "/cards/1"));
		Assert.True(run.UntilShown("message  label \"The recruit list is full.\"", 2));
		Assert.Equal(3, GlobalData.UserHeroList.Count);
		// The tip box has to be dismissed before the next card click can reach the page.
		Assert.True(run.Click("SmallUI/tipBox/sure"));

		Assert.True(run.Click(Hire + "/cards/1"));
		Assert.True(run.UntilShown("content/4", 2));
		// Tier 2 is open now but costs 5000 against the 4000 left, so it is refused locally. The
		// request count stays at the two hire2 calls already made.
		Assert.True(run.Click(Hire + "/cards/2"));
		Assert.Contains("message  label \"Not enough silver.\"", Tip(run));
		Assert.Equal(2, run.Server.Requests.Count(r => r.Cmd == "hire2"));
	}

	const string Bag = "Camera/Panel_contents/HeroBagPage";
	/// <summary>
	/// HeroList ends in a slash so callers append "row/cell", such as "1/3" for the third cell of
	/// the first grid row.
	/// </summary>
	const string HeroTab = Bag + "/Centre/box/heros", HeroList = HeroTab + "/herobagpage/drag/scrollview/uigrid/";
	// The first row of a list (rows are named after their real index: the top one after the row count).
	static string TopRow(string list) => list + Player.Find(list.TrimEnd('/')).transform.GetChild(0).name + "/";

	static void OpenHeroTab(GameRun run)
	{
		// The Functions bar's button_2 opens the bag page on its item region, so the hero tab must
		// be chosen explicitly.
		Assert.True(run.Click("Camera/Panel_UI/Functions/Functions/ScrollView/UIGrid/button_2"));
		Assert.True(run.Click(Bag + "/tabs/hero"));
	}

	[Fact]
	public void J19_hero_bag_sells_a_chosen_bag_hero_but_not_one_in_the_lineup()
	{
		using GameRun run = GameRun.ToMainScene(Replies(",\"sell\": {\"sell_ids\": {\"$int[]\": [3]}, \"silver\": 320, \"cursilver\": 5320}"));
		OpenHeroTab(run);
		string bag = run.Screen(HeroTab);
		// The dump is checked before any choice to pin the page's starting state: the three-star
		// filter selected, three heroes owned as loaded, and the bag hero in the third cell of row
		// 1.
		Assert.Contains("herobagpage/star3/select", bag);
		Assert.Contains("herobagpage/own/count  label \"Owned: 3\"", bag);
		Assert.Contains("uigrid/1/3/Label  label \"Mei Ling\"", bag);

		// Cell 1/1 is a line-up hero. Choosing it leaves the sell button disabled, and pressing
		// sell sends nothing.
		Assert.True(run.Click(HeroList + "1/1"));
		Assert.Contains("bottomRegion/sell/disable", run.Screen(HeroTab));
		Assert.True(run.Click(HeroTab + "/bottomRegion/sell"));
		Assert.False(run.Sent("sell"));

		// Clicking the line-up hero again clears it before the bag hero is chosen, so the preview
		// and the request carry only hero 3. The preview shows 320, and the reply's cursilver
		// (5320 = 5000 + 320) becomes the new silver.
		Assert.True(run.Click(HeroList + "1/1"));
		Assert.True(run.Click(HeroList + "1/3"));
		Assert.Contains("bottomRegion/sellInfo/silver  label \"320\"", run.Screen(HeroTab));
		Assert.True(run.Click(HeroTab + "/bottomRegion/sell"));
		Assert.True(run.UntilShown("msgLabel  label \"Got 320 silver.\"", 2));
		Assert.Equal(new[] { 3 }, run.Server.Requests.Single(r => r.Cmd == "sell").Params.GetIntArray("sell_ids"));
		Assert.Equal(5320, GlobalData.userInfo.silver_count);
		Assert.DoesNotContain("Mei Ling", run.Screen(HeroTab));
		Assert.Contains("herobagpage/own/count  label \"Owned: 2\"", run.Screen(HeroTab));
	}

	[Fact]
	public void J19_a_bag_hero_joins_the_lineup_once_there_is_room()
	{
		using GameRun run = Start(Replies(",\"uhs\": [{\"sync_error\": 3}, {\"heros\": [{\"id\": 3, \"hero_id\": 3, \"level\": 1, \"type\": 1, \"battle_order_1\": 3}]}]"));
		// The plus button of empty line-up place 3 opens the hero tab in add mode, where the bag
		// hero fills cell 1/1.
		Assert.True(run.Click("Camera/Panel_contents/MainPage/Contents/LineUp/LineUpHeros/UIGrid/hero_3/plus_button"));
		Assert.Contains("uigrid/1/1/Label  label \"Mei Ling\"", run.Screen(HeroTab));
		// The first uhs answer is sync_error 3, shown as no free place.
		Assert.True(run.Click(HeroList + "1/1"));
		Assert.True(run.Click(HeroTab + "/herobagpage/addHeroBottomRegion/Button_add"));
		Assert.True(run.UntilShown("msgLabel  label \"No free place in the line-up.\"", 2));
		// The hero is chosen again before the retry, and the second uhs answer returns hero 3 with
		// type 1 and battle order 3.
		Assert.True(run.Click(HeroList + "1/1"));
		Assert.True(run.Click(HeroTab + "/herobagpage/addHeroBottomRegion/Button_add"));
		// Place 3 on the main page then shows the hero's portrait, which is how the line-up update
		// is seen to reach the main scene.
		Assert.True(run.UntilShown("MainPage/Contents/LineUp/LineUpHeros/UIGrid/hero_3/info_button/portrait  sprite \"hero_3\"", 2));
		// Last is used because two uhs requests were sent. The second carries the hero in id_2 and
		// type 1, and the local row takes type 1 from the reply.
		GameServer.Server.Request uhs = run.Server.Requests.Last(r => r.Cmd == "uhs");
		Assert.Equal(3, uhs.Params.GetInt("id_2"));
		Assert.Equal(1, uhs.Params.GetInt("type"));
		Assert.Equal(1, GlobalData.UserHeroList.Find(h => h.id == 3).type);
	}

	[Fact]
	public void J19_a_lineup_hero_takes_in_a_bag_hero_and_souls_make_a_hero()
	{
		using GameRun run = Start(Replies(",\"intensifyhero\": {}, \"hefc\": [{\"sync_error\": 4}, {\"newf\": {\"id\": 2, \"item_id\": 4, \"num\": 0}, \"newt\": {\"id\": 8, \"hero_id\": 4, \"level\": 1}}]"));
		// Zhao Feng (Lv.1) takes in Mei Ling: her 300 exp (3_1) for 150 silver, short of the 600 of Lv.2.
		Assert.True(run.Click("Camera/Panel_contents/MainPage/Contents/LineUp/LineUpHeros/UIGrid/hero_2/info_button"));
		// The upgrade button on the line-up page opens IntensifyByItem; Button_2 feeds heroes
		// rather than items.
		Assert.True(run.Click("Camera/Panel_contents/HeroLineUpUI/Contents/Centre/Child/Skill-equ/Button_upgrade"));
		Assert.True(run.Click("Camera/Panel_contents/IntensifyByItem/box/Button_2"));
		// Feeding hero 3 to hero 2 costs 150 silver by the page's preview. The intensifyhero reply
		// is empty, so the 4850 (5000 − 150), the removal of hero 3 and hero 2's 300 exp are all
		// applied on the client side.
		Assert.True(run.Click(HeroList + "1/1"));
		Assert.Contains("intensifybottomRegion/silver  label \"150\"", run.Screen(HeroTab));
		Assert.True(run.Click(HeroTab + "/herobagpage/intensifybottomRegion/Button_details"));
		Assert.True(run.UntilShown("HeroUpgradeResult/box/CardInfo/name/name_2  label \"Zhao Feng\"", 2));
		GameServer.Server.Request up = run.Server.Requests.Single(r => r.Cmd == "intensifyhero");
		Assert.Equal(new[] { 3 }, up.Params.GetIntArray("ids"));
		Assert.Equal(2, up.Params.GetInt("uh_id"));
		Assert.Equal(4850, GlobalData.userInfo.silver_count);
		Assert.Null(GlobalData.UserHeroList.Find(h => h.id == 3));
		Assert.Equal(300, GlobalData.UserHeroList.Find(h => h.id == 2).exp);

		// Back from the result to the bag: ten Shi Hu souls make Shi Hu; the first answer is a full hero bag.
		Assert.True(run.Click("Camera/Panel_contents/HeroUpgradeResult/Background"));
		// Back leaves the feeding list and returns to the plain hero tab, whose soul tab lists bag
		// row 2 (item 4, ten souls) as 10/10.
		Assert.True(run.Click(HeroTab + "/addHeroHead/back"));
		Assert.True(run.Click(HeroTab + "/soulTab"));
		Assert.Contains("collect/count/Label  label \"10/10\"", run.Screen(HeroTab + "/soulPage"));
		// The first hefc answer is sync_error 4, shown as a full hero bag. The retry gets newf,
		// which sets bag row 2 to zero, and newt, which adds hero row 8.
		Assert.True(run.Click(HeroTab + "/soulPage/list/1/Button"));
		Assert.True(run.UntilShown("msgLabel  label \"The hero bag is full.\"", 2));
		Assert.True(run.Click(HeroTab + "/soulPage/list/1/Button"));
		Assert.True(run.UntilShown("ReceiveItemUI/item/card_item/Hero/Label  label \"Shi Hu\"", 2));
		Assert.True(run.Click("Camera/Panel_contents/ReceiveItemUI/close"));
		// After close the popup goes inactive on its own, so the check waits for it, up to the
		// two-second limit.
		Assert.True(run.Until(() => !Player.Find("Camera/Panel_contents/ReceiveItemUI").activeSelf, 2));
		Assert.True(Player.Find("Camera/Panel_UI/Functions").activeSelf && Player.Find("Camera/UserInfo").activeSelf);   // the bag's bars stay
		// hefc sends the soul's item id (4), not its bag row id (2).
		Assert.Equal(4, run.Server.Requests.Last(r => r.Cmd == "hefc").Params.GetInt("id"));
		Assert.Equal(0, GlobalData.userBagList.Find(b => b.id == 2).num);
		Assert.NotNull(GlobalData.UserHeroList.Find(h => h.id == 8));
	}

	const string Items = Bag + "/itemRegion";

	[Fact]
	public void J21_items_used_from_the_bag_give_gold_and_a_hero_shown_in_the_rewards_popup()
	{
		using GameRun run = Start(Replies(",\"use_item\": [{\"item_id\": 3, \"gold_count\": 120},"
			+ " {\"item_id\": 26, \"newhero\": {\"id\": 7, \"hero_id\": 5, \"level\": 1}}]"));
		// The bag opens on its item region without a tab click.
		Assert.True(run.Click("Camera/Panel_UI/Functions/Functions/ScrollView/UIGrid/button_2"));
		string bag = run.Screen(Items);
		// Items 3 and 26 are listed with 9 between them, while the soul item 4 is left out of this
		// list. The use button only appears once an item is chosen.
		Assert.Contains("list/1/1/Label  label \"Gold Pouch\"", bag);
		Assert.Contains("list/1/3/Label  label \"Lucky Charm\"", bag);
		Assert.DoesNotContain("Shi Hu Soul", bag);
		Assert.DoesNotContain("bottomPage/use", bag);

		// The use_item answers are served in order: the first sets gold_count to 120, so the
		// message shows the 20 gained over the loaded 100. Bag row 1 drops from 2 to 1.
		Assert.True(run.Click(Items + "/scroll/list/1/1"));
		Assert.Contains("bottomPage/info  label \"Gives gold.\"", run.Screen(Items));
		Assert.True(run.Click(Items + "/bottomPage/use"));
		Assert.True(run.UntilShown("msgLabel  label \"Got 20 gold.\"", 2));
		Assert.Equal(3, run.Server.Requests.First(r => r.Cmd == "use_item").Params.GetInt("item_id"));
		Assert.Equal(120, GlobalData.userInfo.gold_count);
		Assert.Equal(1, GlobalData.userBagList.Find(b => b.id == 1).num);

		// The second answer carries a newhero row, which is added as hero 7 and shown in the
		// rewards popup.
		Assert.True(run.Click(Items + "/scroll/list/1/3"));
		Assert.True(run.Click(Items + "/bottomPage/use"));
		Assert.True(run.UntilShown("ReceiveItemUI/item/card_item/Hero/Label  label \"Yun Xia\"", 2));
		Assert.NotNull(GlobalData.UserHeroList.Find(h => h.id == 7));
		// Closing the popup first shows the hero in the popup's effect node and then hides the
		// popup. The input blocker has to be off again once it is gone.
		Assert.True(run.Click("Camera/Panel_contents/ReceiveItemUI/close"));
		Assert.Contains("item/effect/Hero/Label  label \"Yun Xia\"", run.Screen("Camera/Panel_contents/ReceiveItemUI"));
		Assert.True(run.Until(() => !Player.Find("Camera/Panel_contents/ReceiveItemUI").activeSelf, 2));
		Assert.False(Player.Find("SmallUI/cannotClick").activeSelf);
		// Row 4 held a single item, so after use it leaves the list.
		Assert.DoesNotContain("Lucky Charm", run.Screen(Items));
	}

	[Fact]
	public void J21_the_battle_token_is_not_used_from_the_bag_and_an_item_the_server_lacks_is_emptied()
	{
		using GameRun run = Start(Replies(",\"use_item\": {\"sync_error\": 2}"));
		Assert.True(run.Click("Camera/Panel_UI/Functions/Functions/ScrollView/UIGrid/button_2"));
		// Cell 1/2 is item 9, which has only a description and no use button.
		Assert.True(run.Click(Items + "/scroll/list/1/2"));
		Assert.Contains("bottomPage/info  label \"Kept for battles.\"", run.Screen(Items));
		Assert.DoesNotContain("bottomPage/use", run.Screen(Items));
		// The sync_error 2 answer empties bag row 1 locally (2 → 0) and leaves gold at the loaded
		// 100.
		Assert.True(run.Click(Items + "/scroll/list/1/1"));
		Assert.True(run.Click(Items + "/bottomPage/use"));
		Assert.True(run.UntilShown("msgLabel  label \"You have no such item.\"", 2));
		Assert.Equal(0, GlobalData.userBagList.Find(b => b.id == 1).num);
		Assert.Equal(100, GlobalData.userInfo.gold_count);
	}

	[Fact]
	public void J22_lineup_page_shows_the_hero_and_swaps_two_places()
	{
		using GameRun run = Start(Replies(",\"transposition\": {}"));
		// Opening hero 1 from the main page shows the line-up page with place 1 selected.
		Assert.True(run.Click("Camera/Panel_contents/MainPage/Contents/LineUp/LineUpHeros/UIGrid/hero_1/info_button"));
		string page = run.Screen("Camera/Panel_contents/HeroLineUpUI");
		Assert.Contains("labels[1]  label \"Lan Wei\"", page);
		Assert.Contains("LineUp/LineUp/TotalAp/Label  label \"230\"", page);
		Assert.Contains("HeroLineUpUI/1/halo", page);
		// Split yields one more piece than the number of separators, so the subtraction counts the
		// plus_button lines in the dump.
		Assert.Equal(6, page.Split("/plus_button\n").Length - 1); // 8 places open at Lv.10, 2 taken
		Assert.DoesNotContain("lock_button", page);
		// Choosing place 2 switches the detail view to that hero.
		Assert.True(run.Click("Camera/Panel_contents/HeroLineUpUI/2/info_button"));
		Assert.Contains("labels[1]  label \"Zhao Feng\"", run.Screen("Camera/Panel_contents/HeroLineUpUI"));

		// Place buttons appear only once a place is chosen. Choosing place 1 and then pressing
		// place 2's button sends transposition with the two heroes' ids and line-up 1.
		Assert.True(run.Click("Camera/Panel_contents/HeroLineUpUI/LineUp/LineUp/SwitchLineUpButton"));
		const string Adjust = "Camera/Panel_contents/AdjustLineUpUI";
		Assert.DoesNotContain("1/Button", run.Screen(Adjust));
		Assert.True(run.Click(Adjust + "/1"));
		Assert.Contains("1/halo", run.Screen(Adjust));
		Assert.True(run.Click(Adjust + "/2/Button"));
		Assert.True(run.Until(() => run.Sent("transposition"), 1));
		GameServer.Server.Request swap = run.Server.Requests.Single(r => r.Cmd == "transposition");
		// The local rows swap battle orders too, so hero 1 ends in place 2 and hero 2 in place 1.
		Assert.Equal((1, 2, 1), (swap.Params.GetInt("id_1"), swap.Params.GetInt("id_2"), swap.Params.GetInt("lineup")));
		Assert.Equal((2, 1), (GlobalData.UserHeroList.Find(h => h.id == 1).battle_order_1, GlobalData.UserHeroList.Find(h => h.id == 2).battle_order_1));
		// This cuts the dump at the first mention of place 2's path and requires that path to be
		// followed directly by a line break, so nothing is printed on that node's own line after
		// the swap.
		Assert.StartsWith(Adjust + "/2\n", run.Screen(Adjust).Substring(run.Screen(Adjust).IndexOf(Adjust + "/2")));
		// The quick-switch tab totals line-up 1 with its own equipment (Zhao Feng's armour), whichever line-up is active.
		Assert.True(run.Click(Adjust + "/switchTab"));
		string dp = run.Screen(Adjust + "/QuickSwitchPage/1/dp");
		Assert.True(run.Click(Adjust + "/QuickSwitchPage/2/Button"));
		Assert.True(run.Click(Adjust + "/adjustTab"));
		Assert.True(run.Click(Adjust + "/switchTab"));
		Assert.Equal(dp, run.Screen(Adjust + "/QuickSwitchPage/1/dp"));
		// Line-up 1 is made active again so the page left behind is the one the test started from.
		Assert.True(run.Click(Adjust + "/QuickSwitchPage/1/Button"));
		Assert.True(run.Click(Adjust + "/adjustTab"));

		Assert.True(run.Click(Adjust + "/back"));
		// Back returns to the line-up page with place 2 selected.
		Assert.Contains("HeroLineUpUI/2/halo", run.Screen("Camera/Panel_contents/HeroLineUpUI"));
	}

	[Fact]
	public void J22_lineup_switch_and_replace_wait_for_the_tutorial()
	{
		using GameRun run = GameRun.ToMainScene(Replies(load: ", \"userinfo\": {\"id\": 1, \"user_name\": \"player1\", \"level\": 10, \"silver_count\": 5000, \"complete_tutorial\": 7, \"cur_line_up\": 1}"));
		Assert.True(run.Click("Camera/Panel_contents/MainPage/Contents/LineUp/LineUpHeros/UIGrid/hero_1/info_button"));
		// Before that tutorial step the switch button is gray, and a click only shows the message.
		Assert.Contains("SwitchLineUpButton/Gray", run.Screen("Camera/Panel_contents/HeroLineUpUI"));
		Assert.True(run.Click("Camera/Panel_contents/HeroLineUpUI/LineUp/LineUp/SwitchLineUpButton"));
		Assert.True(run.UntilShown("msgLabel  label \"This opens later in the tutorial.\"", 1));
		// The replace button does nothing at this step: the adjust page is never created and the
		// bag page is not shown. The null-conditional allows for the bag page not existing at all.
		Assert.True(run.Click("Camera/Panel_contents/HeroLineUpUI/replace"));
		Assert.Null(Player.Find("Camera/Panel_contents/AdjustLineUpUI"));
		Assert.False(Player.Find("Camera/Panel_contents/HeroBagPage")?.activeSelf == true);
	}

	const string Equips = Bag + "/Centre/box/equips";

	[Fact]
	public void J20_equipment_bag_sells_a_four_star_weapon_after_asking()
	{
		using GameRun run = Start(Replies(",\"sell\": {\"sell_ids\": {\"$int[]\": [12]}, \"silver\": 330, \"cursilver\": 5330}"));
		Assert.True(run.Click("Camera/Panel_UI/Functions/Functions/ScrollView/UIGrid/button_2"));
		Assert.True(run.Click(Bag + "/tabs/equip"));
		// Bag row weapon 12 is the four-star item, so the four-star filter starts selected.
		Assert.Contains("equipbagpage/star4/select", run.Screen(Equips));
		Assert.True(run.Click(Equips + "/equipbagpage/drag/scrollview/uigrid/1/1"));
		// Selling equipment first asks in the tip box and sends nothing until "sure" is clicked.
		Assert.True(run.Click(Equips + "/bottomRegion/sell"));
		Assert.Contains("message  label \"Sell the chosen equipment?\"", Tip(run));
		Assert.False(run.Sent("sell"));
		Assert.True(run.Click("SmallUI/tipBox/sure"));
		Assert.True(run.UntilShown("msgLabel  label \"Got 330 silver.\"", 2));
		GameServer.Server.Request sell = run.Server.Requests.Single(r => r.Cmd == "sell");
		// type 1 marks an equipment sale. The reply's cursilver gives 5330 (5000 + 330), and with
		// weapon 12 gone the four-star filter is disabled.
		Assert.Equal(1, sell.Params.GetInt("type"));
		Assert.Equal(new[] { 12 }, sell.Params.GetIntArray("sell_ids"));
		Assert.Equal(5330, GlobalData.userInfo.silver_count);
		Assert.Contains("equipbagpage/star4/disable", run.Screen(Equips));
		// After the switch, the list shows the armour worn by hero 2 at the top.
		Assert.True(run.Click(Equips + "/switch"));
		Assert.Contains("uigrid/1/1/Label  label \"Leather Armour\"", run.Screen(Equips));
	}

	[Fact]
	public void J20_a_lineup_hero_wears_a_weapon_and_another_takes_off_armour()
	{
		using GameRun run = Start(Replies(",\"updateequip\": [{\"hero\": {\"id\": 1, \"hero_id\": 1, \"level\": 3, \"type\": 1, \"battle_order_1\": 1, \"equitment_1\": 12},"
			+ " \"equips\": [{\"id\": 12, \"equipment_id\": 3, \"level\": 1, \"hero_id\": 1}]},"
			+ " {\"hero\": {\"id\": 2, \"hero_id\": 2, \"level\": 1, \"type\": 1, \"battle_order_1\": 2}, \"equips\": [{\"id\": 13, \"equipment_id\": 2, \"level\": 1}]}]"));
		const string LineUp = "Camera/Panel_contents/HeroLineUpUI";
		Assert.True(run.Click("Camera/Panel_contents/MainPage/Contents/LineUp/LineUpHeros/UIGrid/hero_1/info_button"));
		// The empty weapon place of hero 1 opens the equipment tab listing bag weapon 12 first.
		Assert.True(run.Click(LineUp + "/Contents/Centre/Child/Skill-equ/equ/equ_1/empty"));
		Assert.Contains("uigrid/1/1/Label  label \"Steel Blade\"", run.Screen(Equips));
		Assert.True(run.Click(Equips + "/equipbagpage/drag/scrollview/uigrid/1/1"));
		Assert.True(run.Click(Equips + "/equipbagpage/addEquipBottomRegion/Button_add"));
		// Equipment places are renamed after the worn equipment's id, so the weapon place becomes
		// equ/12.
		Assert.True(run.UntilShown("equ/12/not_empty/skill_nam  label \"Steel Blade\"", 2));
		GameServer.Server.Request wear = run.Server.Requests.Single(r => r.Cmd == "updateequip");
		// updateequip sends the user hero, the current line-up, equip_type 0 for the weapon place,
		// the piece put on in id_1 and the piece taken off in id_2, with 0 for none. The reply's
		// hero row sets equitment_1 to 12.
		Assert.Equal((1, 1, 0, 12, 0), (wear.Params.GetInt("uh_id"), wear.Params.GetInt("curlu"), wear.Params.GetInt("equip_type"), wear.Params.GetInt("id_1"), wear.Params.GetInt("id_2")));
		Assert.Equal(12, GlobalData.UserHeroList.Find(h => h.id == 1).equitment_1);

		// The line-up page stays open, so hero 2 is chosen by its place, and its armour place is
		// named 13.
		Assert.True(run.Click(LineUp + "/2/info_button"));
		Assert.True(run.Click(LineUp + "/Contents/Centre/Child/Skill-equ/equ/13/not_empty"));
		Assert.Contains("labels[3]  label \"Lv 1\"", run.Screen("Camera/Panel_contents/EquipUI"));
		// EquipUI's second button takes the armour off: equip_type is 1 for armour, id_1 is 0 and
		// id_2 is 13. The reply's equipment row has no hero_id, so the local hero_id becomes 0.
		Assert.True(run.Click("Camera/Panel_contents/EquipUI/buttons[2]"));
		Assert.True(run.UntilShown("equ/13/empty", 2));
		GameServer.Server.Request off = run.Server.Requests.Last(r => r.Cmd == "updateequip");
		Assert.Equal((2, 1, 0, 13), (off.Params.GetInt("uh_id"), off.Params.GetInt("equip_type"), off.Params.GetInt("id_1"), off.Params.GetInt("id_2")));
		Assert.Equal(0, GlobalData.userEquipmentList.Find(e => e.id == 13).hero_id);
	}

	[Fact]
	public void J20_a_weapon_is_upgraded_with_another_and_shards_make_a_sword()
	{
		using GameRun run = Start(Replies(",\"intensifyequip\": {\"silver\": 4880, \"ids\": {\"$int[]\": [11]}, \"islvup\": true, \"plusexp\": 240, \"id\": 12, \"finallv\": 2, \"finalexp\": 0}"
			+ ",\"hefc\": {\"newf\": {\"id\": 5, \"item_id\": 5, \"num\": 0}, \"newt\": {\"id\": 15, \"equipment_id\": 1, \"level\": 1}}"));
		Assert.True(run.Click("Camera/Panel_UI/Functions/Functions/ScrollView/UIGrid/button_2"));
		Assert.True(run.Click(Bag + "/tabs/equip"));
		Assert.True(run.Click(Equips + "/equipbagpage/drag/scrollview/uigrid/1/1"));
		// Opening Steel Blade's details and then EquipUI2's first button starts the upgrade;
		// IntensifyByItem's Button_2 then lists equipment to feed.
		Assert.True(run.Click(Equips + "/bottomRegion/detail"));
		Assert.Contains("labels  label \"Steel Blade\"", run.Screen("Camera/Panel_contents/EquipUI2"));
		Assert.True(run.Click("Camera/Panel_contents/EquipUI2/buttons[1]"));
		Assert.True(run.Click("Camera/Panel_contents/IntensifyByItem/box/Button_2"));
		// The piece being upgraded is left out of the feeding list, so only Iron Sword (id 11)
		// remains.
		Assert.Contains("uigrid/1/1/Label  label \"Iron Sword\"", run.Screen(Equips));
		Assert.DoesNotContain("Steel Blade", run.Screen(Equips));
		Assert.True(run.Click(Equips + "/equipbagpage/drag/scrollview/uigrid/1/1"));
		// The request sends the feed ids and ue_id 12. The reply sets level 2 from finallv, takes
		// silver 4880 as sent, and removes piece 11.
		Assert.True(run.Click(Equips + "/intensifyBottomRegion/intensify"));
		Assert.True(run.UntilShown("EquipmentUpgradeResult/box/EquipInfo/name/name_2  label \"Steel Blade\"", 2));
		GameServer.Server.Request up = run.Server.Requests.Single(r => r.Cmd == "intensifyequip");
		Assert.Equal(new[] { 11 }, up.Params.GetIntArray("ids"));
		Assert.Equal(12, up.Params.GetInt("ue_id"));
		Assert.Equal(2, GlobalData.userEquipmentList.Find(e => e.id == 12).level);
		Assert.Null(GlobalData.userEquipmentList.Find(e => e.id == 11));
		Assert.Equal(4880, GlobalData.userInfo.silver_count);

		// Closing the result and going back leaves the bag, so button_2 reopens it before the
		// shard tab is used.
		Assert.True(run.Click("Camera/Panel_contents/EquipmentUpgradeResult/Background"));
		Assert.True(run.Click(Equips + "/addEquipHead/back"));
		Assert.True(run.Click("Camera/Panel_UI/Functions/Functions/ScrollView/UIGrid/button_2"));
		Assert.True(run.Click(Equips + "/soulTab"));
		Assert.Contains("collect/count/Label  label \"10/10\"", run.Screen(Equips + "/soulPage"));
		// Bag row 5 holds ten shards of item 5. hefc sends that item id, and newt adds equipment
		// 15 while newf sets the row to zero.
		Assert.True(run.Click(Equips + "/soulPage/list/1/Button"));
		Assert.True(run.UntilShown("ReceiveItemUI/item/card_item/Equip/Label  label \"Iron Sword\"", 2));
		Assert.Equal(5, run.Server.Requests.Single(r => r.Cmd == "hefc").Params.GetInt("id"));
		Assert.NotNull(GlobalData.userEquipmentList.Find(e => e.id == 15));
	}

	// The path of the skill name in the skill tab's list that shows the icon.
	static string SkillName(string icon)
	{
		// The first name entry is named "name(Clone)" and each later one gets an index suffix,
		// "name(Clone)[1]" and so on. Each entry's dump is searched for the icon, and null is
		// returned when none shows it.
		const string Names = Bag + "/Centre/box/skills/scroll/names";
		for (int i = 0; i < Player.Find(Names).transform.childCount; i++)
			if (Player.Print(Names + "/name(Clone)" + (i > 0 ? "[" + i + "]" : "")).Contains("sprite \"" + icon + "\""))
				return Names + "/name(Clone)" + (i > 0 ? "[" + i + "]" : "");
		return null;
	}

	[Fact]
	public void J23_fire_Lv2_passes_from_a_bag_hero_to_a_lineup_hero_for_silver()
	{
		// The giver, hero 3, is Shi Hu (four stars); the receiver Zhao Feng (three stars) sets the cost.
		using GameRun run = Start(Replies(",\"inherit\": {\"del_id\": 3, \"hero_2\": {\"id\": 2, \"hero_id\": 2, \"level\": 1, \"type\": 1, \"battle_order_1\": 2, \"wx_skill_id\": 2}}",
			", \"userhero\": {\"id\": {\"$int[]\": [1, 2, 3]}, \"hero_id\": {\"$int[]\": [1, 2, 4]}, \"level\": {\"$int[]\": [3, 1, 1]}, \"type\": {\"$int[]\": [1, 1, 0]},"
			+ " \"battle_order_1\": {\"$int[]\": [1, 2, 0]}, \"equitment_2\": {\"$int[]\": [0, 13, 0]}, \"wx_skill_id\": {\"$int[]\": [0, 1, 2]}}"));
		const string Skills = Bag + "/Centre/box/skills", Page = "Camera/Panel_contents/InheritPage";
		Assert.True(run.Click("Camera/Panel_UI/Functions/Functions/ScrollView/UIGrid/button_2"));
		Assert.True(run.Click(Bag + "/tabs/skill"));
		// Choosing the fire skill lists the heroes that have it, with the bag hero in the second
		// cell.
		Assert.True(run.Click(SkillName("wx_skill_1")));
		Assert.Contains("uigrid/1/2/Label  label \"Shi Hu\"", run.Screen(Skills));
		// The level picker disables level 3. Level 1 narrows the list to the hero with fire Lv.1,
		// and the bag hero drops out.
		Assert.True(run.Click(Skills + "/level"));
		Assert.Contains("GradeButtom/3/disable", run.Screen(Skills + "/selectLevel"));
		Assert.True(run.Click(Skills + "/selectLevel/GradeButtom/1"));
		Assert.Contains("uigrid/1/1/Label  label \"Zhao Feng\"", run.Screen(Skills));
		Assert.DoesNotContain("Shi Hu", run.Screen(Skills + "/heroregion/box/uigrid"));
		// That hero fills the inherit page's first card. With the second card empty, passing is
		// refused with a message.
		Assert.True(run.Click(Skills + "/heroregion/box/uigrid/1/1"));
		Assert.True(run.Click(Skills + "/inherit"));
		Assert.Contains("Card_1/Card/nature/skill_label/Label_3  label \"Lv.1\"", run.Screen(Page));
		Assert.True(run.Click(Page + "/Centre/Button_chuancheng"));
		Assert.True(run.UntilShown("msgLabel  label \"These heroes can not pass on a skill.\"", 1));

		// The second card lists only the giver, without the hero already on card 1, and shows the
		// 1500 cost once the giver is added.
		Assert.True(run.Click(Page + "/Centre/Card_2"));
		Assert.Contains("uigrid/1/1/Label  label \"Shi Hu\"", run.Screen(Skills));
		Assert.DoesNotContain("Zhao Feng", run.Screen(Skills + "/heroregion/box/uigrid"));
		Assert.True(run.Click(Skills + "/heroregion/box/uigrid/1/1"));
		Assert.True(run.Click(Skills + "/addInheritHeroHead/Button_add"));
		Assert.Contains("labels  label \"1500\"", run.Screen(Page));
		// Silver drops from 5000 to 3500 on the click, before the request is seen. id_1 is the
		// giver (3) and id_2 the receiver (2).
		Assert.True(run.Click(Page + "/Centre/Button_chuancheng"));
		Assert.Equal(3500, GlobalData.userInfo.silver_count);
		Assert.True(run.Until(() => run.Sent("inherit"), 1));
		GameServer.Server.Request inherit = run.Server.Requests.Single(r => r.Cmd == "inherit");
		Assert.Equal((3, 2), (inherit.Params.GetInt("id_1"), inherit.Params.GetInt("id_2")));
		// The reply's hero_2 row sets the receiver's skill to 2, which card 1 shows as Lv2, and
		// del_id removes hero 3.
		Assert.True(run.UntilShown("Card_1/Card/nature/skill_label/Label_3  label \"Lv2\"", 2));
		Assert.Null(GlobalData.UserHeroList.Find(h => h.id == 3));
		Assert.Equal(2, GlobalData.UserHeroList.Find(h => h.id == 2).wx_skill_id);
	}

	/// <summary>
	/// The smelting page; the attribute change and compound pages are its siblings under SmeltHero.
	/// </summary>
	const string Smelt = "Camera/Panel_contents/SmeltHero/smeltPage";
	// Heroes 1-2 in lineup 1 and Shi Hu, Lv.10, four stars, in the bag in all five elements (4 fire, 7 gold, 8 wood, 9 water, 10 earth);
	// the gold and water stones (11, 12) and one of each attribute material (7, 8, 10, 24).
	const string ShiHus = ", \"userhero\": {\"id\": {\"$int[]\": [1, 2, 4, 7, 8, 9, 10]}, \"hero_id\": {\"$int[]\": [1, 2, 4, 7, 8, 9, 10]},"
		+ " \"level\": {\"$int[]\": [3, 1, 10, 10, 10, 10, 10]}, \"type\": {\"$int[]\": [1, 1, 0, 0, 0, 0, 0]}, \"battle_order_1\": {\"$int[]\": [1, 2, 0, 0, 0, 0, 0]}},"
		+ " \"userbag\": {\"id\": {\"$int[]\": [1, 2, 3, 4, 5, 6]}, \"item_id\": {\"$int[]\": [11, 12, 7, 8, 10, 24]}, \"num\": {\"$int[]\": [1, 1, 1, 1, 1, 1]}}";

	[Fact]
	public void J24_the_four_star_weapon_and_a_four_star_hero_smelt_into_souls_shards_and_silver()
	{
		using GameRun run = Start(Replies(",\"stars_resolve\": {\"item_id\": {\"$int[]\": [5, 0, 4, 0]}, \"item_num\": {\"$int[]\": [3, 0, 2, 0]},"
			+ " \"silver\": {\"$int[]\": [330, 520]}, \"update_item\": [], \"insert_item\": [{\"id\": 9, \"item_id\": 5, \"num\": 3}, {\"id\": 10, \"item_id\": 4, \"num\": 2}]}", ShiHus));
		// Main-page button 25 opens SmeltHero. With every slot empty, begin cannot be clicked.
		Assert.True(run.Click("Camera/Panel_contents/MainPage/buttons/25"));
		Assert.False(run.Click(Smelt + "/begin"));
		// allWeapons fills slot 1 with the four-star weapon and leaves slot 2 empty.
		Assert.True(run.Click(Smelt + "/allWeapons"));
		Assert.Contains("slots/1/item/name  label \"Steel Blade\"", run.Screen(Smelt));
		Assert.DoesNotContain("slots/2/item", run.Screen(Smelt));

		// Slot 2 opens the hero tab with the three-star filter disabled. The hero chosen there
		// fills the slot, and the Functions and UserInfo bars stay visible.
		Assert.True(run.Click(Smelt + "/slots/2"));
		Assert.Contains("herobagpage/star3/disable", run.Screen(HeroTab));
		Assert.True(run.Click(HeroList + "1/1"));
		Assert.True(run.Click(HeroTab + "/herobagpage/addHeroBottomRegion/Button_add"));
		Assert.Contains("slots/2/item/name  label \"Shi Hu\"", run.Screen(Smelt));
		Assert.True(Player.Find("Camera/Panel_UI/Functions").activeSelf && Player.Find("Camera/UserInfo").activeSelf);   // the smelting page's bars stay

		// item_type has one entry for each of the five slots: 2 for the equipment slot, 1 for the
		// hero slot and 0 for empty ones. The first item_id is therefore the weapon's id, 12.
		Assert.True(run.Click(Smelt + "/begin"));
		Assert.True(run.UntilShown("resultPage/1/resolve/money/numb  label \"520\"", 2));
		GameServer.Server.Request smelt = run.Server.Requests.Single(r => r.Cmd == "stars_resolve");
		int[] ids = smelt.Params.GetIntArray("item_id");
		Assert.Equal(new[] { 2, 1, 0, 0, 0 }, smelt.Params.GetIntArray("item_type"));
		Assert.Equal(12, ids[0]);
		string result = run.Screen(Smelt + "/resultPage");
		Assert.Contains("0/goods/name  label \"Steel Blade\"", result);
		Assert.Contains("1/goods/name  label \"Shi Hu\"", result);
		Assert.Contains("1/resolve/1/labelName  label \"Shi Hu Soul\"", result);
		// Both per-slot silver amounts are added: 5000 + 330 + 520 = 5850. insert_item adds bag
		// rows 9 and 10, and the weapon and the hero are removed.
		Assert.Equal(5850, GlobalData.userInfo.silver_count);
		Assert.Equal(3, GlobalData.userBagList.Find(b => b.id == 9).num);
		Assert.Null(GlobalData.userEquipmentList.Find(e => e.id == 12));
		Assert.Null(GlobalData.UserHeroList.Find(h => h.id == ids[1]));
	}

	[Fact]
	public void J25_fire_Shi_Hu_turns_gold_with_a_gold_stone_and_a_material_leads_to_its_raid()
	{
		using GameRun run = Start(Replies(",\"attrichange\": {\"nh\": {\"id\": 4, \"hero_id\": 7, \"level\": 10}, \"silver\": 0,"
			+ " \"userbag\": {\"id\": {\"$int[]\": [1, 3, 4, 5, 6]}, \"item_id\": {\"$int[]\": [11, 7, 8, 10, 24]}, \"num\": {\"$int[]\": [0, 0, 0, 0, 0]}}}"
			+ ",\"load_rob_frag\": {\"sync_error\": 2}", ShiHus));
		const string Page = "Camera/Panel_contents/SmeltHero/attributeChagePage";
		Assert.True(run.Click("Camera/Panel_contents/MainPage/buttons/25"));
		// The second head button opens the attribute change page. Change is refused with a message
		// until a hero is chosen.
		Assert.True(run.Click("Camera/Panel_contents/SmeltHero/headButtons[2]"));
		Assert.True(run.Click(Page + "/change"));
		Assert.True(run.UntilShown("msgLabel  label \"Choose a hero first.\"", 1));

		Assert.True(run.Click(Page + "/hero"));
		// TopRow is used because the top row's name depends on how many bag heroes are listed; the
		// top row's first cell is hero 4.
		Assert.True(run.Click(TopRow(HeroList) + "1"));
		Assert.True(run.Click(HeroTab + "/herobagpage/addHeroBottomRegion/Button_add"));
		// The page loads the hero's materials; material slot f1 shows the one item 7 in the bag.
		Assert.True(run.UntilShown(Page + "/f1/normal/numb_1  label \"1\"", 2));
		Assert.Contains("hero/icon/goods/name  label \"Shi Hu\"", run.Screen(Page));
		Assert.Equal(Color.black, Player.Find(Page + "/powder/numb").GetComponent<UILabel>().color);   // 5000 silver is the four-star amount
		// Tapping a material slot asks the server for its raid list with load_rob_frag. The
		// sync_error answer is not checked.
		Assert.True(run.Click(Page + "/f1"));
		Assert.True(run.Until(() => run.Sent("load_rob_frag"), 1));
		GameServer.Server.Request raid = run.Server.Requests.Single(r => r.Cmd == "load_rob_frag");
		Assert.Equal(1, raid.Params.GetInt("frag_id")); // material 7 is a building's first upgrade item

		// The gem slot opens the item region listing the gold stone. Using it there puts it in the
		// gem slot, and change then sends the hero's id 4 and the stone's item id 11, not its bag
		// row id 1.
		Assert.True(run.Click(Page + "/gem"));
		Assert.Contains("list/1/1/Label  label \"Gold Stone\"", run.Screen(Items));
		Assert.True(run.Click(Items + "/scroll/list/1/1"));
		Assert.True(run.Click(Items + "/bottomPage/use"));
		Assert.True(run.UntilShown(Page + "/gem/name  label \"Gold Stone\"", 2));
		Assert.True(run.Click(Page + "/change"));
		Assert.True(run.Until(() => run.Sent("attrichange"), 1));
		GameServer.Server.Request change = run.Server.Requests.Single(r => r.Cmd == "attrichange");
		Assert.Equal((4, 11), (change.Params.GetInt("h_id"), change.Params.GetInt("i_id")));
		// The reply's nh row turns hero 4 into table hero 7, whose five_element is 1. Silver 0 and
		// the emptied bag rows come from the reply too.
		Assert.True(run.UntilShown(Page + "/resultPage/Card/Sprite", 4));
		Assert.Equal(1, GlobalData.UserHeroList.Find(h => h.id == 4).hero.five_element);
		Assert.Equal(0, GlobalData.userInfo.silver_count);
		Assert.Equal(0, GlobalData.userBagList.Find(b => b.id == 1).num);
	}

	[Fact]
	public void J26_five_Shi_Hu_of_five_elements_compound_into_the_main_one()
	{
		using GameRun run = Start(Replies(",\"baijiang\": {\"mh\": {\"id\": 4, \"hero_id\": 4, \"level\": 1, \"exp\": 0}, \"heros\": {\"$int[]\": [4, 7, 8, 9, 10]}, \"silver\": 5000,"
			+ " \"items\": [{\"id\": 1, \"item_id\": 11, \"num\": 0}, {\"id\": 2, \"item_id\": 12, \"num\": 0}]}", ShiHus));
		const string Page = "Camera/Panel_contents/SmeltHero/baijiangPage";
		Assert.True(run.Click("Camera/Panel_contents/MainPage/buttons/25"));
		// The first head button opens the compound page. A side slot is refused until the main
		// hero is set, and the needed stone is shown from the start.
		Assert.True(run.Click("Camera/Panel_contents/SmeltHero/headButtons[1]"));
		Assert.True(run.Click(Page + "/s1"));
		Assert.True(run.UntilShown("msgLabel  label \"Choose the main hero first.\"", 1));
		Assert.Contains("item1/name  label \"Gold Stone\"", run.Screen(Page));

		// Each slot takes the first cell of whatever row is on top at that moment, and every slot
		// shows the same sprite whichever element its hero has.
		foreach (string slot in new[] { "main", "s1", "s2", "s3", "s4" })
		{
			Assert.True(run.Click(Page + "/" + slot));
			Assert.True(run.Click(TopRow(HeroList) + "1"));
			Assert.True(run.Click(HeroTab + "/herobagpage/addHeroBottomRegion/Button_add"));
			Assert.Contains(slot + "/icon/icon  sprite \"hero_4\"", run.Screen(Page));
			if (slot == "main")
			{
				// With only the main hero set, compound is refused with a tip that has to be
				// dismissed before the loop goes on.
				Assert.True(run.Click(Page + "/compound"));
				Assert.Contains("message  label \"Choose five heroes, one of each element.\"", Tip(run));
				Assert.True(run.Click("SmallUI/tipBox/sure"));
			}
		}
		Assert.True(run.Click(Page + "/compound"));
		Assert.True(run.Until(() => run.Sent("baijiang"), 1));
		int[] ids = run.Server.Requests.Single(r => r.Cmd == "baijiang").Params.GetIntArray("ids");
		// ShiHus gives each hero the same id and hero_id, so the sent ids also key csvTable.
		// Sorted, their five elements must be exactly 1 to 5, one of each.
		Assert.Equal(new[] { 1, 2, 3, 4, 5 }, ids.Select(id => ((CsvData)GlobalData.csvTable[id.ToString()]).five_element).OrderBy(e => e)); // ids are the heroes' table ids
		Assert.True(run.UntilShown(Page + "/resultPage/Card/name  label \"Shi Hu\"", 5));
		// ids[0] is the main hero; it stays at level 1 from the reply's mh row, and the other four
		// are removed. Bag row 1 is emptied by the reply's items list.
		Assert.Equal(new[] { 1, 2, ids[0] }, GlobalData.UserHeroList.Select(h => h.id));
		Assert.Equal(1, GlobalData.UserHeroList.Find(h => h.id == ids[0]).level);
		Assert.Equal(0, GlobalData.userBagList.Find(b => b.id == 1).num);
	}
}
