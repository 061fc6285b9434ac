// J34, J38, J42-J48: the event page, guild battle and totems, tutorials, the test scenes and tools.
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test starts a game on scripted server replies, which are JSON keyed by command name,
/// through GameRun. It drives the UI by object path with Click, Type and the Until waits, then
/// checks three things: the printed screen text, the requests the fake server recorded, and the
/// static GlobalData the client filled from those replies. A reply given as a JSON array answers
/// successive requests of that command in turn, as the get_birth, worshipbattle and hire2 cases
/// show.
/// </summary>
public class EventTests
{
	// A scene of the list opened after the start, as the host's "scene NAME" does.
	static GameRun Scene(string name, string replies = null)
	{
		// A null replies argument falls back to the default reply set. The game is started before
		// the named scene loads, so the scene opens inside a running game that has a scripted
		// server.
		GameRun run = GameRun.Start(replies ?? GameRun.Replies());
		Player.LoadScene(name);
		return run;
	}
	/// <summary>
	/// The path argument is a regular expression matched against each printed line, not a literal
	/// prefix. For example, @"^BattleMain/Card/\d/\d/Hp  label" counts every card's Hp label, which
	/// is 10 in the BattleTest scene.
	/// </summary>
	static int Shown(string path, string under) => Player.Print(under).Split('\n').Count(l => System.Text.RegularExpressions.Regex.IsMatch(l, path));

	const string Page = "Camera/Panel_contents/EventPage/";
	/// <summary>
	/// Page ends in '/', so Sale and the other paths built on it only need a child name appended.
	/// </summary>
	const string Sale = Page + "Centre/sale(Clone)/";

	[Fact]
	public void J34_auction_bid_and_hope_hero_vote()
	{
		using GameRun run = GameRun.ToMainScene(GameRun.Replies(commands:
			",\"get_auction\": {\"top10\": 0, \"hero_id\": 2, \"maxgold\": 300, \"mygold\": 0, \"user_name\": \"Rival\", \"endtime\": 2000000000, \"server_t\": 1900000000},"
			+ "\"auction\": {\"top10\": 1, \"maxgold\": 400, \"mygold\": 100, \"user_name\": \"player1\"},"
			+ "\"gethopehero\": {\"heros\": [{\"hero_name\": \"hero_name_1\", \"hope_value\": 5}, {\"hero_name\": \"hero_name_2\", \"hope_value\": 3}]},"
			+ "\"sethopehero\": {\"heros\": [{\"hero_name\": \"hero_name_2\", \"hope_value\": 4}, {\"hero_name\": \"hero_name_1\", \"hope_value\": 5}], \"last_setauction_time\": 2000000000}"));
		// Main page button 15 opens the event page. The auction view is the one built first,
		// because no tab is clicked before the get_auction reply shows.
		Assert.True(run.Click("Camera/Panel_contents/MainPage/buttons/15"));
		// The top bidder "Rival" comes from get_auction. If the wait runs out, the page's printed
		// screen becomes the assertion message.
		Assert.True(run.UntilShown("Child/0/name  label \"Rival\"", 5), run.Screen(Page));
		string sale = run.Screen(Sale + "hero/Card");
		Assert.Contains("Child/1/numb  label \"300\"", sale);
		// The card shows maxgold 300 and hero_id 2, which is rendered by name as Zhao Feng.
		Assert.Contains("card_top/name_2  label \"Zhao Feng\"", sale);

		Assert.True(run.Click(Sale + "sale/gold_500"));
		// A 500 bid sends nothing, while the 100 bid below is sent. The 500 is refused on the
		// client side, before any request.
		Assert.False(run.Sent("auction"));
		Assert.True(run.Click(Sale + "sale/gold_100"));
		Assert.True(run.UntilShown("Child/0/name  label \"player1\"", 5));
		// Single also proves that only one auction request went out, carrying the clicked button's
		// value, 100, as increment.
		Assert.Equal(100, run.Server.Requests.Single(r => r.Cmd == "auction").Params.GetInt("increment"));
		// The auction reply carries no userinfo, yet gold_count ends at 0 after the 100 bid.
		Assert.Equal(0, GlobalData.userInfo.gold_count);

		// The vote button counts the day from the server's time (now in sync_time): back to the auction tab, one vote a day.
		Assert.True(run.Click(Sale + "hero/VoteButton/Button"));
		// On the first visit, gethopehero lists hero_name_1 (hope 5) first, shown as Lan Wei, and
		// the vote button is shown disabled.
		Assert.True(run.UntilShown("Vote/name_2  label \"Lan Wei\"", 5));
		Assert.Contains("VoteButton/disable", run.Screen(Sale + "votePage"));
		Assert.True(run.Click(Sale + "votePage/centre/Vote/buttons/ReturnButton"));
		Assert.True(run.Click(Page + "mBtnList"));
		// The slot tab followed by mBtnList[1] brings back the auction tab. This makes the client
		// ask get_auction a second time, which the next line waits for.
		Assert.True(run.Click(Page + "mBtnList[1]"));
		Assert.True(run.Until(() => run.Server.Requests.Count(r => r.Cmd == "get_auction") == 2, 5));
		Assert.True(run.Click(Sale + "hero/VoteButton/Button"));
		Assert.True(run.Until(() => Player.Find(Sale + "votePage").activeSelf, 5));
		// Picking the second head in the grid switches the shown name to that hero, Zhao Feng,
		// before the vote.
		Assert.True(run.Click(Sale + "votePage/centre/Vote/head/uigrid/2"));
		Assert.Contains("Vote/name_2  label \"Zhao Feng\"", run.Screen(Sale + "votePage"));
		Assert.True(run.Click(Sale + "votePage/centre/Vote/buttons/VoteButton/normal"));
		Assert.True(run.UntilShown("VoteButton/disable", 5));
		// The vote sends the selected hero's key, hero_name_2. The sethopehero reply's
		// last_setauction_time, 2000000000, is copied into userInfo.
		Assert.Equal("hero_name_2", run.Server.Requests.Single(r => r.Cmd == "sethopehero").Params.GetUtfString("hero_name"));
		Assert.Equal(2000000000, GlobalData.userInfo.last_setauction_time);

		// With the countdown running, the slot machine tab leaves the worship page unbuilt.
		Assert.True(run.Click(Page + "mBtnList"));
		Player.Wait(1.5f);
		// Player.Wait lets the game run 1.5 seconds. The worship clone is then still absent under
		// Centre.
		Assert.Null(Player.Find(Page + "Centre/worship(Clone)"));
	}
	const string Slot = Page + "Centre/itemturntable(Clone)/";
	/// <summary>
	/// This userinfo is reused in several replies; its gold_count of 100 is what the birth test
	/// expects to find after its spin.
	/// </summary>
	const string UserInfo = "{\"id\": 1, \"user_name\": \"player1\", \"level\": 1, \"gold_count\": 100, \"silver_count\": 5000, \"complete_tutorial\": 8}";

	[Fact]
	public void J34_slot_machine_spends_a_key_and_shows_the_prize()
	{
		// Replace inserts a one-row userbag (row 5, item_id 10, one of it) into the default load,
		// and this row is the bronze key counted below. The insertion depends on the default
		// replies containing the exact text "friendsCount": 0, so a change to that text would
		// leave the bag empty without any error.
		string replies = GameRun.Replies(commands: ",\"slotmachine\": {\"resultindex\": 1, \"userinfo\": " + UserInfo
			+ ", \"newitem\": {\"id\": 9, \"user_id\": 1, \"item_id\": 2, \"num\": 1, \"name\": \"Drum\"}}")
			.Replace("\"friendsCount\": 0,", "\"friendsCount\": 0, \"userbag\": {\"id\": {\"$int[]\": [5]}, \"user_id\": {\"$int[]\": [1]}, \"item_id\": {\"$int[]\": [10]}, \"num\": {\"$int[]\": [1]}},");
		using GameRun run = GameRun.ToMainScene(replies);
		Assert.True(run.Click("Camera/Panel_contents/MainPage/buttons/15"));
		Assert.True(run.Click(Page + "mBtnList"));
		Assert.Contains("content_1/Button/bronze_key/Label_1  label \"1\"", run.Screen(Slot + "center"));
		// The prize grid's entry 2 is the drum, which matches resultindex 1 in the slotmachine
		// reply.
		Assert.Contains("scrollview/uigrid/2  sprite \"item_drum\"", run.Screen(Slot + "center/content_1"));
		Assert.True(run.Click(Slot + "center/content_1/Button"));
		// The 15-second wait covers the spin before the prize message with Drum*1 appears.
		Assert.True(run.UntilShown("labels/1  label \"恭喜!获得奖励:Drum*1\"", 15));
		Assert.Contains("Item/word/label  label \"x1\"", run.Screen(Slot + "Item"));
		Assert.Contains("content_1/Button/bronze_key/Label_1  label \"0\"", run.Screen(Slot + "center"));
		// content_1's button sends id 1.
		Assert.Equal(1, run.Server.Requests.Single(r => r.Cmd == "slotmachine").Params.GetInt("id"));
		// After the spin the bag holds only the new item_id 2: the key row was taken out and the
		// Drum added from newitem.
		Assert.Equal(new[] { 2 }, GlobalData.userBagList.Select(b => b.item_id));

		// No key left: a tip, and nothing sent.
		Assert.True(run.Click(Slot + "center/content_1/Button"));
		Assert.True(Player.Find("SmallUI/tipBox").activeSelf);
		// Assert.Single confirms that the second, keyless click added no request.
		Assert.Single(run.Server.Requests, r => r.Cmd == "slotmachine");
	}

	const string Birth = Page + "Centre/birthbox(Clone)/";

	[Fact]
	public void J34_birth_wheel_spins_to_the_prize_and_resets()
	{
		using GameRun run = GameRun.ToMainScene(GameRun.Replies(commands: ",\"get_birth\": [{\"birthobj\": {\"birth_id\": 1, \"times\": 0, \"free_times\": 1}},"
			+ " {\"birthobj\": {\"birth_id\": 1, \"times\": 1, \"free_times\": 0, \"item_1\": 3}}],"
			+ "\"birth\": {\"item\": 3, \"itemid\": 10, \"type\": 1, \"userinfo\": " + UserInfo + ", \"itemobj\": {\"id\": 12, \"user_id\": 1, \"item_id\": 10, \"num\": 2}},"
			+ "\"reset_birth\": {\"sync_error\": 3}"));
		Assert.True(run.Click("Camera/Panel_contents/MainPage/buttons/15"));
		Assert.True(run.Click(Page + "Centre/boxs/birth"));
		// The first get_birth reply (times 0, free_times 1) renders buttons/1 as "0" and buttons/2
		// as "500".
		Assert.True(run.UntilShown("buttons/1/label_2  label \"0\"", 5));
		Assert.Contains("box_4/item/portrait  sprite \"item_key\"", run.Screen(Birth + "turnplate"));
		Assert.Contains("buttons/2/label_2  label \"500\"", run.Screen(Birth + "buttons"));
		// The birth reply names item 3 and carries itemobj row 12 with 2 of item 10.
		Assert.True(run.Click(Birth + "buttons/1/button"));
		// The lights flash, run round and stop on box 4; then the wheel is asked again and shows it taken.
		Assert.True(run.UntilShown("box_4/frame", 15));
		Assert.DoesNotContain("box_4/item", run.Screen(Birth + "turnplate"));
		// The second get_birth reply (times 1, free_times 0, item_1 3) turns the labels into "10"
		// and "400" and empties box 4.
		Assert.Contains("buttons/1/label_2  label \"10\"", run.Screen(Birth + "buttons"));
		Assert.Contains("buttons/2/label_2  label \"400\"", run.Screen(Birth + "buttons"));
		// Bag row 12 now has num 2, copied from itemobj.
		Assert.Equal(2, GlobalData.userBagList.Single(b => b.id == 12).num);
		// Gold stays 100 because the birth reply's userinfo says 100.
		Assert.Equal(100, GlobalData.userInfo.gold_count);

		// buttons/2/2 asks reset_birth, whose reply sync_error 3 brings up the recharge prompt.
		// The 400 label stays as it was.
		Assert.True(run.Click(Birth + "buttons/2/2"));
		Assert.True(run.UntilShown("label \"Not enough gold. Recharge now?\"", 5));
		Assert.Contains("buttons/2/label_2  label \"400\"", run.Screen(Birth + "buttons"));
	}

	const string Worship = Page + "Centre/worship(Clone)/";
	/// <summary>
	/// The keys "0" to "3" give the player four heroes. After the fight against this player, the
	/// row's heros/3 is shown.
	/// </summary>
	const string Rival4 = "{\"user_id\": 2, \"level\": 5, \"user_name\": \"Rival\", \"top\": 1, \"silver_count\": 120, \"begintime\": 0, \"0\": 1, \"1\": 2, \"2\": 3, \"3\": 4}";
	// A won battle of one round (the playback's keys), and the extra keys of the command's own reply.
	static string Battle(string extra) => "{\"Result\": 1, \"a_potency\": {\"$int[]\": [500]}, \"d_potency\": {\"$int[]\": [300]},"
		+ " \"Attack_List\": {\"id\": {\"$int[]\": [1]}, \"hero_id\": {\"$int[]\": [1]}, \"level\": {\"$int[]\": [5]}},"
		+ " \"Defend_List\": {\"id\": {\"$int[]\": [9]}, \"hero_id\": {\"$int[]\": [2]}, \"level\": {\"$int[]\": [3]}},"
		+ " \"BattleList\": {\"type\": {\"$int[]\": [0, 0]}, \"attack_potency\": {\"$int[]\": [450, 400]}, \"defend_potency\": {\"$int[]\": [150, 0]}}" + extra;

	[Fact]
	public void J34_worship_envoy_rivals_and_final_ranking()
	{
		using GameRun run = GameRun.ToMainScene(GameRun.Replies(commands: ",\"getworship\": {\"end\": 0, \"envoy_type\": 1, \"envoy_lv\": 1, \"silver_count\": 1000,"
			+ " \"surSilver\": 800, \"mSilver\": 50, \"envoytime\": 0, \"last_moment\": 0, \"mAtkTimes\": 0, \"playertop\": [{\"level\": 5, \"silver_count\": 120, \"user_name\": \"Rival\", \"begintime\": 0}]},"
			+ "\"worshipbattle\": [" + Battle(", \"end\": 0, \"mTop\": 2, \"envoy_type\": 1, \"envoy_lv\": 1, \"silver_count\": 1000, \"surSilver\": 760, \"mSilver\": 90, \"envoytime\": 0, \"last_moment\": 0,"
			+ " \"mAtkTimes\": 1, \"playertop\": [], \"userinfo\": " + UserInfo) + "}, " + Battle(", \"end\": 0, \"mTop\": 2, \"mSilver\": 110, \"playerList\": [" + Rival4 + "]") + "}],"
			+ "\"getworshiptop\": [{\"end\": 0, \"mSilver\": 50, \"mTop\": 3, \"playerList\": [" + Rival4 + "]},"
			+ " {\"end\": 1, \"mTop\": 0, \"next\": \"tomorrow\", \"playertop\": [{\"envoy_lv\": 1, \"level\": 5, \"user_name\": \"Rival\", \"silver_count\": 900}]}]"));
		// Main page button 24 opens the worship page directly.
		Assert.True(run.Click("Camera/Panel_contents/MainPage/buttons/24"));
		Assert.True(run.UntilShown("worship/richlabel/label1  label \"Northern Envoy携\"", 5));
		string page = run.Screen(Worship + "1");
		// surSilver 800 is the envoy's silver, mSilver 50 is the player's own silver, and
		// playertop's first entry fills rank 1.
		Assert.Contains("worship/envoy/envoy_sliver1/numb  label \"800\"", page);
		Assert.Contains("rank/your_sliver/numb  label \"50\"", page);
		Assert.Contains("rank/rank/player/1_player/name  label \"Rival\"", page);

		// Attacking the envoy: a battle, then the page with the silver carried off.
		Assert.True(run.Click(Worship + "1/worship/Button_player"));
		// The wait allows up to 30 seconds for the battle playback to reach the victory panel.
		Assert.True(run.Until(() => Player.Find("Camera/Battle/mCamera/victory")?.activeInHierarchy == true, 30));
		Assert.True(run.Sent("worshipbattle"));
		Assert.True(run.Click("Camera/Battle/mCamera/victory/3"));
		Assert.True(run.UntilShown("rank/your_sliver/numb  label \"90\"", 5));
		// The first worshipbattle reply moves the figures from 800/50 to 760/90, so 40 silver
		// changed hands.
		Assert.Contains("envoy_sliver1/numb  label \"760\"", run.Screen(Worship + "1"));

		Assert.True(run.Click(Worship + "1/worship/Button_envoy"));
		// Button_envoy switches to page 2 and asks getworshiptop. Its first reply, mTop 3, is
		// shown as the player's rank.
		Assert.True(run.UntilShown("your/rank/numb  label \"第3名\"", 5));
		Assert.Contains("2/rank/troops  label \"（8—9人阵）\"", run.Screen(Worship + "2/rank/troops"));
		// Page 1 is hidden while page 2 shows.
		Assert.False(Player.Find(Worship + "1").activeSelf);
		// Fighting a listed player redraws the list with all four of its heroes.
		Assert.True(run.Click(Worship + "2/rank/players/scrollview/uigrid/1/Button"));
		// The second worshipbattle reply brings mSilver 110 and a playerList holding Rival4.
		Assert.True(run.Until(() => Player.Find("Camera/Battle/mCamera/victory")?.activeInHierarchy == true, 30));
		Assert.True(run.Click("Camera/Battle/mCamera/victory/3"));
		Assert.True(run.UntilShown("your/sliver/numb  label \"110\"", 5));
		Assert.True(Player.Find(Worship + "2/rank/players/scrollview/uigrid/1/heros/3").activeSelf);
		// Once the event is over, the rivals' list gives the final ranking with its gold rewards.
		Assert.True(run.Click(Worship + "2/rank/Button_refresh"));
		// The second getworshiptop reply has end 1, which brings up rank_list, and mTop 0 is shown
		// as "No rank".
		Assert.True(run.UntilShown("your_rank/numb  label \"No rank\"", 5));
		string top = run.Screen(Worship + "rank_list");
		Assert.Contains("uigrid/1_player/name  label \"Rival\"", top);
		// The first-place reward of 50 is not in the reply, so the client derives it for rank 1.
		Assert.Contains("uigrid/1_player/RankAward/numb  label \"50\"", top);
	}

	[Fact]
	public void J34_drinking_contest_opens_at_noon_and_evening()
	{
		using GameRun run = GameRun.ToMainScene(GameRun.Replies(commands: ",\"doujiu\": {\"wheat\": 80, \"shiqi\": 90, \"dtime\": 1900000000}"));
		Assert.True(run.Click("Camera/Panel_contents/MainPage/buttons/15"));
		Assert.True(run.Click(Page + "mBtnList[4]"));
		// The predicate never holds, so this call only lets the game run for 0.1 seconds.
		run.Until(() => false, 0.1f);
		double hours = System.DateTime.Now.TimeOfDay.TotalHours;
		// The windows are 12:00-14:00 and 18:00-20:00 local time, with both ends included. At 13.5
		// hours it is open; at 14.5 hours it is closed. Every check below compares against this
		// value, so the test checks whichever branch the clock selects.
		bool open = hours >= 12 && hours <= 14 || hours >= 18 && hours <= 20;
		string duel = Page + "Centre/duel_wine(Clone)/";
		Assert.Equal(open, Player.Find(duel + "Start").activeSelf);
		// Click returns false when the start control cannot be clicked, so the result matches
		// open.
		Assert.Equal(open, run.Click(duel + "start"));
		// The doujiu reply's wheat of 80 reaches userInfo only when the contest was started.
		Assert.Equal(open, run.Until(() => GlobalData.userInfo.wheat_count == 80, 3));
		Assert.Equal(open, run.Sent("doujiu"));
	}


	// player1 in the guild Wolves (the load's faction), at war with the Bears.
	const string Wolves = "{\"id\": 7, \"faction_name\": \"Wolves\", \"faction_level\": 2, \"faction_member_num\": 5, \"faction_max_num\": 20, \"target_faction_name\": \"Bears\","
		+ " \"faction_battle_win_rate\": 0.5, \"faction_store_silver\": 700, \"target_faction_attack_times\": 1}";
	/// <summary>
	/// The Replace puts faction_id 7 and contribution 20 into the load's userinfo and adds the
	/// Wolves faction and an empty tlist after it. It needs the default userinfo to end with
	/// "cur_line_up": 1}.
	/// </summary>
	static string InGuild(string commands) => GameRun.Replies(commands: commands)
		.Replace("\"cur_line_up\": 1}", "\"cur_line_up\": 1, \"faction_id\": 7, \"faction_contribution\": 20}, \"faction\": " + Wolves + ", \"tlist\": []");
	/// <summary>
	/// player1 gets user_id 1 and everyone else gets 21. Each fighter has atk_count 2, with attack
	/// times and defence losses given by the caller.
	/// </summary>
	static string Fighter(string name, int times, int lost) => "{\"user_id\": " + (name == "player1" ? 1 : 21) + ", \"user_name\": \"" + name + "\", \"faction_position\": \"Chief\","
		+ " \"atk_count\": 2, \"atk_times\": " + times + ", \"def_lose\": " + lost + ", \"msg\": \"\"}";
	const string Social = "Camera/Panel_contents/SocialPage/";
	const string War = Social + "FactionPage/fight/";

	[Fact]
	public void J38_guild_battle_rivals_war_and_a_fight()
	{
		using GameRun run = GameRun.ToMainScene(InGuild(",\"getfactionbattlelist\": {\"mFaction\": " + Wolves + ", \"factionarray\": [{\"id\": 8, \"faction_name\": \"Bears\","
			+ " \"faction_level\": 3, \"faction_member_num\": 10, \"faction_battle_win_rate\": 0.25, \"faction_store_silver\": 900}]},"
			+ "\"refreshfactionbattlelist\": {\"sync_error\": 2}, \"targetfaction\": {\"player\": [" + Fighter("Bear1", 0, 0) + "], \"mplayer\": [" + Fighter("player1", 0, 0) + "], \"userinfo\": " + UserInfo + "},"
			+ "\"battlefaction\": " + Battle(", \"player\": [" + Fighter("Bear1", 0, 1) + "], \"mplayer\": [" + Fighter("player1", 1, 0) + "]}")));
		// Function button 5 opens the social page, and its buttons[1] shows the faction page.
		Assert.True(run.Click("Camera/Panel_UI/Functions/Functions/ScrollView/UIGrid/button_5"));
		Assert.True(run.Click(Social + "buttons[1]"));
		Assert.Contains("FactionPage/labels  label \"Wolves\"", run.Screen(Social + "FactionPage"));
		// The faction page's button asks for getfactionbattlelist, whose factionarray holds one
		// rival.
		Assert.True(run.Click(Social + "FactionPage/buttons"));
		string h = "Camera/Panel_contents/Faction_fight_h/";
		Assert.True(run.UntilShown("uigrid/1/content/name  label \"Bears\"", 5));
		Assert.Contains("free_num  label \"2\"", run.Screen(h.TrimEnd('/')));
		// There is only the Bears row, so the second grid row stays hidden.
		Assert.False(Player.Find(h + "uigrid/2").activeSelf);
		// A refresh the server refuses (too little gold) keeps the list.
		Assert.True(run.Click(h + "refresh"));
		Assert.True(run.UntilShown("label \"Not enough gold. Recharge now?\"", 5));
		// The refresh reply's sync_error 2 shows the gold prompt and leaves the Bears row in
		// place.
		Assert.Contains("uigrid/1/content/name  label \"Bears\"", run.Screen(h.TrimEnd('/')));
		Assert.True(run.Click(h + "uigrid/1"));
		Assert.Contains("enemyFactionName  label \"Bears\"", run.Screen(h.TrimEnd('/')));
		Assert.True(run.Click(h + "TipBox/SureButton"));
		Assert.True(run.UntilShown("enemy_faction/info/name  label \"Bears\"", 5));
		// Confirming the tip box sends targetfaction with the Bears' id, 8.
		Assert.Equal(8, run.Server.Requests.Single(r => r.Cmd == "targetfaction").Params.GetInt("targetfaction_id"));
		Assert.Contains("own_faction/info/fighters/numb  label \"1/1\"", run.Screen(War + "content"));
		// The targetfaction reply's mplayer and player lists fill the own-side count, "1/1", and
		// the enemy grid.
		Assert.Contains("mUIGrid2/1/name  label \"Bear1\"", run.Screen(War.TrimEnd('/')));

		Assert.True(run.Click(War + "mUIGrid2/1/attackButton"));
		Assert.True(run.Until(() => Player.Find("Camera/Battle/mCamera/victory")?.activeInHierarchy == true, 30));
		Assert.True(run.Click("Camera/Battle/mCamera/victory/3"));
		Assert.True(run.UntilShown("enemy_faction/info/fighters/numb  label \"1/1\"", 5));
		// After the battlefaction reply (Bear1 def_lose 1, player1 atk_times 1), Bear1's attack
		// button is hidden.
		Assert.False(Player.Find(War + "mUIGrid2/1/attackButton").activeSelf);
		// The attack sends battlefaction with enemy_uid 21, which Fighter gave Bear1.
		Assert.Equal(21, run.Server.Requests.Single(r => r.Cmd == "battlefaction").Params.GetInt("enemy_uid"));
	}

	[Fact]
	public void J38_totems_levels_and_an_offering()
	{
		// The totem starts at level 2 with exp 50. The fl reply raises it to lv 3 and brings
		// pluscontri 5 and plusexp 160.
		string totem = "{\"id\": 1, \"faction_id\": 7, \"totem_type\": 1, \"totem_id\": 2, \"totem_level\": 2, \"totem_exp\": 50, \"totem_name_key\": \"totem_name_1\", \"f_start_time\": 2000000000}";
		// Hero 2 of the bag is Shi Hu (4 stars): only 4- and 5-star heroes can be offered.
		using GameRun run = GameRun.ToMainScene(InGuild(",\"totemlist\": {\"totems\": [" + totem + "], \"faction\": " + Wolves + "},"
			+ "\"fl\": {\"t_id\": 1, \"totem_id\": 3, \"lv\": 3, \"exp\": 10, \"t_factor\": {\"$float\": 0.03}, \"pluscontri\": 5, \"ids\": {\"$int[]\": [2]}, \"plusexp\": 160, \"ft\": 2000000000}")
			.Replace("\"hero_id\": {\"$int[]\": [1, 2]}", "\"hero_id\": {\"$int[]\": [1, 4]}"));
		Assert.True(run.Click("Camera/Panel_UI/Functions/Functions/ScrollView/UIGrid/button_5"));
		Assert.True(run.Click(Social + "buttons[1]"));
		Assert.True(run.Click(Social + "FactionPage/buttons[1]"));
		string page = "Camera/Panel_contents/FactionTotemPage/";
		Assert.True(run.UntilShown("totems/1/build/exp/Label  label \"2\"", 5));
		// The exp label shows level 2, and the slider stands at 0.17 for exp 50.
		Assert.Contains("totems/1/build/exp  slider 0.17", run.Screen(page + "totems/1"));
		Assert.Contains("totems/1/function/label  label \"2%\"", run.Screen(page + "totems/1"));
		// labels[1] shows faction_contribution, the 20 set by InGuild.
		Assert.Contains("labels[1]  label \"20\"", run.Screen(page.TrimEnd('/')));
		// No hero to offer: refused.
		Assert.True(run.Click(page + "buttons[2]"));
		Assert.True(run.UntilShown("label \"No hero chosen.\"", 3));
		// With no hero picked, the client refuses and no fl request goes out.
		Assert.False(run.Sent("fl"));

		Assert.True(run.Click(page + "heros/0/plus_button"));
		// The hero bag opened by plus_button lists the offerable hero at row 1. Button_add brings
		// it back into slot 0, which then shows info_button.
		Assert.True(run.Click(Bag + "/Centre/box/heros/herobagpage/drag/scrollview/uigrid/1/1"));
		Assert.True(run.Click(Bag + "/Centre/box/heros/herobagpage/addHeroBottomRegion/Button_add"));
		Assert.True(run.UntilShown("heros/0/info_button", 3));
		Assert.True(run.Click(page + "buttons[2]"));
		// Contribution goes from 20 to 25 through the reply's pluscontri of 5.
		Assert.True(run.Until(() => GlobalData.userInfo.faction_contribution == 25, 3));
		Assert.Equal(new[] { 2 }, run.Server.Requests.Single(r => r.Cmd == "fl").Params.GetIntArray("ids"));
		Assert.DoesNotContain(GlobalData.UserHeroList, h => h.id == 2);
		// The offered hero, row 2, leaves UserHeroList, and the totem level becomes the reply's lv
		// 3.
		Assert.Equal(3, GlobalData.userFactionTotemList[0].totem_level);
		// The hero's glow, its trail to the totem and the totem's shake play; then the page is new and says what the offering gave.
		Assert.True(SmallUI.Instance.cannotClick.activeSelf);
		Assert.True(run.UntilShown("msgLabel  label \"Dragon Totem spirit +160Contribution +5\"", 5));
		Assert.False(SmallUI.Instance.cannotClick.activeSelf);
		Assert.Contains("totems/1/build/exp/Label  label \"3\"", run.Screen(page + "totems/1"));
		Assert.Contains("labels[1]  label \"25\"", run.Screen(page.TrimEnd('/')));
	}
	/// <summary>
	/// Bag is used by the totem test above; being a const member, it can be declared after that
	/// use.
	/// </summary>
	const string Bag = "Camera/Panel_contents/HeroBagPage";

	/// <summary>
	/// Depth is where the tutorial's highlighted targets are found, so clicks on them go through
	/// the guide layer.
	/// </summary>
	const string Guide = "NewGuide/", Depth = Guide + "depth/", Fight = "Camera/Battle/mCamera/", Pages = "Camera/Panel_contents/";
	/// <summary>
	/// Builds one "$int[]" column. For example, Ints("id", 1, 2) gives "id": {"$int[]": [1, 2]}.
	/// </summary>
	static string Ints(string key, params int[] v) => "\"" + key + "\": {\"$int[]\": [" + string.Join(", ", v) + "]}";
	// At a tutorial's start: Lan Wei (1) in the line-up, Zhao Feng (2); from tutorial 2 recruits 4-7 (Old Ma with Thunder Call, Mei Ling,
	// Zhao Feng, Shi Hu: in the line-up from 3); Wu Da (8-10, one star) from 4; recruit tiers, an Iron Sword.
	static string Newbie(int tutorial, string commands = "", int level = 1, string extra = "")
	{
		// n sets how many heroes the load holds: 2 for tutorials 0-1, 6 for tutorials 2-3, and 9
		// from tutorial 4 on. Take cuts every hero column to the same n, so the columns stay the
		// same length. For tutorial 3, the ids are 1, 2, 4, 5, 6, 7.
		int n = tutorial < 2 ? 2 : tutorial < 4 ? 6 : 9;
		int[] Take(params int[] v) => v.Take(n).ToArray();
		// complete_step always starts at 0, and level sets the user level the later tutorials wait
		// for. From tutorial 3, hero row 7 (hero_id 4) has type 1 and battle order 2, so it sits
		// in slot 2. extra is added inside the load object and commands after it.
		return GameRun.Replies(commands: ",\"load\": {\"userinfo\": {\"id\": 1, \"user_name\": \"player1\", \"level\": " + level + ", \"gold_count\": 100,"
			+ " \"silver_count\": 200000, \"wheat_count\": 50, \"shiqi_count\": 50, \"complete_tutorial\": " + tutorial + ", \"complete_step\": 0, \"cur_line_up\": 1,"
			+ " \"max_pve_principal_id\": 1, \"max_pve_section_id\": 1}, \"friendsCount\": 0, \"index\": 0, \"userhero\": {" + Ints("id", Take(1, 2, 4, 5, 6, 7, 8, 9, 10))
			+ ", " + Ints("hero_id", Take(1, 2, 6, 3, 2, 4, 11, 11, 11)) + ", " + Ints("level", Take(1, 1, 1, 1, 1, 1, 1, 1, 1)) + ", " + Ints("wx_skill_id", Take(0, 0, 46, 0, 0, 0, 0, 0, 0))
			+ ", " + Ints("type", Take(1, 0, 0, 0, 0, tutorial >= 3 ? 1 : 0, 0, 0, 0)) + ", " + Ints("battle_order_1", Take(1, 0, 0, 0, 0, tutorial >= 3 ? 2 : 0, 0, 0, 0)) + "},"
			+ " \"userhire\": {" + Ints("id", 1, 2, 3, 4) + ", " + Ints("grade", 1, 2, 3, 4) + ", " + Ints("is_active", 1, 0, 0, 0) + ", " + Ints("is_first", 0, 0, 0, 1) + "},"
			+ " \"userequipment\": {" + Ints("id", 11) + ", " + Ints("equipment_id", 1) + ", " + Ints("level", 1) + ", " + Ints("hero_id", 0) + "}" + extra + "}" + commands);
	}
	/// <summary>
	/// Waits up to 2 seconds for that side's content label to read exactly text.
	/// </summary>
	static bool Says(GameRun run, string side, string text) => run.UntilShown(Guide + side + "/content  label \"" + text + "\"", 2);
	// Clicks the dialogue's Button on each side named ('r', 'l') in turn.
	static void Talk(GameRun run, string sides) { foreach (char c in sides) Assert.True(run.Click(Guide + (c == 'r' ? "right" : "left") + "/Button")); }
	/// <summary>
	/// Shows reads the current screen once, without waiting, so it only passes for something
	/// already under depth.
	/// </summary>
	static bool Shows(GameRun run, string line) => run.Screen(Guide + "depth").Contains(Depth + line);
	/// <summary>
	/// Waits up to the given number of seconds, 2 by default, for a named object to appear under
	/// depth.
	/// </summary>
	static bool Highlights(GameRun run, string name, float seconds = 2) => run.Until(() => Player.Find(Depth + name) != null, seconds);
	/// <summary>
	/// Describes stages 1 to 4 of chapter 1, section 1. The caller gives each stage's state and
	/// remaining attack count as comma lists, in stage order.
	/// </summary>
	static string Pves(string states, string counts) => ", \"userpve\": {" + Ints("id", 1, 2, 3, 4) + ", " + Ints("pve_principal_id", 1, 1, 1, 1) + ", " + Ints("pve_section_id", 1, 1, 1, 1)
		+ ", " + Ints("pve_item_id", 1, 2, 3, 4) + ", \"state\": {\"$int[]\": [" + states + "]}, \"remain_attack_count\": {\"$int[]\": [" + counts + "]}}";

	[Fact]
	public void J42_first_tutorial_plays_the_opening_a_wheel_and_a_fight()
	{
		using GameRun run = GameRun.ToMainScene(Newbie(0, ",\"Turnplate\": {\"result\": 1, \"resultValue\": 0, \"newUserLv\": 1}, \"Battle\": "
			+ BattleTests.Battle(1, ", \"DefendIndex\": 0, \"defend_potency_end\": 300, \"remain_attack_count\": 2"), extra: Pves("1, 0, 0, 0", "0, 0, 0, 0")));
		// At tutorial 0 the load shows the opening's Start_Game and back objects.
		Assert.True(Player.Find(Guide + "Start_Game").activeSelf && Player.Find(Guide + "back").activeSelf);
		// The announcement page is not opened while this tutorial runs.
		Assert.DoesNotContain("Announcement", run.Screen(Pages.TrimEnd('/')));
		// The opening clip ends, then the guide speaks; Button moves on one step.
		Assert.True(Says(run, "right", "Welcome, my lord. Bandits are raiding our lands."));
		Talk(run, "r");
		Assert.Contains("NewGuide/left/content  label \"Then we march out against them.\"", run.Screen("NewGuide"));
		// The left speaker shows the boy figure.
		Assert.True(Player.Find("NewGuide/left/boy").activeSelf);
		Talk(run, "l");
		// Step 2 plays the second clip first.
		Assert.False(Player.Find("NewGuide/right").activeSelf);
		Assert.True(run.UntilShown("NewGuide/right/content  label \"Tap the campaign button, then the first chapter.\"", 3));
		// The second clip removes Start_Game from the guide.
		Assert.Null(Player.Find("NewGuide/Start_Game"));
		Talk(run, "rl");
		Assert.True(run.Click(Depth + "button_4"));
		// button_4 is the campaign button and "0" is the first chapter.
		Assert.True(run.Click(Depth + "0"));
		// Stage 1 is a reward wheel: the spin moves on to the wheel's close button, which opens the first fight.
		Assert.True(run.Click(Depth + "Button_fight"));
		Assert.True(Highlights(run, "bg", 5));
		// pve_uid joins the principal, section and item ids from Pves, so stage 1 is "1_1_1" and
		// the fight below is "1_1_2".
		Assert.Equal("1_1_1", run.Server.Requests.Single(r => r.Cmd == "Turnplate").Params.GetUtfString("pve_uid"));
		Assert.True(run.Click(Depth + "bg"));
		// After the wheel is closed, the guide highlights the next stage's fight button in its
		// normal state.
		Assert.Contains(Depth + "Button_fight/Nor", run.Screen(Depth + "Button_fight"));
		Assert.True(run.Click(Depth + "Button_fight"));
		Assert.True(run.Until(() => Player.Find(Fight + "victory/3")?.activeInHierarchy == true, 30));
		Assert.Equal("1_1_2", run.Server.Requests.Single(r => r.Cmd == "Battle").Params.GetUtfString("pve_uid"));
		Assert.True(run.Click(Fight + "victory/3"));
		Assert.True(Says(run, "right", "Victory! The bandits flee."));
		Talk(run, "rl");
		// The closing words mark tutorial 1 complete, and the guide moves on to the city button.
		Assert.Equal(1, GlobalData.userInfo.complete_tutorial);
		Assert.True(Highlights(run, "button_1"));
	}

	[Fact]
	public void J42_recruit_tutorial_hires_from_each_tier_through_the_highlighted_cards()
	{
		using GameRun run = GameRun.ToMainScene(Newbie(1, ",\"hire2\": [{\"sync_error\": 3}, " + string.Join(", ", new[] { 6, 3, 2, 4 }.Select((hero, i) => "{\"hire_result\": {\"id\": "
			+ (4 + i) + ", \"user_id\": 1, \"hero_id\": " + hero + ", \"level\": 1}, \"silver_count\": " + (190000 - 30000 * i) + ", \"grade\": " + (i + 1) + ", \"isactive\": " + (i < 3 ? "true" : "false") + "}")) + "]"));
		// Copies of the bottom menu's city button and the recruit building; each tier's recruit opens the next.
		Assert.True(run.Click(Depth + "button_1"));
		Assert.True(run.Click(Depth + "5"));
		// HirePage is active in the hierarchy, so the recruit building opened under the guide.
		Assert.True(Player.Find(Pages + "HireBuild/Centre/HirePage").activeInHierarchy);
		Assert.True(Says(run, "left", "My lord, here you recruit heroes for silver."));
		Talk(run, "llr");
		// A refused recruit keeps the step and its highlight.
		Assert.True(run.Click(Depth + "1"));
		Assert.True(run.UntilShown("message  label \"Not enough silver.\"", 2));
		Assert.True(run.Click("SmallUI/tipBox/sure"));
		// complete_step stays 5 after the refusal, so the tier-1 card is highlighted again.
		Assert.Equal(5, GlobalData.userInfo.complete_step);
		for (int grade = 1; grade <= 4; grade++)
		{
			Assert.True(Shows(run, grade + "/Texture/cost"));
			Assert.True(run.Click(Depth + grade));
			// The hero count starts at 2 (n for tutorial 1), so grades 1 to 4 bring it to 3, 4, 5
			// and 6.
			Assert.True(run.Until(() => GlobalData.UserHeroList.Count == 2 + grade, 2));
		}
		// The grades sent are the refused tier-1 hire followed by one hire per tier.
		Assert.Equal(new[] { 1, 1, 2, 3, 4 }, run.Server.Requests.Where(r => r.Cmd == "hire2").Select(r => r.Params.GetInt("grade")));
		// The four-star card's clip ends in the closing words, which take the card away.
		Assert.Contains("highGradeCardEffect/Info/Label_1  label \"Shi Hu\"", run.Screen("UIManager"));
		Assert.True(Says(run, "right", "Strong heroes have joined you."));
		Talk(run, "r");
		Assert.False(UIManager.Instance.highGradeCardEffect.activeSelf);
		Assert.Equal(2, GlobalData.userInfo.complete_tutorial);
		Assert.True(Highlights(run, "plus_button"));
	}

	[Fact]
	public void J42_line_up_and_equipment_tutorials_add_a_hero_and_a_weapon()
	{
		using GameRun run = GameRun.ToMainScene(Newbie(2, ",\"uhs\": {\"heros\": [{\"id\": 7, \"user_id\": 1, \"hero_id\": 4, \"level\": 1, \"type\": 1, \"battle_order_1\": 2}]}"
			+ ",\"updateequip\": {\"hero\": {\"id\": 7, \"user_id\": 1, \"hero_id\": 4, \"level\": 1, \"type\": 1, \"battle_order_1\": 2, \"equitment_1\": 11},"
			+ " \"equips\": [{\"id\": 11, \"user_id\": 1, \"equipment_id\": 1, \"level\": 1, \"hero_id\": 7}]}, \"Battle\": " + BattleTests.Battle(1, ", \"newUserLv\": 3"),
			extra: Pves("1, 1, 0, 0", "0, 2, 0, 0")));
		Assert.True(Says(run, "left", "Tap + to put a new hero in the line-up."));
		Assert.True(run.Click(Depth + "plus_button"));
		Assert.True(Shows(run, "1/Label  label \"Shi Hu\""));
		Assert.True(run.Click(Depth + "1"));
		Assert.True(run.Click(Depth + "Button_add"));
		Assert.True(Says(run, "right", "My lord, a weapon makes a hero stronger."));
		// uhs sends the hero's row id under the slot's key, id_2 = 7.
		Assert.Equal(7, run.Server.Requests.Single(r => r.Cmd == "uhs").Params.GetInt("id_2"));
		Assert.Equal(3, GlobalData.userInfo.complete_tutorial);
		Talk(run, "rl");
		Assert.True(Shows(run, "info_button/portrait  sprite \"hero_4\""));
		Assert.True(run.Click(Depth + "info_button"));
		// The line-up page's opening clip goes on to the empty weapon place.
		Assert.True(Highlights(run, "empty"));
		Assert.True(run.Click(Depth + "empty"));
		Assert.True(Shows(run, "1/Label  label \"Iron Sword\""));
		Assert.True(run.Click(Depth + "1"));
		Assert.True(run.Click(Depth + "Button_add"));
		Assert.True(Says(run, "right", "Well done. The hero is stronger now."));
		// updateequip sends the equipment row under id_1, which is 11.
		Assert.Equal(11, run.Server.Requests.Single(r => r.Cmd == "updateequip").Params.GetInt("id_1"));
		Talk(run, "rl");
		Assert.True(run.Click(Depth + "button_4"));
		// Chapter 2 is locked, yet clicking it still opens PveItemUI.
		Assert.True(run.Click(Depth + "1"));   // chapter 2, still locked: it opens on its locked stages
		Assert.True(Player.Find(Pages + "PveItemUI").activeSelf);
		// The next one waits for level 3: a fight in chapter 1 that reaches it starts the upgrade tutorial.
		Assert.Equal(4, GlobalData.userInfo.complete_tutorial);
		// With tutorial 4 waiting for level 3, the guide's block is off and the normal menus take
		// clicks.
		Assert.False(Player.Find(Guide + "block").activeSelf);
		Assert.True(run.Click("Camera/Panel_UI/Functions/Functions/ScrollView/UIGrid/button_4"));
		Assert.True(run.Click(Pages + "PveUI/Heros/heros/scrollview/uigrid/0"));
		Assert.True(run.Click(Pages + "PveItemUI/centre/1/uigrid1/1/Button_fight"));
		Assert.True(run.Until(() => Player.Find(Fight + "victory/3")?.activeInHierarchy == true, 30));
		Assert.True(run.Click(Fight + "victory/3"));
		// Closing the level-up page is what lets the upgrade tutorial speak.
		Assert.True(run.Click("UIManager/levelUpPage/mBackground_black"));
		Assert.True(Says(run, "right", "My lord, heroes grow stronger by upgrading."));
	}

	[Fact]
	public void J42_upgrade_tutorial_feeds_three_one_star_heroes_to_a_line_up_hero()
	{
		using GameRun run = GameRun.ToMainScene(Newbie(4, ",\"intensifyhero\": {}", level: 3));
		Assert.True(Says(run, "right", "My lord, heroes grow stronger by upgrading."));
		Talk(run, "rlrrr");
		Assert.True(run.Click(Depth + "info_button"));
		Assert.True(Highlights(run, "Button_upgrade"));
		Assert.True(run.Click(Depth + "Button_upgrade"));
		Assert.True(run.Click(Depth + "Button_2"));
		// The bag's one-star list: the first row's three.
		for (int i = 1; i <= 3; i++)
		{
			Assert.True(Shows(run, i + "/Label  label \"Wu Da\""));
			Assert.True(run.Click(Depth + i));
		}
		Assert.True(run.Click(Depth + "Button_details"));
		Assert.True(run.Until(() => Player.Find(Pages + "HeroUpgradeResult")?.activeSelf == true, 2));
		GameServer.Server.Request up = run.Server.Requests.Single(r => r.Cmd == "intensifyhero");
		// The upgraded hero is uh_id 7, and the three Wu Da rows are fed in. Sorting the ids and
		// putting uh_id first gives 7, 8, 9, 10.
		Assert.Equal(new[] { 7, 8, 9, 10 }, up.Params.GetIntArray("ids").OrderBy(i => i).Prepend(up.Params.GetInt("uh_id")));
		Assert.True(run.Click(Pages + "HeroUpgradeResult/Background"));
		Assert.True(Says(run, "right", "The hero went up a level."));
		Talk(run, "rr");
		Assert.True(run.Click(Depth + "button_4"));
		Assert.True(run.Click(Depth + "1"));
		Assert.Equal(5, GlobalData.userInfo.complete_tutorial);
	}

	[Fact]
	public void J42_building_and_skill_tutorials_raid_a_shard_upgrade_and_switch_a_skill()
	{
		// hall serves twice: as the upgrade reply's cottage with level 2 added, and split into the
		// load's usercottage columns.
		const string hall = "\"id\": 11, \"type\": 1, \"exp\": 0, \"cottage_skill_1\": 1";
		// The Azure Hall with three of its shards and a skill seal; a rival to raid for the fourth.
		using GameRun run = GameRun.ToMainScene(Newbie(5, ",\"load_rob_frag\": {\"time\": 0, \"item_list\": [{\"id\": 21, \"user_name\": \"Wolf\", \"level\": 6, \"attack_top\": 5}], \"hero_list\": {" + Ints("id", 31) + ", " + Ints("user_id", 21) + ", " + Ints("hero_id", 4) + "}}"
			+ ",\"Battle\": " + BattleTests.Battle(1, ", \"frag_id\": 30, \"fragobject\": {\"id\": 130, \"item_id\": 30, \"num\": 1}, \"userinfo\": {\"shiqi_count\": 47, \"wheat_count\": 50, \"silver_count\": 200000}")
			+ ",\"upgrade_building\": {\"sz\": {" + hall.Replace("\"exp\": 0", "\"level\": 2, \"exp\": 0") + "}}"
			+ ",\"lock_unlock_sz_skill\": {\"cottage\": {\"id\": 11, " + string.Join(", ", Enumerable.Range(1, 5).Select(i => "\"is_skill_" + i + "_lock\": 0")) + "}}"
			+ ",\"switch_building_skill\": {\"index\": 1, \"skill_id\": 3, \"userbag\": {" + Ints("id", 108) + ", " + Ints("num", 0) + "}}",
			level: 5, extra: ", \"usercottage\": {" + string.Join(", ", hall.Split(", ").Select(kv => "\"" + kv.Split(": ")[0].Trim('"') + "\": {\"$int[]\": [" + kv.Split(": ")[1] + "]}")) + ", " + Ints("level", 1) + "},"
			+ " \"userbag\": {" + Ints("id", 107, 128, 129, 108) + ", " + Ints("item_id", 7, 28, 29, 8) + ", " + Ints("num", 1, 1, 1, 1) + "}"));
		Assert.True(Says(run, "right", "My lord, let us upgrade a building."));
		Talk(run, "rlr");
		Assert.True(run.Click(Depth + "5"));
		Assert.True(run.Click(Depth + "build"));
		Assert.True(run.Click(Depth + "1"));
		// The detail view's show clip goes on to the missing fourth shard, then the raid.
		Assert.True(Highlights(run, "d4"));
		Assert.True(run.Click(Depth + "d4"));
		Assert.True(Highlights(run, "Button"));
		Assert.True(run.Click(Depth + "Button"));
		// The raid's reply puts fragobject row 130 (item 30) into the bag with num 1. The
		// 30-second wait covers the battle.
		Assert.True(run.Until(() => Helper.GetUserBagById(130)?.num == 1, 30));
		// enemy_uid 21 comes from the user_id in load_rob_frag's hero list.
		Assert.Equal(21, run.Server.Requests.Single(r => r.Cmd == "Battle").Params.GetInt("enemy_uid"));
		Assert.True(run.Click(Fight + "victory/3"));
		Assert.True(run.Click(Depth + "Button_back"));
		Assert.True(run.Click(Depth + "buttom_upgrade"));
		// The level-up clip ends the building tutorial; the skill tutorial goes on at the skill button.
		Assert.True(run.Until(() => GlobalData.userInfo.complete_tutorial == 6, 2));
		// upgrade_building sends id 1, not the cottage's row id 11.
		Assert.Equal(1, run.Server.Requests.Single(r => r.Cmd == "upgrade_building").Params.GetInt("id"));
		Assert.True(run.Click(Depth + "buttom_skill"));
		// The page's lock reset answers first and moves the step on; the page's own button switches.
		Assert.True(run.Until(() => run.Sent("lock_unlock_sz_skill") && !Player.Find(Depth.TrimEnd('/')).activeSelf, 2));
		Assert.True(run.Click(Pages + "SzSkillUI/Centre/requirement/Button_skillchange"));
		Assert.True(Says(run, "right", "Well done. The building uses its new skill now."));
		// switch_building_skill sends the cottage's row id, 11.
		Assert.Equal(11, run.Server.Requests.Single(r => r.Cmd == "switch_building_skill").Params.GetInt("id"));
		Talk(run, "rlr");
		Assert.Equal(7, GlobalData.userInfo.complete_tutorial);
	}

	[Fact]
	public void J42_inherit_tutorial_passes_Thunder_Call_to_the_first_line_up_hero()
	{
		using GameRun run = GameRun.ToMainScene(Newbie(7, ",\"inherit\": {\"del_id\": 4, \"hero_2\": {\"id\": 1, \"user_id\": 1, \"hero_id\": 1, \"level\": 1, \"type\": 1, \"battle_order_1\": 1, \"wx_skill_id\": 46}}", level: 8));
		Assert.True(Says(run, "right", "My lord, a hero can pass its skill to another. Let us try."));
		// On the main page already, it skips the city button.
		Talk(run, "r");
		Assert.True(Shows(run, "info_button/portrait  sprite \"hero_1\""));
		Assert.True(run.Click(Depth + "info_button"));
		Assert.True(Highlights(run, "Button_chuancheng"));
		Assert.True(run.Click(Depth + "Button_chuancheng"));
		// The line-up page's clip opens the inherit page, whose clip goes on to the giver's card.
		Assert.True(Highlights(run, "Card_2", 3));
		Assert.True(run.Click(Depth + "Card_2"));
		// The skill list centres on Thunder Call and its hero.
		Assert.True(run.UntilShown(Depth + "1/Label  label \"Old Ma\"", 2));
		Assert.True(run.Click(Depth + "1"));
		Assert.True(run.Click(Depth + "Button_add"));
		Assert.True(Highlights(run, "Button_chuancheng"));
		Assert.True(run.Click(Depth + "Button_chuancheng"));
		Assert.True(Says(run, "right", "The skill is passed on, and the giving hero is gone."));
		// The giver, row 4, goes as id_1 and the receiver, row 1, as id_2.
		Assert.Equal((4, 1), run.Server.Requests.Where(r => r.Cmd == "inherit").Select(r => (r.Params.GetInt("id_1"), r.Params.GetInt("id_2"))).Single());
		Talk(run, "rl");
		Assert.Equal(8, GlobalData.userInfo.complete_tutorial);
		// Row 1 now holds skill 46, copied from the reply's hero_2.
		Assert.Equal(46, GlobalData.UserHeroList.Find(h => h.id == 1).wx_skill_id);
		Assert.True(Player.Find(Pages + "MainPage").activeSelf);
	}

	[Fact]
	public void J42_a_lost_defence_stage_starts_the_defence_tutorial_once()
	{
		// Past the tutorials, the player loses stage 1-1-4 (defence line-up recommended) and gives up the revive.
		using GameRun run = GameRun.ToMainScene(Newbie(8, ",\"Battle\": " + BattleTests.Battle(0), level: 5, extra: Pves("2, 2, 2, 1", "0, 2, 0, 3")));
		// Past the tutorials the announcement opens, and button_activity clears it out of the way.
		Assert.True(run.Click(Pages + "Announcement/button_activity"));
		Assert.True(run.Click("Camera/Panel_UI/Functions/Functions/ScrollView/UIGrid/button_4"));
		Assert.True(run.Click(Pages + "PveUI/Heros/heros/scrollview/uigrid/0"));
		// uigrid1/3 is the fight button of the fourth stage.
		Assert.True(run.Click(Pages + "PveItemUI/centre/1/uigrid1/3/Button_fight"));
		Assert.True(run.Until(() => Player.Find(Fight + "revive")?.activeInHierarchy == true, 30));
		// revive/0 turns down the revive, after which the fail panel shows.
		Assert.True(run.Click(Fight + "revive/0"));
		Assert.True(run.Until(() => Player.Find(Fight + "fail")?.activeInHierarchy == true, 5));
		Assert.True(run.Click(Fight + "fail/3"));
		Assert.True(Says(run, "left", "官人，进攻虽易，防守不易，且攻且防守。"));
		// A frame round the stage's defence mark with words; then the city, the line-up switch, the defence line-up.
		Talk(run, "lll");
		Assert.True(run.Click(Depth + "button_1"));
		Assert.True(run.Click(Depth + "SwitchLineUpButton"));
		// The highlighted switch moves the player to line-up 2.
		Assert.Equal(2, GlobalData.userInfo.cur_line_up);
		Talk(run, "rr");
		// It counts past the last tutorial: it does not come again.
		Assert.Equal(9, GlobalData.userInfo.complete_tutorial);
		Assert.True(NewGuideMain.Instance.IsGuideEnd);
	}

	[Fact]
	public void J43_test_battle_plays_to_the_end_and_replays()
	{
		using GameRun run = Scene("BattleTest");
		Player.RealSleepMs = 0;
		// The 10 Hp labels show that the scene built all ten cards.
		Assert.True(run.Until(() => Shown(@"^BattleMain/Card/\d/\d/Hp  label", "BattleMain") == 10, 1));
		Assert.True(run.Click("BattleMain/Start"));
		// Clicking Start shows round 1 of 30.
		Assert.Contains("Round  label \"1/30\"", run.Screen("BattleMain"));
		Assert.True(run.Until(() => Player.Find("BattleMain/PlayBack").activeSelf, 100));
		// The attackers (columns 3-5) strike the defenders of their row until one side is gone or round 30 ends.
		Assert.True(run.Until(() => Shown(@"^BattleMain/Card/\d/[012]$", "BattleMain") == 0 || run.Screen("BattleMain/Round").Contains("\"30/30\""), 3));
		Assert.All(BattleMain.Instance.List_Crad, c => Assert.Equal(c.Data.Hp + "", c.Hp.text));   // each label follows its card's hits
		Assert.True(run.Click("BattleMain/PlayBack"));
		// PlayBack brings back all ten Hp labels.
		Assert.Equal(10, Shown(@"^BattleMain/Card/\d/\d/Hp  label", "BattleMain"));
		Assert.True(run.Click("BattleMain/Skip"));
		Assert.True(run.Until(() => Player.Find("BattleMain/PlayBack").activeSelf, 10));
		// After Skip the panel shows round 1/30 again once PlayBack reappears.
		Assert.Contains("Round  label \"1/30\"", run.Screen("BattleMain"));
		// A plain attack (Type 0) rolls one target and a skill one or two, whatever the size of the row.
		for (int n = 0; n < 5; n++)
		{
			BattleTestData test = new BattleTestData();
			test.Init();
			while (test.mBattleCache.Result == 0) test.BattleProcess();
			// Each check runs a fresh BattleTestData to its end. Targets are rolled at random, so
			// five runs test the limit on several draws.
			Assert.All(test.GetListBattleRond(), r => Assert.True(r.targetList.Count <= (r.Type == 0 ? 1 : 2)));
		}
	}

	[Fact]
	public void J44_three_lanes_fight_and_an_active_skill_costs_rage()
	{
		using GameRun run = Scene("MBattleTest");
		Player.RealSleepMs = 0;
		MBattleMain main = MBattleMain._instance;
		// The sum covers every defender card in every lane.
		int DefendersHp() => main.defendHeroList.Sum(lane => lane.Sum(c => c.Data.Hp));
		Assert.True(run.Click("MBattleMain/skills/1"));
		// Before 10 rage has built up, the skill click leaves isActiveSkill false.
		Assert.False(main.isActiveSkill);
		Assert.True(run.Until(() => main.OwnVigour >= 10, 30));
		int rage = main.OwnVigour, hp = DefendersHp();
		Assert.True(run.Click("MBattleMain/skills/1"));
		Assert.True(main.isActiveSkill);
		// The rage label drops by 10. For example, rage 12 shows "2%".
		Assert.Contains("vigour/Label  label \"" + (rage - 10) + "%\"", run.Screen("MBattleMain/vigour"));
		// The Qinglong skill takes 30% of every defender's HP once the effect has played.
		Assert.True(run.Until(() => !main.isActiveSkill, 10));
		// With a starting hp of 1000, the total may be at most 709 (700 plus 9).
		Assert.True(DefendersHp() <= hp * 0.7 + 9);
		Assert.True(run.Until(() => run.Screen("Camera").Contains("msgLabel  label"), 600));
		// The expected message is chosen by comparing both sides' remaining HP totals.
		string winner = main.attackHeroList.Sum(l => l.Sum(c => c.Data.Hp)) > DefendersHp() ? "攻击方胜利" : "防御方胜利";
		Assert.Contains("msgLabel  label \"" + winner + "\"", run.Screen("Camera"));
	}

	[Fact]
	public void J45_load_test_registers_clients_and_logs_the_count()
	{
		// Registration answers "-1^0^1^ip^port": the account has no character; the client logs in at ip:port and makes one.
		using GameRun run = Scene("TestNet", GameRun.Replies(",\"user_reg@Quaderio\": {\"error\": \"-1^0^1^127.0.0.1^9933\"}, \"127.0.0.1@Meishuihu\": {\"params\": {\"sync_error\": 2}}",
			",\"choose\": {}"));
		string errors = "";
		// Only LogType.Error messages are collected, and the idle check below expects none.
		Application.RegisterLogCallback((text, stack, type) => { if (type == LogType.Error) errors += text; });
		run.Until(() => false, 6);   // no command repeats before a button was clicked
		Assert.Equal("", errors);
		Assert.True(run.Type("TestNet/count", "2"));
		Assert.True(run.Click("TestNet/count/ok"));
		Assert.True(run.Click("TestNet/register"));
		// The log line reports the count of 2 that was entered.
		Assert.True(run.UntilShown("TestNet/log  label \"Log:执行结束人数:2,Register\"", 20), run.Screen("TestNet"));
		var regs = run.Server.Requests.Where(r => r.Cmd == "user_reg").ToList();
		Assert.Equal(2, regs.Count);
		Assert.All(regs, r => Assert.Equal("Quaderio", r.Zone));
		// Each registered user_name is also the name sent by one choose request. Sorting both
		// lists makes the order not matter.
		Assert.Equal(regs.Select(r => r.Params.GetUtfString("user_name")).OrderBy(n => n), run.Server.Requests.Where(r => r.Cmd == "choose").Select(r => r.Params.GetUtfString("name")).OrderBy(n => n));
		// Three of the random actions: load names the action, not the object; the plunder list asks for type 2; the wheel names stage 1_1_1.
		TestAciton action = new TestAciton { Net = Player.Find("TestNet").GetComponent<TestManager>() };
		action.Load();
		Assert.Equal("load", action.Name);
		do
		{
			Assert.True(run.Until(() => action.Net.End, 5));
			// PVPSendList is called until it picks the plunder-list action. Each call waits for
			// End so that only one request is in flight at a time.
			action.PVPSendList();
		} while (action.Name != "劫富济贫列表");
		Assert.True(run.Until(() => action.Net.End, 5));
		Assert.Equal(2, run.Server.Requests.Last(r => r.Cmd == "load_attack_top").Params.GetInt("type"));
		action.TurnSend();
		Assert.True(run.Until(() => run.Sent("Turnplate"), 5));
		Assert.Equal("1_1_1", run.Server.Requests.Single(r => r.Cmd == "Turnplate").Params.GetUtfString("pve_uid"));
		// The pvp button sends fights.
		Assert.True(run.Until(() => action.Net.End, 5));
		Assert.True(run.Click("TestNet/pvp"));
		// At least two fights with enemy_uid, one per registered client.
		Assert.True(run.Until(() => run.Server.Requests.Count(r => r.Cmd == "Battle" && r.Params.ContainsKey("enemy_uid")) >= 2, 5));
		// Random requests: each client sends one game request of its own choosing.
		int sent = run.Server.Requests.Count(r => r.Type == "ext");
		Assert.True(run.Click("TestNet/1"));
		Assert.True(Player.Find("TestNet/1/click").activeSelf);
		Assert.True(run.Click("TestNet/load"));
		// ext requests grow by at least 2, one from each client.
		Assert.True(run.Until(() => run.Server.Requests.Count(r => r.Type == "ext") >= sent + 2, 5));
	}

	[Fact]
	public void J46_maintenance_tool_sends_the_actions()
	{
		using GameRun run = Scene("ServerAction");
		run.Until(() => false, 1);
		Assert.True(run.Click("ServerAction/refresh"));
		Assert.True(run.Click("ServerAction/daemon"));
		Assert.True(run.Until(() => run.Sent("clear_msg") && run.Server.Requests.Count(r => r.Cmd == "clear_msg") == 2, 10));
		var sent = run.Server.Requests.Where(r => r.Cmd == "clear_msg").Select(r => r.Zone + ":" + r.Params.GetInt("action"));
		// Two clear_msg requests go out in order, one to each zone, carrying action 0 then action
		// 1.
		Assert.Equal(new[] { "Meishuihu:0", "Meishuihu1:1" }, sent);
	}

	[Fact]
	public void J47_test_pages_hire_test_counts_and_system_test()
	{
		// A hero row's id is 10 plus its hero id, so hero 4 becomes row 14.
		string hero(int id) => "{\"id\": " + (10 + id) + ", \"user_id\": 1, \"hero_id\": " + id + ", \"level\": 1}";
		using GameRun run = GameRun.ToMainScene(GameRun.Replies(commands: ",\"hire_test\": {\"silver_count\": 400, \"gold_count\": 7, \"all_result\": ["
			+ hero(1) + ", " + hero(2) + ", " + hero(4) + ", " + hero(6) + "]}, \"systemtest\": {}"));
		Player.LoadScene("TestPages");
		const string P = "Camera/Panel_contents/HireTestPage/", S = "Camera/Panel_contents/SystemTest";
		Assert.True(run.Type(P + "silver", "lots"));
		Assert.True(run.Click(P + "play"));
		// Non-numeric silver is refused on the page with a message, before anything is sent.
		Assert.Contains("labels[5]  label \"请输入数字！\"", run.Screen(P.TrimEnd('/')));
		Assert.True(run.Click(P + "refresh"));
		Assert.Contains("condition  popup \"银锭花光\"", run.Screen(P.TrimEnd('/')));
		Assert.True(run.Click(P + "condition"));   // the next condition: gold spent
		Assert.True(run.Type(P + "silver", "1000"));
		Assert.True(run.Type(P + "gold", "50"));
		Assert.True(run.Click(P + "play"));
		Assert.True(run.UntilShown("labels[5]  label \"返回结果成功！\"", 5));
		string page = run.Screen(P.TrimEnd('/'));
		// The silver field takes the reply's silver_count, 400, in place of the 1000 that was
		// typed.
		Assert.Contains("silver  input \"400\"", page);
		Assert.Contains("labels[1]  label \"1\"", page);
		Assert.Contains("labels[2]  label \"2\"", page);
		Assert.Contains("labels[3]  label \"1\"", page);
		GameServer.Server.Request hire = run.Server.Requests.Single(r => r.Cmd == "hire_test");
		Assert.Equal(1000, hire.Params.GetInt("silver_count"));
		// The click moved the condition to index 1, and the typed 1000 is sent as silver_count.
		Assert.Equal(1, hire.Params.GetInt("condition"));

		// The system test sends its text with the faction id, which must be a number.
		Assert.True(run.Type(S + "/content", "hello"));
		Assert.True(run.Click(S));
		// With the faction field empty, nothing is sent.
		Assert.False(run.Sent("systemtest"));
		Assert.True(run.Type(S + "/faction", "3"));
		Assert.True(run.Click(S));
		Assert.True(run.Until(() => run.Sent("systemtest"), 3));
		GameServer.Server.Request test = run.Server.Requests.Single(r => r.Cmd == "systemtest");
		Assert.Equal("hello", test.Params.GetUtfString("content"));
		// Both typed values reach the request, with the faction id parsed as the number 3.
		Assert.Equal(3, test.Params.GetInt("faction_id"));
	}

	[Fact]
	public void J48_web_view_cube_calls_the_web_view_on_hitting_the_target()
	{
		using GameRun run = Scene("UniWebViewCube");
		UniWebDemo web = Player.Find("WebView").GetComponent<UniWebDemo>();
		run.Until(() => false, 0.2f);
		// After 0.2 seconds, the demo has recorded exactly one alert, whose value is true.
		Assert.Equal(new[] { true }, web.alerts.Select(a => a.Value));
	}
}
