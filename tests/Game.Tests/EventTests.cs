// J34, J38, J42-J48: the event page, guild battle and totems, tutorials, the test scenes and tools.
using System.Linq;
using UnityEngine;
using Xunit;

public class EventTests
{
	// A scene of the list opened after the start, as the host's "scene NAME" does.
	static GameRun Scene(string name, string replies = null)
	{
		GameRun run = GameRun.Start(replies ?? GameRun.Replies());
		Player.LoadScene(name);
		return run;
	}
	static int Shown(string path, string under) => Player.Print(under).Split('\n').Count(l => System.Text.RegularExpressions.Regex.IsMatch(l, path));

	const string Page = "Camera/MainUIPanel/EventPage/";
	const string Sale = Page + "Centre/sale(Clone)/";

	[Fact]
	public void J34_auction_bid_and_hope_hero_vote()
	{
		using GameRun run = GameRun.ToMainScene(GameRun.Replies(commands:
			",\"get_auction\": {\"top10\": 0, \"hero_id\": 2, \"maxgold\": 300, \"mygold\": 0, \"user_name\": \"Rival\", \"endtime\": 2000000000, \"server_t\": 1900000000},"
			+ "\"auction\": {\"top10\": 1, \"maxgold\": 400, \"mygold\": 100, \"user_name\": \"player1\"},"
			+ "\"gethopehero\": {\"heros\": [{\"hero_name\": \"hero_name_1\", \"hope_value\": 5}, {\"hero_name\": \"hero_name_2\", \"hope_value\": 3}]},"
			+ "\"sethopehero\": {\"heros\": [{\"hero_name\": \"hero_name_2\", \"hope_value\": 4}, {\"hero_name\": \"hero_name_1\", \"hope_value\": 5}], \"last_setauction_time\": 2000000000}"));
		Assert.True(run.Click("Camera/MainUIPanel/MainPage/buttons[15]"));
		Assert.True(run.UntilShown("Child/0/name  label \"Rival\"", 5), run.Screen(Page));
		string sale = run.Screen(Sale + "hero/Card");
		Assert.Contains("Child/1/numb  label \"300\"", sale);
		Assert.Contains("card_top/name_2  label \"Zhao Feng\"", sale);

		Assert.True(run.Click(Sale + "sale/gold_500"));
		Assert.False(run.Sent("auction"));
		Assert.True(run.Click(Sale + "sale/gold_100"));
		Assert.True(run.UntilShown("Child/0/name  label \"player1\"", 5));
		Assert.Equal(100, run.Server.Requests.Single(r => r.Cmd == "auction").Params.GetInt("increment"));
		Assert.Equal(0, GlobalData.userInfo.gold_count);

		// The vote button counts the day from the server's time (now in sync_time): back to the auction tab, one vote a day.
		Assert.True(run.Click(Sale + "hero/VoteButton/Button"));
		Assert.True(run.UntilShown("Vote/name_2  label \"Lan Wei\"", 5));
		Assert.Contains("VoteButton/disable", run.Screen(Sale + "votePage"));
		Assert.True(run.Click(Page + "mBtnList"));
		Assert.True(run.Click(Page + "mBtnList[1]"));
		Assert.True(run.Until(() => run.Server.Requests.Count(r => r.Cmd == "get_auction") == 2, 5));
		Assert.True(run.Click(Sale + "hero/VoteButton/Button"));
		Assert.True(run.Click(Sale + "votePage/centre/Vote/head/uigrid/2"));
		Assert.Contains("Vote/name_2  label \"Zhao Feng\"", run.Screen(Sale + "votePage"));
		Assert.True(run.Click(Sale + "votePage/centre/Vote/buttons/VoteButton/normal"));
		Assert.True(run.UntilShown("VoteButton/disable", 5));
		Assert.Equal("hero_name_2", run.Server.Requests.Single(r => r.Cmd == "sethopehero").Params.GetUtfString("hero_name"));
		Assert.Equal(2000000000, GlobalData.userInfo.last_setauction_time);
	}
	const string Slot = Page + "Centre/itemturntable(Clone)/";
	const string UserInfo = "{\"id\": 1, \"user_name\": \"player1\", \"level\": 1, \"gold_count\": 100, \"silver_count\": 5000, \"complete_tutorial\": 8}";

	[Fact]
	public void J34_slot_machine_spends_a_key_and_shows_the_prize()
	{
		string replies = GameRun.Replies(commands: ",\"slotmachine\": {\"resultindex\": 1, \"userinfo\": " + UserInfo
			+ ", \"newitem\": {\"id\": 9, \"user_id\": 1, \"item_id\": 2, \"num\": 1, \"name\": \"Drum\"}}")
			.Replace("\"friendsCount\": 0,", "\"friendsCount\": 0, \"userbag\": {\"id\": {\"$int[]\": [5]}, \"user_id\": {\"$int[]\": [1]}, \"item_id\": {\"$int[]\": [10]}, \"num\": {\"$int[]\": [1]}},");
		using GameRun run = GameRun.ToMainScene(replies);
		Assert.True(run.Click("Camera/MainUIPanel/MainPage/buttons[15]"));
		Assert.True(run.Click(Page + "mBtnList"));
		Assert.Contains("content_1/Button/bronze_key/Label_1  label \"1\"", run.Screen(Slot + "center"));
		Assert.Contains("scrollview/uigrid/2  sprite \"item_drum\"", run.Screen(Slot + "center/content_1"));
		Assert.True(run.Click(Slot + "center/content_1/Button"));
		Assert.True(run.UntilShown("labels/1  label \"恭喜!获得奖励:Drum*1\"", 15));
		Assert.Contains("Item/word/label  label \"x1\"", run.Screen(Slot + "Item"));
		Assert.Contains("content_1/Button/bronze_key/Label_1  label \"0\"", run.Screen(Slot + "center"));
		Assert.Equal(1, run.Server.Requests.Single(r => r.Cmd == "slotmachine").Params.GetInt("id"));
		Assert.Equal(new[] { 2 }, GlobalData.userBagList.Select(b => b.item_id));

		// No key left: a tip, and nothing sent.
		Assert.True(run.Click(Slot + "center/content_1/Button"));
		Assert.True(Player.Find("SmallUI/tipBox").activeSelf);
		Assert.Single(run.Server.Requests, r => r.Cmd == "slotmachine");
	}

	static void log(string s) => System.IO.File.AppendAllText("/tmp/evlog.txt", s + "\n----\n");

	[Fact]
	public void J43_test_battle_plays_to_the_end_and_replays()
	{
		using GameRun run = Scene("BattleTest");
		Assert.True(run.Until(() => Shown(@"^BattleMain/Card/\d/\d/Hp  label", "BattleMain") == 10, 1));
		Assert.True(run.Click("BattleMain/Start"));
		Assert.Contains("Round  label \"1/30\"", run.Screen("BattleMain"));
		Assert.True(run.Until(() => Player.Find("BattleMain/PlayBack").activeSelf, 100));
		// The attackers (columns 3-5) strike the defenders of their row until one side is gone or round 30 ends.
		Assert.True(run.Until(() => Shown(@"^BattleMain/Card/\d/[012]$", "BattleMain") == 0 || run.Screen("BattleMain/Round").Contains("\"30/30\""), 3));
		Assert.True(run.Click("BattleMain/PlayBack"));
		Assert.Equal(10, Shown(@"^BattleMain/Card/\d/\d/Hp  label", "BattleMain"));
		Assert.True(run.Click("BattleMain/Skip"));
		Assert.True(run.Until(() => Player.Find("BattleMain/PlayBack").activeSelf, 10));
		Assert.Contains("Round  label \"1/30\"", run.Screen("BattleMain"));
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
		Assert.Equal(new[] { "Meishuihu:0", "Meishuihu1:1" }, sent);
	}

	[Fact]
	public void J48_web_view_cube_calls_the_web_view_on_hitting_the_target()
	{
		using GameRun run = Scene("UniWebViewCube");
		UniWebDemo web = Player.Find("WebView").GetComponent<UniWebDemo>();
		run.Until(() => false, 0.2f);
		Assert.Equal(new[] { true }, web.alerts.Select(a => a.Value));
	}
}
