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
