// J17, J18, J27-J29, J31-J33, J35: estate, raids, stages, battle playback, PvP, melee, ladder, sworn heroes, world boss.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class BattleTests
{
	/// <summary>
	/// Root of the battle view. The tests reach its victory, fail, revive, compare and skip panels
	/// below it and press their numbered children, such as victory/3 to leave a won result.
	/// </summary>
	const string Fight = "Camera/Battle/mCamera";

	// A fight reply: player1's hero 1 against hero 2 over two rounds, 20 + 30 silver dropped; extra: more ",\"key\": value" entries.
	internal static string Battle(int result, string extra = "") => "{\"Result\": " + result + ", \"a_potency\": {\"$int[]\": [500]}, \"d_potency\": {\"$int[]\": [300]},"
		+ " \"Attack_List\": {\"id\": {\"$int[]\": [1]}, \"hero_id\": {\"$int[]\": [1]}, \"level\": {\"$int[]\": [5]}},"
		+ " \"Defend_List\": {\"id\": {\"$int[]\": [9]}, \"hero_id\": {\"$int[]\": [2]}, \"level\": {\"$int[]\": [3]}},"
		+ " \"BattleList\": {\"type\": {\"$int[]\": [0, 0]}, \"attack_potency\": {\"$int[]\": [450, 400]}, \"defend_potency\": {\"$int[]\": [150, 0]},"
		+ " \"silver_count\": {\"$int[]\": [20, 30]}}" + extra + "}";

	/// <summary>
	/// Battle() answers the fights in these tests. Result 1 leads to the victory panel and 0 to the
	/// fail or revive panel. Its two rounds take the defender's potency from 300 to 150 and then 0,
	/// while the attacker's falls from 500 to 450 and 400.
	/// </summary>
	[Fact]
	public void J31_melee_stats_ranking_and_an_attack()
	{
		using GameRun run = GameRun.ToMainScene(GameRun.Replies(commands:
			",\"getmelee\": [{\"time\": 3600, \"atk_top\": 3, \"def_top\": 0, \"mAtk\": {\"apply_times\": 2, \"value\": 40, \"atk_times\": 5}},"
			+ " {\"time\": 3500, \"atk_top\": 2, \"def_top\": 0, \"mAtk\": {\"apply_times\": 3, \"value\": 55, \"atk_times\": 6}}],"
			+ "\"getmeleerank\": {\"atk_top\": 3, \"def_top\": 0, \"mAtk\": {\"value\": 40}, \"next\": \"21:00\", \"TopAtk\": [{\"user_name\": \"Wolf\", \"atk_times\": 9, \"value\": 90}]},"
			+ "\"battlemelee\": " + Battle(1, ",\"userinfo\": {\"silver_count\": 5050, \"wheat_count\": 50, \"shiqi_count\": 50}")));
		// Main-page button 23 opens the melee page. getmelee is given as a list, which the test
		// expects to be answered in turn: the first entry on opening, the second after the fight.
		Assert.True(run.Click("Camera/Panel_contents/MainPage/buttons/23"));
		// The attack score shows mAtk.value 40 of the first getmelee entry. UntilShown keeps
		// checking the screen for up to 3 seconds.
		Assert.True(run.UntilShown("GongJiJiFen  label \"40\"", 3), run.Screen("Camera/Panel_contents"));
		// The 2 of 2/5 is that entry's apply_times.
		Assert.Contains("GongJiCanZhanNum  label \"2/5\"", run.Screen("Camera/Panel_contents/MeleePage"));
		// def_top 0 gives a defence rank of 0.
		Assert.Contains("FangYuPaiMing  label \"0\"", run.Screen("Camera/Panel_contents/MeleePage"));

		Assert.True(run.Click("Camera/Panel_contents/MeleePage/mLookRank"));
		Assert.True(run.UntilShown("uigrid_atk/0/mNiChen  label \"Wolf\"", 3));
		// The own-rank label shows 3, the atk_top carried by getmeleerank. Row 0 of the attack
		// grid takes the single TopAtk entry.
		Assert.Contains("mRankContent/WoDePaiMing  label \"3\"", run.Screen());

		Assert.True(run.Click("Camera/Panel_contents/MeleePage/mRankContent/mRankBack"));
		Assert.True(run.Click("Camera/Panel_contents/MeleePage/buttom_attack"));
		// Find can give null while the battle view is not built yet, hence the ?. with == true.
		// The playback gets up to 30 seconds to reach the victory panel.
		Assert.True(run.Until(() => Player.Find(Fight + "/victory")?.activeInHierarchy == true, 30));
		// Last picks the most recent battlemelee request, which must carry type 0.
		Assert.Equal(0, run.Server.Requests.Last(r => r.Cmd == "battlemelee").Params.GetInt("type"));
		Assert.True(run.Click(Fight + "/victory/3"));
		// After leaving the result, the page shows apply_times 3 from the second getmelee entry.
		Assert.True(run.UntilShown("GongJiCanZhanNum  label \"3/5\"", 3));
		// 5050 is the silver_count of the userinfo sent inside the battlemelee reply.
		Assert.Equal(5050, GlobalData.userInfo.silver_count);
	}

	/// <summary>
	/// Userinfo shared by the world-boss replies. The buy reply uses a copy whose Replace turns
	/// gold 100 into 80, since gold is the only "100" in this text.
	/// </summary>
	const string BossUser = "\"userinfo\": {\"id\": 1, \"user_name\": \"player1\", \"level\": 1, \"gold_count\": 100, \"silver_count\": 5000, \"complete_tutorial\": 8, \"cur_line_up\": 1}";
	/// <summary>
	/// Boss state shared by getworldboss and BattleBoss. hpvalue 0.75 shows as 75% and UserList
	/// holds a single ranked player. BattleBoss uses a copy with 0.75 replaced by 0.7.
	/// </summary>
	const string Boss = "\"costgold\": 20, \"hpvalue\": {\"$float\": 0.75}, \"herolist\": [{\"hero_name\": \"hero_name_5\", \"hero_id\": 5}], \"rank\": 2, \"be_dps\": {\"$long\": 1200},"
		+ " \"division\": 0, \"UserList\": {\"user_name\": {\"$utf[]\": [\"Wolf\"]}, \"be_dps\": {\"$long[]\": [3000]}}, " + BossUser;

	[Fact]
	public void J35_world_boss_hp_ranking_fight_and_bought_attempts()
	{
		using GameRun run = GameRun.ToMainScene(GameRun.Replies(commands: ",\"getworldboss\": {\"describe\": \"The boss is awake.\", \"times\": 1, " + Boss + "},"
			+ "\"BattleBoss\": " + Battle(0, ", \"times\": 5, " + Boss.Replace("0.75", "0.7")) + ", \"buyworldbosstimes\": {\"costgold\": 40, \"times\": 3, " + BossUser.Replace("100", "80") + "}"));
		// Main-page button 8 opens the world-boss entry page, whose mBtn leads to the boss page
		// itself.
		Assert.True(run.Click("Camera/Panel_contents/MainPage/buttons/8"));
		Assert.True(run.UntilShown("mInfo  label \"The boss is awake.\"", 3));
		Assert.True(run.Click("Camera/Panel_contents/WorldBossMain/mBtn"));
		string page = run.Screen("Camera/Panel_contents/WorldBossPage");
		Assert.Contains("mUILabel  label \"75%\"", page);
		// The herolist's hero_name_5 appears as Yun Xia in mNickName.
		Assert.Contains("mNickName  label \"Yun Xia\"", page);
		Assert.Contains("uigrid/0/name  label \"Wolf\"", page);
		// UserList has only Wolf, so ranking row 1 is filled with the ?????? placeholder.
		Assert.Contains("uigrid/1/hurt  label \"??????\"", page);
		// Attempts left are 5 minus the reply's times. That gives 5 - 1 = 4 here, 5 - 5 = 0 after
		// the fight and 5 - 3 = 2 after buying.
		Assert.Contains("mBattle_num  label \"4\"", page);
		Assert.True(Player.Find("Camera/Panel_UI/Functions").activeSelf);   // the bottom menu leads away

		// The fight uses the last attempt (5 of 5): the page then offers to buy attempts for the reply's gold.
		Assert.True(run.Click("Camera/Panel_contents/WorldBossPage/mBattle"));
		// Battle(0) makes this fight a loss, so the fail panel opens.
		Assert.True(run.Until(() => Player.Find(Fight + "/fail")?.activeInHierarchy == true, 30));
		Assert.True(run.Click(Fight + "/fail/2"));   // the line-up comparison, the loss's icon, and back to the defeat panel
		// The trailing newline matches only when nothing follows the icon's path on its screen
		// line.
		Assert.Contains("compare/mIcon[1]\n", run.Screen(Fight + "/compare"));
		Assert.True(run.Click(Fight + "/compare/2"));
		// compare/2 closes the comparison again.
		Assert.False(Player.Find(Fight + "/compare").activeSelf);
		Assert.True(run.Click(Fight + "/fail/3"));
		// 70% is BattleBoss's hpvalue 0.7, shown once fail/3 has left the result.
		Assert.True(run.UntilShown("mUILabel  label \"70%\"", 3));
		// With times 5 none are left, and the fight button hides.
		Assert.False(Player.Find("Camera/Panel_contents/WorldBossPage/mBattle").activeSelf);
		Assert.Contains("mBattle_num  label \"0\"", run.Screen("Camera/Panel_contents/WorldBossPage"));
		Assert.True(run.Click("Camera/Panel_contents/WorldBossPage/mBuyNum"));
		// The price 20 is the costgold carried by the boss replies. The 40 in buyworldbosstimes
		// arrives only after sure is pressed.
		Assert.Contains("num  label \"20\"", run.Screen("SmallUI/tipBox"));
		Assert.True(run.Click("SmallUI/tipBox/sure"));
		// The buy reply's times 3 leaves 2 attempts.
		Assert.True(run.UntilShown("mBattle_num  label \"2\"", 3));
		// Gold 80 comes from the buy reply's userinfo.
		Assert.Equal(80, GlobalData.userInfo.gold_count);
	}

	[Fact]
	public void J33_sworn_hero_fight_raises_affinity_then_exchange()
	{
		// Sworn-hero page, cloned into the event page's centre when tab mBtnList[3] is chosen.
		const string Yjls = "Camera/Panel_contents/EventPage/Centre/YjlsPage(Clone)";
		using GameRun run = GameRun.ToMainScene(GameRun.Replies(commands: ",\"getsworn\": {\"time\": 300, \"times\": 3, \"1st\": \"Wolf\","
			+ " \"user_sworn\": [{\"hero_id\": 4, \"value\": 90, \"exchange_times\": 0}, {\"hero_id\": 6, \"value\": 120, \"exchange_times\": 1}, {\"hero_id\": 2, \"value\": 0, \"exchange_times\": 3}]},"
			+ "\"battlesworn\": " + Battle(1, ", \"times\": 2") + ", \"exchangesworn\": {\"heroobj\": {\"id\": 7, \"user_id\": 1, \"hero_id\": 4, \"level\": 1}}"));
		// Main-page button 15 opens the event page, and its tab at index 3 loads getsworn.
		Assert.True(run.Click("Camera/Panel_contents/MainPage/buttons/15"));
		Assert.True(run.Click("Camera/Panel_contents/EventPage/mBtnList[3]"));
		// 90/100 is the first user_sworn hero's value 90 against a cap of 100.
		Assert.True(run.UntilShown("mExpLable  label \"90/100\"", 3));
		string page = run.Screen(Yjls);
		// The rows follow user_sworn order: hero 4 appears as Shi Hu in row 0 and hero 6 as Old Ma
		// in row 1.
		Assert.Contains("mCGWrapContent/0/mName  label \"Shi Hu\"", page);
		Assert.Contains("mCGWrapContent/1/mName  label \"Old Ma\"", page);
		// The leader's name comes from the reply's "1st" field.
		Assert.Contains("mUser_name  label \"Wolf\"", page);
		// Here times 3 is shown directly as 3/5, and the battlesworn reply's times 2 later gives
		// 2/5.
		Assert.Contains("mBattle_num  label \"3/5\"", page);
		// Exchange stays hidden while the value is below the cap.
		Assert.False(Player.Find(Yjls + "/mExchange").activeSelf);
		// time 300 starts a five-minute countdown. Matching only the 00:04:5 prefix accepts any
		// second from 50 to 59.
		Assert.True(run.UntilShown("mTime  label \"00:04:5", 2));   // the refill countdown runs

		Assert.True(run.Click(Yjls + "/mBattle"));
		Assert.True(run.Until(() => Player.Find(Fight + "/victory")?.activeInHierarchy == true, 30));
		// The fight targets hero_id 4, the hero of row 0.
		Assert.Equal(4, run.Server.Requests.Last(r => r.Cmd == "battlesworn").Params.GetInt("hero_id"));
		Assert.True(run.Click(Fight + "/victory/3"));
		// The battlesworn reply carries no value, yet the label reads 100/100 after the win and
		// the exchange button can then be pressed.
		Assert.True(run.UntilShown("mExpLable  label \"100/100\"", 3));
		Assert.Contains("mBattle_num  label \"2/5\"", run.Screen(Yjls));
		Assert.True(run.Click(Yjls + "/mExchange"));
		// After the exchange the label reads 0/150.
		Assert.True(run.UntilShown("mExpLable  label \"0/150\"", 3));
		// Hero record 7 from the exchangesworn heroobj joins the user's hero list.
		Assert.Contains(GlobalData.UserHeroList, h => h.id == 7);
		// The refill fills the attempts to 5/5, and with none due the countdown hides.
		Player.RealSleepMs = 0;
		// Waiting 301 passes the countdown's 300 by one.
		Player.Wait(301);
		Assert.Contains("mBattle_num  label \"5/5\"", run.Screen(Yjls));
		Assert.False(Player.Find(Yjls + "/mTimeObj").activeSelf);
		// The third hero, reached by dragging, has used its three exchanges: the fight button shows disabled.
		Player.Find(Yjls + "/mScrollView").GetComponent<UIScrollView>().MoveRelative(new Vector3(-200, 0, 0));
		Assert.True(run.Until(() => Player.Find(Yjls + "/mBattle_dis").activeSelf, 1));
	}

	[Fact]
	public void J29_siege_menu_opponents_fight_and_leaderboard()
	{
		// Siege page, opened from the PvP menu's first entry.
		const string Page = "Camera/Panel_contents/PvpAttackItemUI";
		using GameRun run = GameRun.ToMainScene(GameRun.Replies(commands: ",\"load_attack_top\": {\"time\": 0, \"exploits\": 120, \"attack_top\": 8, \"item_list\": ["
			+ "{\"id\": 21, \"user_name\": \"Wolf\", \"level\": 6, \"attack_top\": 5, \"attack_count\": 0}, {\"id\": 22, \"user_name\": \"Hawk\", \"level\": 4, \"attack_top\": 7, \"attack_count\": 5}],"
			+ " \"hero_list\": {\"id\": {\"$int[]\": [31]}, \"user_id\": {\"$int[]\": [21]}, \"hero_id\": {\"$int[]\": [4]}}},"
			+ "\"load_top\": {\"attack_top\": 8, \"item_list\": [{\"user_name\": \"Wolf\", \"exploits\": 400}]},"
			+ "\"Battle\": " + Battle(1, ", \"userinfo\": {\"wheat_count\": 50, \"shiqi_count\": 45, \"exp\": 40}")));
		// Bottom-menu button_3 opens the PvP menu.
		Assert.True(run.Click("Camera/Panel_UI/Functions/Functions/ScrollView/UIGrid/button_3"));
		string menu = run.Screen("Camera/Panel_contents/PvpUI/Top/uigrid");
		// Entry 0's normal state carries the Siege label. Entry 4 shows its disabled state with
		// the level it opens at.
		Assert.Contains("0/normal/use/label  label \"Siege\"", menu);
		Assert.Contains("4/disable/function/label  label \"Opens at level 8\"", menu);
		Assert.True(run.Click("Camera/Panel_contents/PvpUI/Top/uigrid/0/normal"));
		// Rows follow item_list: Wolf in row 0, Hawk in row 1.
		Assert.True(run.UntilShown("uigrid/0/title/name  label \"Wolf\"", 3));
		string rows = run.Screen(Page);
		// The label named user_attack_top shows the reply's exploits 120, not its attack_top 8.
		Assert.Contains("user_attack_top  label \"120\"", rows);
		// hero_list links hero record 31 to user 21, Wolf, so row 0 shows portrait hero_4.
		Assert.Contains("uigrid/0/heros/0/portrait  sprite \"hero_4\"", rows);
		Assert.Contains("uigrid/1/Button  disabled", rows);   // attacked as often as prisalio_pvp allows

		Assert.True(run.Click(Page + "/uigrid/0/Button"));
		Assert.True(run.Until(() => Player.Find(Fight + "/victory")?.activeInHierarchy == true, 30));
		// Params holds the values the client sent with the recorded request.
		GameServer.Server.Request fight = run.Server.Requests.Last(r => r.Cmd == "Battle");
		// enemy_uid 21 is Wolf's id from item_list.
		Assert.Equal(21, fight.Params.GetInt("enemy_uid"));
		// The siege fight goes out with attack_type 1.
		Assert.Equal(1, fight.Params.GetInt("attack_type"));
		Assert.Equal(45, GlobalData.userInfo.shiqi_count);   // the siege costs 5 morale
		Assert.True(run.Click(Fight + "/victory/3"));
		// Leaving the won result asks for the list again, so load_attack_top has gone out twice.
		Assert.True(run.Until(() => run.Server.Requests.Count(r => r.Cmd == "load_attack_top") == 2, 3));

		// Child 2 of the page opens the leaderboard filled from load_top.
		Assert.True(run.Click(Page + "/2"));
		Assert.True(run.UntilShown("mPvpRank/uigrid/0/name  label \"Wolf\"", 3));
		// count shows the entry's exploits 400.
		Assert.Contains("mPvpRank/uigrid/0/count  label \"400\"", run.Screen(Page));
	}

	[Fact]
	public void J27_stage_fight_lost_revived_and_won()
	{
		// Row n holds stage item n + 1. Row 1 is 1-1-2 here, and row 2 sends 1_1_3 in the wheel
		// test.
		const string Stages = "Camera/Panel_contents/PveItemUI/centre/1/uigrid1";
		using GameRun run = GameRun.ToMainScene(GameRun.Replies(commands: ",\"load\": {\"userinfo\": {\"id\": 1, \"user_name\": \"player1\", \"level\": 5, \"gold_count\": 100,"
			+ " \"silver_count\": 5000, \"wheat_count\": 50, \"shiqi_count\": 50, \"complete_tutorial\": 8, \"cur_line_up\": 1, \"max_pve_principal_id\": 1, \"max_pve_section_id\": 1},"
			+ " \"userpve\": {\"id\": {\"$int[]\": [1]}, \"pve_principal_id\": {\"$int[]\": [1]}, \"pve_section_id\": {\"$int[]\": [1]}, \"pve_item_id\": {\"$int[]\": [2]},"
			+ " \"state\": {\"$int[]\": [1]}, \"remain_attack_count\": {\"$int[]\": [3]}}, \"friendsCount\": 0, \"index\": 0,"
			+ " \"userhero\": {\"id\": {\"$int[]\": [1]}, \"user_id\": {\"$int[]\": [1]}, \"hero_id\": {\"$int[]\": [1]}, \"level\": {\"$int[]\": [3]}, \"type\": {\"$int[]\": [1]}, \"battle_order_1\": {\"$int[]\": [1]}}},"
			+ "\"Battle\": [" + Battle(0) + ", " + Battle(1, ", \"DefendIndex\": 0, \"defend_potency_end\": 300, \"remain_attack_count\": 2") + "]"));
		// Bottom-menu button_4 opens the campaign, and entry 0 of the hero scroll grid opens the
		// stage list.
		Assert.True(run.Click("Camera/Panel_UI/Functions/Functions/ScrollView/UIGrid/button_4"));
		Assert.True(run.Click("Camera/Panel_contents/PveUI/Heros/heros/scrollview/uigrid/0"));
		string rows = run.Screen(Stages);
		Assert.Contains("1/title/Label_2  label \"Stage 1-1-2\"", rows);
		// Row 1's first award shows 200.
		Assert.Contains("1/award/award_1/Label  label \"200\"", rows);
		Assert.Contains("2/Button_fight  disabled", rows);   // the next stage stays locked

		Assert.True(run.Click(Stages + "/1/Button_fight"));
		// The first Battle reply, Result 0, ends on the revive panel rather than fail.
		Assert.True(run.Until(() => Player.Find(Fight + "/revive")?.activeInHierarchy == true, 30));
		// pve_uid joins the principal, section and item ids with underscores: 1, 1 and 2 give
		// 1_1_2.
		Assert.Equal("1_1_2", run.Server.Requests.Last(r => r.Cmd == "Battle").Params.GetUtfString("pve_uid"));
		// The 50 is the 20 + 30 silver_count of Battle()'s two rounds.
		Assert.Contains("revive/m_Label  label \"250\"", run.Screen(Fight));   // stage silver 200 + 50 picked up

		// revive/1 fights again, now answered by the second Battle reply, a win.
		Assert.True(run.Click(Fight + "/revive/1"));
		Assert.True(run.Until(() => Player.Find(Fight + "/victory")?.activeInHierarchy == true, 30), run.Screen("Camera/Battle") + run.Screen("SmallUI"));
		// The revive goes out with resurrection_type 1.
		Assert.Equal(1, run.Server.Requests.Last(r => r.Cmd == "Battle").Params.GetInt("resurrection_type"));
		Assert.Equal(1, GlobalData.userInfo.free_revive_count);
		Assert.True(run.Click(Fight + "/victory/3"));
		// The win opens the next section of the chapter and the view moves on to it.
		Assert.True(run.UntilShown("uigrid2/0/Button_fight/Nor/Label  label \"Fight\"", 3));
		// Label_1 of row 1 shows the reply's remain_attack_count 2, one below the 3 it started
		// with.
		Assert.Equal("2", Player.Find(Stages + "/1/time/Label_1").GetComponent<UILabel>().text);
		// max_pve_section_id rises from 1 to 2.
		Assert.Equal(2, GlobalData.userInfo.max_pve_section_id);
	}

	[Fact]
	public void J28_rounds_skip_replay_level_up_and_a_refused_fight()
	{
		using GameRun run = GameRun.ToMainScene(GameRun.Replies(commands: ",\"getmelee\": {\"time\": 3600, \"atk_top\": 0, \"def_top\": 0},"
			+ "\"battlemelee\": [" + Battle(1, ", \"item_name\": \"Wolf\", \"newUserLv\": 2, \"userinfo\": {\"exp\": 130, \"wheat_count\": 50, \"shiqi_count\": 50}") + ", {\"sync_error\": 25}]"));
		// battlemelee answers first with a win carrying newUserLv 2, then with sync_error 25, the
		// refusal at the end.
		Assert.True(run.Click("Camera/Panel_contents/MainPage/buttons/23"));
		Assert.True(run.Click("Camera/Panel_contents/MeleePage/buttom_attack"));
		// Playback shows player1 on the attacker's side, and the test waits up to 5 seconds for
		// it.
		Assert.True(run.UntilShown("mAttackUI/PlayerName  label \"player1\"", 5));
		// skip is usable while the rounds play.
		Assert.True(Player.Find(Fight + "/skip").GetComponent<UIButton>().isEnabled);
		string view = run.Screen("Camera/Battle");
		// The reply's item_name Wolf becomes the defender's name.
		Assert.Contains("mDefendUI/PlayerName  label \"Wolf\"", view);
		// Defend_List hero_id 2 gives the sprite hero_2.
		Assert.Contains("mDefendUI/HeroUIList/mSprite  sprite \"hero_2\"", view);

		Assert.True(run.Click(Fight + "/skip"));   // straight to the result
		// The victory panel is already up after the click, with no wait.
		Assert.True(Player.Find(Fight + "/victory").activeInHierarchy);
		Assert.True(run.Click(Fight + "/victory/0"));   // replay: the rounds play again, the rewards stay applied once
		// Replay hides the panel at once, and it returns within 30 seconds when the rounds end.
		Assert.False(Player.Find(Fight + "/victory").activeSelf);
		Assert.True(run.Until(() => Player.Find(Fight + "/victory").activeInHierarchy, 30));
		Assert.True(run.Click(Fight + "/victory/2"));   // the line-up comparison: both sides' heroes and totals
		view = run.Screen(Fight + "/compare");
		// The defender's hero 2 appears by name as Zhao Feng.
		Assert.Contains("uigrid/0/defend/info/Label_name  label \"Zhao Feng\"", view);
		// 500 is a_potency, the attacker's total.
		Assert.Contains("mAttackLabel[2]  label \"500\"", view);
		Assert.Contains("mDefendLabel  label \"Wolf\"", view);
		Assert.True(run.Click(Fight + "/compare/2"));
		// Closing the comparison leaves the win style showing.
		Assert.True(Player.Find(Fight + "/victory/mVictoryStyle/m_Win").activeSelf);

		Assert.True(run.Click(Fight + "/victory/3"));
		// newUserLv 2 opens the level-up page right after the result is left.
		Assert.True(Player.Find("UIManager/levelUpPage").activeSelf);
		Assert.Contains("box/lv/Label_1  label \"Lv2\"", run.Screen("UIManager/levelUpPage"));
		// Level 2 comes from newUserLv. The wheat below is 120 although the reply's userinfo says
		// 50.
		Assert.Equal(2, GlobalData.userInfo.level);
		Assert.Equal(120, GlobalData.userInfo.wheat_count);   // refilled to level 2's cap
		Assert.True(run.Click("UIManager/levelUpPage/mBackground_black"));
		// Closing the level-up page returns to the melee page.
		Assert.True(run.Until(() => Player.Find("Camera/Panel_contents/MeleePage")?.activeInHierarchy == true, 3));
		// exp 130 is the reply's userinfo value.
		Assert.Equal(130, GlobalData.userInfo.exp);
		Assert.False(Player.Find(Fight).activeSelf);

		Assert.True(run.Click("Camera/Panel_contents/MeleePage/buttom_attack"));
		// The second battlemelee reply, sync_error 25, shows this toast, and no battle view opens.
		Assert.True(run.UntilShown("label \"No melee fights left today.\"", 3));
		Assert.False(Player.Find(Fight).activeSelf);
		Assert.True(run.Until(() => Player.Find("Camera/UIToast(Clone)") == null, 4));   // the toast fades and goes
	}

	[Fact]
	public void J32_ladder_stars_rank_and_leaderboard()
	{
		// This local const hides the class const of the same name and value inside this test.
		const string Ycls = "Camera/Panel_contents/EventPage/Centre/ycls(Clone)";
		using GameRun run = GameRun.ToMainScene(GameRun.Replies(commands: ",\"Ycls\": {\"rank\": 12, \"time\": 600, \"userinfo\": {\"id\": 1, \"user_name\": \"player1\", \"level\": 1,"
			+ " \"complete_tutorial\": 8, \"cur_line_up\": 1, \"ycls_attack_count\": 5}, \"ycls\": {\"ycls_type\": 2, \"ycls_star\": 7}},"
			+ "\"YclsRank\": {\"division\": 0, \"UserList\": {\"user_name\": {\"$utf[]\": [\"Wolf\", \"player1\"]}, \"ycls_rank\": {\"$int[]\": [1, 2]},"
			+ " \"ycls_sum_star\": {\"$int[]\": [30, 7]}, \"ycls_rank_id_0\": {\"$int[]\": [3, 2]}}}"));
		Assert.True(run.Click("Camera/Panel_contents/MainPage/buttons/15"));
		// Event page tab mBtnList[2] opens the ladder.
		Assert.True(run.Click("Camera/Panel_contents/EventPage/mBtnList[2]"));
		// 7/99 is ycls_star 7.
		Assert.True(run.UntilShown("mStar  label \"7/99\"", 3));
		string page = run.Screen(Ycls);
		// mRank 12 is the Ycls reply's rank.
		Assert.Contains("mRank  label \"12\"", page);
		// 5/5 comes from ycls_attack_count 5.
		Assert.Contains("mNum  label \"5/5\"", page);
		// time 600 is shown as 00:10:00.
		Assert.Contains("mTime  label \"00:10:00\"", page);
		// A refill lowers the count to 4, still above 5 - 2: the countdown runs on to the next one.
		Player.RealSleepMs = 0;
		// Waiting 601 passes the countdown's 600 by one.
		Player.Wait(601);
		Assert.Contains("mNum  label \"4/5\"", run.Screen(Ycls));
		Assert.True(Player.Find(Ycls + "/mTimeObj").activeSelf);

		// Tab 1 opens the leaderboard, loaded by YclsRank.
		Assert.True(run.Click(Ycls + "/mUITabBtnControl/TabBtnList[1]"));
		Assert.True(run.UntilShown("mYclsRank/uigrid/0/name  label \"Wolf\"", 3));
		string rank = run.Screen(Ycls + "/mYclsRank");
		// Row 1 is player1, second in UserList, with ycls_rank 2.
		Assert.Contains("uigrid/1/item_num  label \"2\"", rank);
		Assert.Contains("uigrid/6/name  label \"??????\"", rank);   // padded to the 7 rewarded places
		// The own rank 2 matches player1's ycls_rank in UserList.
		Assert.Contains("mRank  label \"2\"", rank);
		// The leaderboard asks for division 0.
		Assert.Equal(0, run.Server.Requests.Last(r => r.Cmd == "YclsRank").Params.GetInt("division"));
		// Its back button (child 0, wired by the leaderboard on its page) returns to the ladder.
		Assert.True(run.Click(Ycls + "/mYclsRank/0"));
		// Back hides the leaderboard and shows scene 1 again.
		Assert.False(Player.Find(Ycls + "/mYclsRank").activeSelf);
		Assert.True(Player.Find(Ycls + "/scene/1").activeInHierarchy);
	}

	/// <summary>
	/// Tiles ends with a slash so that callers append names such as collect/1 or
	/// uitable/build_qinglong/1. Detail is the building detail inside the page's scroll view.
	/// </summary>
	const string Build = "Camera/Panel_contents/HireBuild/Centre/BuildPage", Detail = Build + "/Centre/content/scrollview/uitable/build_juyi", Tiles = Build + "/Centre/Bulid/";
	const string Skills = "Camera/Panel_contents/SzSkillUI";
	/// <summary>
	/// Read once when the class is first used. Hall sets the production start 7300 seconds, just
	/// over two hours, before it.
	/// </summary>
	static readonly long Now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
	/// <summary>
	/// Ints("id", 1, 2) gives "id": {"$int[]": [1, 2]}, one column of the array form the replies
	/// use.
	/// </summary>
	static string Ints(string key, params long[] v) => "\"" + key + "\": {\"$int[]\": [" + string.Join(", ", v) + "]}";
	// player1 with the estate's buildings (usercottage columns) and a bag of the given items (bag id 100 + item id) and counts.
	static string Estate(string cottages, long[] items, long[] nums, int level = 5, int morale = 50) => ",\"load\": {\"userinfo\": {\"id\": 1, \"user_name\": \"player1\", \"level\": " + level
		+ ", \"gold_count\": 100, \"silver_count\": 5000, \"wheat_count\": 50, \"shiqi_count\": " + morale + ", \"complete_tutorial\": 8, \"cur_line_up\": 1}, \"friendsCount\": 0, \"index\": 0,"
		+ " \"userhire\": {" + Ints("id", 1, 2, 3, 4) + ", " + Ints("grade", 1, 2, 3, 4) + ", " + Ints("is_active", 1, 0, 0, 0) + "},"
		+ " \"userhero\": {" + Ints("id", 1) + ", " + Ints("user_id", 1) + ", " + Ints("hero_id", 1) + ", " + Ints("level", 3) + ", " + Ints("type", 1) + ", " + Ints("battle_order_1", 1) + "},"
		+ " \"usercottage\": {" + cottages + "}, \"userbag\": {" + Ints("id", items.Select(i => 100 + i).ToArray()) + ", " + Ints("item_id", items) + ", " + Ints("num", nums) + "}}";
	// The Azure Hall (type 1, place 1) at the given level with skill 1 (and 2), silver started two hours ago.
	static string Hall(int level, bool twoSkills = false) => Ints("id", 11) + ", " + Ints("type", 1) + ", " + Ints("level", level) + ", " + Ints("exp", 100) + ", "
		+ Ints("cottage_skill_1", 1) + ", " + Ints("cottage_skill_2", twoSkills ? 2 : 0) + ", " + Ints("res_1_start_time", Now - 7300) + ", " + Ints("res_1_num", 50);
	/// <summary>
	/// Four shard item ids. Estate gives each bag record the id 100 + item id, so these sit under
	/// 107, 128, 129 and 130.
	/// </summary>
	static readonly long[] Shards = { 7, 28, 29, 30 };
	/// <summary>
	/// Locks(0) gives a record with all five is_skill_n_lock flags at 0, and Locks(1) sets only
	/// is_skill_1_lock to 1.
	/// </summary>
	static string Locks(int locked) => "{\"id\": 11, " + string.Join(", ", Enumerable.Range(1, 5).Select(i => "\"is_skill_" + i + "_lock\": " + (i == locked ? 1 : 0))) + "}";

	// Waits for the replies, as a player waits for the activity sign to go.
	static bool Idle(GameRun run) => run.Until(() => !Player.Find("SmallUI/activity").activeSelf, 3);

	/// <summary>
	/// Clicks main-page button/5, then the estate tab of the hire and build page.
	/// </summary>
	static void OpenEstate(GameRun run)
	{
		Assert.True(run.Click("Camera/Panel_contents/MainPage/buttons/button/5"));
		Assert.True(run.Click("Camera/Panel_contents/HireBuild/Centre/head/buttons/scrollview/UIGrid/build"));
	}

	[Fact]
	public void J17_estate_production_upgrade_and_collect()
	{
		using GameRun run = GameRun.ToMainScene(GameRun.Replies(commands: Estate(Hall(1), Shards, new long[] { 2, 1, 1, 3 })
			+ ",\"produceres2\": {\"result\": [{\"szid\": 11, \"starttime\": " + (Now - 100) + ", \"resnum\": 250}]}"
			+ ",\"upgrade_building\": {\"sz\": {\"id\": 11, \"type\": 1, \"level\": 2, \"exp\": 0, \"cottage_skill_1\": 1, \"res_1_start_time\": " + (Now - 100) + ", \"res_1_num\": 250}}"
			+ ",\"collect_building_res\": {\"cc\": 1, \"resnum\": 250, \"szid\": 11, \"totalnum\": 250}"));
		OpenEstate(run);
		// Two hours at 110 an hour (skill 1 adds 10%) would make 270: the server's count replaces the estimate.
		Assert.True(run.UntilShown("build_qinglong/1/nature/yield/numb  label \"250\"", 3));
		// produceres2 sends the building ids as an array, which here holds the hall's 11 alone.
		Assert.Equal(11, run.Server.Requests.Single(r => r.Cmd == "produceres2").Params.GetSFSArray("szid").GetInt(0));
		string page = run.Screen(Build);
		Assert.Contains("build_qinglong/1/nature/rate/numb2  label \"10\"", page);
		Assert.Contains("build_liangcang/0/nature/yield/numb  label \"?\"", page);   // the granary is not built
		// The level-1 hall's savings read 2000. After the upgrade to level 2 the detail shows
		// 4000.
		Assert.Contains("totalSaving  label \"2000\"", page);
		// The hall has production to collect, so collect/1 shows while the granary's collect/0
		// stays hidden.
		Assert.True(Player.Find(Tiles + "collect/1").activeSelf);
		Assert.False(Player.Find(Tiles + "collect/0").activeSelf);

		Assert.True(run.Click(Tiles + "uitable/build_qinglong/1"));
		Assert.Contains("lv_bar/Label  label \"25%\"", run.Screen(Detail));   // 100 of the 400 exp to level 2
		Assert.True(run.Click(Detail + "/natureInfo/buttons/buttom_upgrade"));
		Assert.True(run.UntilShown("head/Lv/label  label \"2\"", 3));
		// upgrade_building goes out with id 1, while the hall's record id is 11.
		Assert.Equal(1, run.Server.Requests.Single(r => r.Cmd == "upgrade_building").Params.GetInt("id"));
		string detail = run.Screen(Detail);
		Assert.Contains("head/nature/savings/numb1  label \"4000\"", detail);
		// The bag counts 2, 1, 1, 3 of the four shards drop to 1, 0, 0, 2. Slot d1 shows 1, and d2
		// switches to its disabled look at 0.
		Assert.Contains("uigrid/d1/normal/numb  label \"1\"", detail);
		Assert.Contains("uigrid/d2/disable/numb  label \"0\"", detail);   // one of each of the four shards spent

		// Clicking the detail's head closes it.
		Assert.True(run.Click(Detail + "/head"));
		Assert.True(run.Click(Tiles + "collect/1"));
		// 5000 + the 250 collected = 5250.
		Assert.True(run.Until(() => GlobalData.userInfo.silver_count == 5250, 3));
		// Unlike the upgrade, collect_building_res sends the record id 11.
		Assert.Equal(11, run.Server.Requests.Single(r => r.Cmd == "collect_building_res").Params.GetInt("id"));
		// The collect button hides once the silver is taken.
		Assert.False(Player.Find(Tiles + "collect/1").activeSelf);
	}

	[Fact]
	public void J17_upgrades_refused_at_the_top_level_without_shards_and_by_the_server()
	{
		using GameRun run = GameRun.ToMainScene(GameRun.Replies(commands: Estate(Hall(5), new long[] { 7, 28, 29 }, new long[] { 1, 1, 1 })
			+ ",\"collect_building_res\": {\"sync_error\": 2}"));
		OpenEstate(run);
		Assert.True(run.Click(Tiles + "uitable/build_qinglong/1"));
		Assert.True(run.Click(Detail + "/natureInfo/buttons/buttom_upgrade"));
		// A level-5 hall counts as the highest level, and the refusal comes as a tip box.
		Assert.Contains("message  label \"This building is at its highest level.\"", run.Screen("SmallUI/tipBox"));
		Assert.True(run.Click("SmallUI/tipBox/sure"));
		// The white hall is not built: the button activates it, which takes one of each shard.
		Assert.True(run.Click(Detail + "/head"));
		Assert.True(run.Click(Tiles + "uitable/build_baihu/2"));
		Assert.Contains("buttom_upgrade/button/Label  label \"建筑激活\"", run.Screen(Detail));
		Assert.True(run.Click(Detail + "/natureInfo/buttons/buttom_upgrade"));
		// The bag holds shards 7, 28 and 29 but not 30, so the activation is refused without a
		// request.
		Assert.Contains("message  label \"Not enough exp items to upgrade this building.\"", run.Screen("SmallUI/tipBox"));
		Assert.False(run.Sent("upgrade_building"));

		Assert.True(run.Click("SmallUI/tipBox/sure"));
		Assert.True(run.Click(Detail + "/head"));
		Assert.True(run.Click(Tiles + "collect/1"));
		// sync_error 2 shows this message, and silver stays at 5000.
		Assert.True(run.UntilShown("msgLabel  label \"This building does not exist.\"", 3));
		Assert.Equal(5000, GlobalData.userInfo.silver_count);
	}

	[Fact]
	public void J17_building_skills_locked_switched_and_refused()
	{
		using GameRun run = GameRun.ToMainScene(GameRun.Replies(commands: Estate(Hall(1, true), new long[] { 8 }, new long[] { 1 })
			+ ",\"lock_unlock_sz_skill\": [{\"cottage\": " + Locks(0) + "}, {\"bag\": {\"id\": 108, \"num\": 1, \"temp_num\": 0}, \"cottage\": " + Locks(1) + "}]"
			+ ",\"switch_building_skill\": {\"index\": 2, \"skill_id\": 3, \"userbag\": {" + Ints("id", 108) + ", " + Ints("num", 0) + "}}"));
		// Hall(1, true) gives skills 1 and 2, and item 8 (bag id 108) is the single seal.
		// lock_unlock_sz_skill answers first the reset with Locks(0), then a lock of slot 1 with
		// Locks(1).
		OpenEstate(run);
		Assert.True(run.Click(Tiles + "uitable/build_qinglong/1"));
		Assert.True(run.Click(Detail + "/natureInfo/buttons/buttom_skill"));
		// Opening the page resets the building's locks (slot 0) with the player's skill seal.
		Assert.True(Idle(run));
		GameServer.Server.Request reset = run.Server.Requests.Single(r => r.Cmd == "lock_unlock_sz_skill");
		Assert.True(reset.Params.GetBool("isreset"));
		// bag_id 108 is 100 + item 8.
		Assert.Equal(108, reset.Params.GetInt("bag_id"));
		// Slot 2 shows skill 2 as Guard.
		Assert.Contains("skill_2/skill_name/Label  label \"Guard\"", run.Screen(Skills));
		Assert.Contains("skill_3/Label_2  label \"Skill 3\"", run.Screen(Skills));

		Assert.True(run.Click(Skills + "/skills/skill_1"));
		// The second lock reply, Locks(1), shows the small lock on skill 1.
		Assert.True(run.UntilShown("skill_1/lock_small", 3));
		Assert.Equal(1, run.Server.Requests.Last(r => r.Cmd == "lock_unlock_sz_skill").Params.GetInt("skill_index"));
		Assert.True(run.Click(Skills + "/skills/skill_2"));   // the last unlocked skill
		Assert.True(run.UntilShown("msgLabel  label \"At least one skill must stay unlocked.\"", 1));
		// Refused before sending: the lock requests stay at two.
		Assert.Equal(2, run.Server.Requests.Count(r => r.Cmd == "lock_unlock_sz_skill"));

		Assert.True(run.Click(Skills + "/Centre/requirement/Button_skillchange"));
		// Silver is 4000 right after the click, 1000 below the 5000 it started with.
		Assert.Equal(4000, GlobalData.userInfo.silver_count);
		// The reply puts skill 3 at index 2, so the change shows old sprite sz_skill_2 and new
		// sz_skill_3.
		Assert.True(run.UntilShown("szSkillChange/new  sprite \"sz_skill_3\"", 3));
		Assert.Contains("szSkillChange/old  sprite \"sz_skill_2\"", run.Screen(Skills));
		// The change panel hides within 2 seconds.
		Assert.True(run.Until(() => !Player.Find(Skills + "/szSkillChange").activeSelf, 2));
		// Slot 2 now names skill 3 as Element.
		Assert.Contains("skill_2/skill_name/Label  label \"Element\"", run.Screen(Skills));
		// No skill shows a lock any more.
		Assert.DoesNotContain("lock_small", run.Screen(Skills));
		Assert.True(run.Click(Skills + "/Centre/requirement/Button_skillchange"));   // the seal is spent
		// The switch reply's userbag set the seal's num to 0, so this switch is refused and silver
		// stays at 4000.
		Assert.True(run.UntilShown("msgLabel  label \"Not enough items to switch skills.\"", 1));
		Assert.Equal(4000, GlobalData.userInfo.silver_count);

		Assert.True(run.Click(Skills + "/back"));
		// The build page shows the new skill name too.
		Assert.Contains("buildSkillLabel[1]/skillInfo/name  label \"Element\"", run.Screen(Build));
	}

	const string RobFrags = "Camera/Panel_contents/RobFragsPage";
	/// <summary>
	/// A one-row rob list: Wolf (id 21), with hero record 31 holding hero 4.
	/// </summary>
	const string Raid = ",\"load_rob_frag\": {\"time\": 0, \"item_list\": [{\"id\": 21, \"user_name\": \"Wolf\", \"level\": 6, \"attack_top\": 5}], \"hero_list\": {\"id\": {\"$int[]\": [31]}, \"user_id\": {\"$int[]\": [21]}, \"hero_id\": {\"$int[]\": [4]}}}";

	[Fact]
	public void J18_fragment_raid_from_a_shard_slot_wins_the_shard()
	{
		using GameRun run = GameRun.ToMainScene(GameRun.Replies(commands: Estate(Hall(1), new long[] { 7, 28 }, new long[] { 2, 1 }) + Raid
			+ ",\"Battle\": " + Battle(1, ", \"frag_id\": 28, \"fragobject\": {\"id\": 128, \"item_id\": 28, \"num\": 2}, \"userinfo\": {\"shiqi_count\": 47, \"wheat_count\": 50}")));
		OpenEstate(run);
		Assert.True(run.Click(Tiles + "uitable/build_qinglong/1"));
		// Chip slot d2 opens the raid list for the building's second shard.
		Assert.True(run.Click(Detail + "/basicInfo/chipInfo/uigrid/d2"));
		Assert.True(run.UntilShown("scrollview/uigrid/0/title/name  label \"Wolf\"", 3));
		GameServer.Server.Request load = run.Server.Requests.Single(r => r.Cmd == "load_rob_frag");
		Assert.Equal(2, load.Params.GetInt("frag_id"));   // the second of the building's four shards
		// load_rob_frag also carries type 1.
		Assert.Equal(1, load.Params.GetInt("type"));
		string rows = run.Screen(RobFrags);
		Assert.Contains("title_Location  sprite \"word_gen_chinese\"", rows);
		Assert.Contains("uigrid/0/heros/0/portrait  sprite \"hero_4\"", rows);
		// There is only one row, so uigrid/1 stays hidden.
		Assert.False(Player.Find(RobFrags + "/Centre/boxs/scrollview/uigrid/1").activeSelf);

		Assert.True(run.Click(RobFrags + "/Centre/boxs/scrollview/uigrid/0/Button"));
		// Bag record 128 (shard 28) goes from 1 to 2 through the reply's fragobject.
		Assert.True(run.Until(() => GlobalData.userBagList.Find(b => b.id == 128).num == 2, 30));
		GameServer.Server.Request fight = run.Server.Requests.Single(r => r.Cmd == "Battle");
		// The fight sends frag_id 28, the shard's item id, whereas load_rob_frag sent 2.
		Assert.Equal(28, fight.Params.GetInt("frag_id"));
		Assert.Equal(21, fight.Params.GetInt("enemy_uid"));
		Assert.Contains("ContentList/0/0/Label_1  label \"Fragments\"", run.Screen(Fight + "/victory"));
		Assert.True(run.Click(Fight + "/victory/3"));
		// Refresh asks for the list again.
		Assert.True(run.Click(RobFrags + "/mRefresh"));
		Assert.True(run.Until(() => run.Server.Requests.Count(r => r.Cmd == "load_rob_frag") == 2, 1));
		Assert.Equal(7, run.Server.Requests.Last(r => r.Cmd == "load_rob_frag").Params.GetInt("index"));   // Pvp_Max_Num
		Assert.True(run.Click(RobFrags + "/Centre/Button_back"));
		// Back in the detail, d2 shows the new count 2.
		Assert.Contains("uigrid/d2/normal/numb  label \"2\"", run.Screen(Detail));
	}

	[Fact]
	public void J18_raids_refused_below_level_5_and_without_morale()
	{
		using (GameRun run = GameRun.ToMainScene(GameRun.Replies(commands: Estate(Hall(1), Shards, new long[] { 1, 1, 1, 1 }, level: 4) + Raid)))
		{
			OpenEstate(run);
			Assert.True(run.Click(Tiles + "uitable/build_qinglong/1"));
			Assert.True(run.Click(Detail + "/basicInfo/chipInfo/uigrid/d1"));
			// At level 4 the shard slot shows this tip and sends nothing.
			Assert.Contains("message  label \"Your level is too low for this upgrade.\"", run.Screen("SmallUI/tipBox"));
			Assert.False(run.Sent("load_rob_frag"));
		}
		using (GameRun run = GameRun.ToMainScene(GameRun.Replies(commands: Estate(Hall(1), Shards, new long[] { 1, 1, 1, 1 }, morale: 2) + Raid)))
		{
			OpenEstate(run);
			Assert.True(run.Click(Tiles + "uitable/build_qinglong/1"));
			Assert.True(run.Click(Detail + "/basicInfo/chipInfo/uigrid/d1"));
			Assert.True(run.UntilShown("uigrid/0/title/name  label \"Wolf\"", 3));
			Assert.True(run.Click(RobFrags + "/Centre/boxs/scrollview/uigrid/0/Button"));   // a raid takes 3 morale
			// Morale 2 is short of the 3 a raid takes, so LackOfFoodUI opens instead of a fight.
			Assert.True(Player.Find("Camera/Panel_contents/LackOfFoodUI").activeSelf);
			Assert.False(run.Sent("Battle"));
		}
	}

	/// <summary>
	/// Same rows as Stages in the single-stage test.
	/// </summary>
	const string PveRows = "Camera/Panel_contents/PveItemUI/centre/1/uigrid1";
	// player1 at level 5 in chapter 1: the wheel of 1-1-1 and stage 1-1-2 (no attempts left) done, the wheel of 1-1-3 open; extra: more userinfo.
	static string Chapter(string extra = "") => ",\"load\": {\"userinfo\": {\"id\": 1, \"user_name\": \"player1\", \"level\": 5, \"exp\": 40, \"gold_count\": 100, \"silver_count\": 5000,"
		+ " \"wheat_count\": 50, \"shiqi_count\": 50, \"complete_tutorial\": 8, \"cur_line_up\": 1, \"max_pve_principal_id\": 1, \"max_pve_section_id\": 1" + extra + "},"
		+ " \"userpve\": {" + Ints("id", 1, 2, 3) + ", " + Ints("pve_principal_id", 1, 1, 1) + ", " + Ints("pve_section_id", 1, 1, 1) + ", " + Ints("pve_item_id", 1, 2, 3) + ", "
		+ Ints("state", 2, 2, 1) + ", " + Ints("remain_attack_count", 1, 0, 0) + "}, \"friendsCount\": 0, \"index\": 0,"
		+ " \"userhero\": {" + Ints("id", 1) + ", " + Ints("user_id", 1) + ", " + Ints("hero_id", 1) + ", " + Ints("level", 3) + ", " + Ints("type", 1) + ", " + Ints("battle_order_1", 1) + "}}";

	/// <summary>
	/// Same two clicks as the single-stage test: bottom-menu button_4, then entry 0 of the hero
	/// grid.
	/// </summary>
	static void OpenChapter(GameRun run)
	{
		Assert.True(run.Click("Camera/Panel_UI/Functions/Functions/ScrollView/UIGrid/button_4"));
		Assert.True(run.Click("Camera/Panel_contents/PveUI/Heros/heros/scrollview/uigrid/0"));
	}

	[Fact]
	public void J27_reward_wheel_meets_a_player_drops_an_item_and_completes_the_stage()
	{
		// Reward wheel; its mTP child turns to the slot of the result.
		const string Wheel = "Camera/Panel_contents/TurnPlateUI";
		using GameRun run = GameRun.ToMainScene(GameRun.Replies(commands: Chapter() + ",\"Turnplate\": [{\"result\": 0, \"resultValue\": 0, \"newUserLv\": 5},"
			+ " {\"result\": 3, \"resultValue\": 2, \"newUserLv\": 5, \"bonus_drop\": {\"object_type\": 1, \"object_id\": 2, \"id\": 2, \"num\": 11}}, {\"sync_error\": 5, \"newUserLv\": 5}]"));
		// Turnplate answers three spins in turn: result 0, then result 3 with an 11-item bonus
		// drop, then sync_error 5.
		OpenChapter(run);
		// Row 2 is stage 1-1-3, whose wheel has not been spun yet.
		Assert.Contains("2/time/Label_1  label \"Cleared:0/3\"", run.Screen(PveRows));
		Assert.True(run.Click(PveRows + "/2/Button_fight"));
		Assert.True(run.Until(() => Player.Find("Camera/Panel_contents/MeetOtherPlayers")?.activeInHierarchy == true, 5), run.Screen("Camera/Panel_contents/TurnPlateUI") + run.Screen("SmallUI"));
		// Single holds because this is the only Turnplate request so far.
		Assert.Equal("1_1_3", run.Server.Requests.Single(r => r.Cmd == "Turnplate").Params.GetUtfString("pve_uid"));
		Assert.Equal(90, Mathf.RoundToInt(Player.Find(Wheel + "/mTP").transform.localEulerAngles.z));   // the plain reward's slot
		Assert.Contains("labels[1]  label \"300\"", run.Screen(Wheel));
		// The reply has no userinfo, yet silver rises 5000 + 300 = 5300, exp rises 40 + 60 = 100
		// and wheat falls 50 - 5 = 45.
		Assert.Equal(5300, GlobalData.userInfo.silver_count);
		Assert.Equal(100, GlobalData.userInfo.exp);
		Assert.Equal(45, GlobalData.userInfo.wheat_count);
		// Closing the met-player panel also hides the wheel.
		Assert.True(run.Click("Camera/Panel_contents/MeetOtherPlayers/buttons"));
		Assert.False(Player.Find(Wheel).activeSelf);
		Assert.Contains("2/time/Label_1  label \"Cleared:1/3\"", run.Screen(PveRows));

		Assert.True(Idle(run));
		Assert.True(run.Click(PveRows + "/2/Button_fight"));
		Assert.True(run.Until(() => Player.Find("Camera/Panel_contents/ReceiveItemUI")?.activeInHierarchy == true, 5));
		// Result 3 stops the wheel at 180 degrees.
		Assert.Equal(180, Mathf.RoundToInt(Player.Find(Wheel + "/mTP").transform.localEulerAngles.z));
		// bonus_drop id 2 with num 11 lands in the bag.
		Assert.Equal(11, GlobalData.userBagList.Single(b => b.id == 2).num);
		Assert.True(run.Click("Camera/Panel_contents/ReceiveItemUI/close"));
		Assert.False(Player.Find(Wheel).activeSelf);
		Assert.Contains("2/time/Label_1  label \"Cleared:2/3\"", run.Screen(PveRows));

		// The server counts the wheel as done: the stage greys out and the next one opens with one attempt.
		Assert.True(Idle(run));
		Assert.True(run.Click(PveRows + "/2/Button_fight"));
		// sync_error 5 greys row 2 as Done.
		Assert.True(run.UntilShown("2/Button_fight/Gray/Label  label \"Done\"", 3));
		Assert.Contains("3/Button_fight/Nor/Label  label \"Fight\"", run.Screen(PveRows));
		Assert.Equal(5600, GlobalData.userInfo.silver_count);
	}

	[Fact]
	public void J27_attempts_bought_with_gold_after_a_refusal()
	{
		using GameRun run = GameRun.ToMainScene(GameRun.Replies(commands: Chapter() + ",\"buy_pve_num\": [{\"sync_error\": 2}, {\"remain_attack_count\": 5, \"userinfo\": {\"id\": 1,"
			+ " \"user_name\": \"player1\", \"level\": 5, \"exp\": 40, \"gold_count\": 80, \"silver_count\": 5000, \"wheat_count\": 0, \"complete_tutorial\": 8, \"cur_line_up\": 1}}]"));
		OpenChapter(run);
		// Row 1 is stage 1-1-2 with remain_attack_count 0, so the fight button asks to buy
		// attempts.
		Assert.True(run.Click(PveRows + "/1/Button_fight"));
		string tip = run.Screen("SmallUI/tipBox");
		Assert.Contains("message  label \"Buy more attempts with gold?\"", tip);
		Assert.Contains("num  label \"20\"", tip);
		Assert.Contains("icon  sprite \"money_hire_gold\"", tip);
		Assert.True(run.Click("SmallUI/tipBox/sure"));
		// The first buy reply, sync_error 2, gives this message.
		Assert.True(run.UntilShown("message  label \"No attempts left for this stage today.\"", 3));
		Assert.Equal("1_1_2", run.Server.Requests.Single(r => r.Cmd == "buy_pve_num").Params.GetUtfString("pve_uid"));
		Assert.True(run.Click("SmallUI/tipBox/sure"));

		Assert.True(run.Click(PveRows + "/1/Button_fight"));
		Assert.True(run.Click("SmallUI/tipBox/sure"));
		// The second buy reply sets the attempts to 5.
		Assert.True(run.UntilShown("1/time/Label_1  label \"5\"", 3));
		// 100 - 20 = 80, read from that reply's userinfo.
		Assert.Equal(80, GlobalData.userInfo.gold_count);
		// The reply's userinfo carries wheat_count 0, yet 50 is expected.
		Assert.Equal(50, GlobalData.userInfo.wheat_count);   // the local wheat stays
		// No fight starts from the purchase.
		Assert.False(run.Sent("Battle"));
	}

	/// <summary>
	/// Path of the cloned ladder page, shared by the ladder tests below.
	/// </summary>
	const string Ycls = "Camera/Panel_contents/EventPage/Centre/ycls(Clone)";
	// The ladder at the given state (ycls_type 3: no side chosen yet) with 7 stars.
	static string Ladder(int type) => ",\"Ycls\": {\"rank\": 12, \"time\": 600, \"userinfo\": {\"id\": 1, \"user_name\": \"player1\", \"level\": 5, \"complete_tutorial\": 8,"
		+ " \"cur_line_up\": 1, \"ycls_attack_count\": 1}, \"ycls\": {\"ycls_type\": " + type + ", \"ycls_star\": 7, \"battle_num\": 3, \"ycls_defense_id\": 5, \"ycls_defense_max_id\": 4}}";

	/// <summary>
	/// Event page tab mBtnList[2] opens the ladder, and the 7/99 star label marks it as loaded.
	/// </summary>
	static void OpenLadder(GameRun run)
	{
		Assert.True(run.Click("Camera/Panel_contents/MainPage/buttons/15"));
		Assert.True(run.Click("Camera/Panel_contents/EventPage/mBtnList[2]"));
		Assert.True(run.UntilShown("mStar  label \"7/99\"", 3));
	}

	[Fact]
	public void J32_ladder_attack_side_a_privilege_bought_and_a_stage_won()
	{
		using GameRun run = GameRun.ToMainScene(GameRun.Replies(commands: Ladder(3) + ",\"YclsBuff\": {\"ycls\": {\"ycls_type\": 0, \"ycls_star\": 7, \"battle_num\": 3,"
			+ " \"ycls_attack_id\": 2, \"ycls_attack_max_id\": 1, \"ycls_current_privilege_0\": 1, \"ycls_current_privilege_1\": 2, \"ycls_current_privilege_2\": 3}},"
			+ "\"exchange_item_list\": {\"user_star\": 1, \"effect_type\": 1, \"effect\": {\"$float\": 0.1}},"
			+ "\"YclsBattle\": " + Battle(1, ", \"ycls\": {\"ycls_type\": 0, \"ycls_star\": 4, \"battle_num\": 3, \"ycls_attack_id\": 3, \"ycls_attack_max_id\": 2}")));
		OpenLadder(run);
		// Side g sends YclsBuff with type 0, and the reply sets ycls_type 0.
		Assert.True(run.Click(Ycls + "/scene/1/g"));
		// Stage 2 is the reply's ycls_attack_id.
		Assert.True(run.UntilShown("mCurrent2  label \"Stage 2\"", 3));
		Assert.Equal(0, run.Server.Requests.Single(r => r.Cmd == "YclsBuff").Params.GetInt("type"));
		string page = run.Screen(Ycls);
		Assert.Contains("mAgain2  label \"Stages to a reward: 4\"", page);   // stage 5 carries a reward
		Assert.Contains("stage/0/star/numb  label \"3\"", page);   // the hardest of stage 2's three fights
		Assert.Contains("boxs/2/buttons/normal/star  label \"x6\"", page);
		// The boxes cost x6 and x9 stars: with 7 stars box 2 is usable and box 3 is disabled.
		Assert.Contains("boxs/3/buttons/disable/star  label \"x9\"", page);
		Assert.True(run.Click(Ycls + "/scene/privilege/boxs/3/buttons"));
		// Box 3 is refused without an exchange_item_list request.
		Assert.True(run.UntilShown("msgLabel  label \"Not enough stars.\"", 1));
		Assert.False(run.Sent("exchange_item_list"));

		Assert.True(run.Click(Ycls + "/scene/privilege/boxs/2/buttons"));
		// The reply's effect 0.1 shows as 10%, and its user_star 1 is 7 - 6.
		Assert.True(run.UntilShown("mInfo[1]  label \"Defence Defence:10%\"", 3));
		GameServer.Server.Request buy = run.Server.Requests.Single(r => r.Cmd == "exchange_item_list");
		Assert.Equal(2, buy.Params.GetInt("id"));
		// The purchase sends box 2 as id, with type 4.
		Assert.Equal(4, buy.Params.GetInt("type"));
		Assert.Contains("mStar  label \"1/99\"", run.Screen(Ycls));
		// The privilege panel closes after buying.
		Assert.False(Player.Find(Ycls + "/scene/privilege").activeSelf);

		Assert.True(run.Click(Ycls + "/scene/stage/2/button"));
		Assert.True(run.Until(() => Player.Find(Fight + "/victory")?.activeInHierarchy == true, 30));
		GameServer.Server.Request fight = run.Server.Requests.Single(r => r.Cmd == "YclsBattle");
		// Stage child 2 sends type 0 with difficulty 0.
		Assert.Equal(0, fight.Params.GetInt("type"));
		Assert.Equal(0, fight.Params.GetInt("difficulty"));
		Assert.True(run.Click(Fight + "/victory/3"));
		// The label follows ycls_attack_id 3 of the YclsBattle reply, and the stars its ycls_star
		// 4.
		Assert.True(run.UntilShown("mCurrent2  label \"Stage 3\"", 3));
		Assert.Contains("mStar  label \"4/99\"", run.Screen(Ycls));
	}

	[Fact]
	public void J32_ladder_side_refused_then_a_reward_stage_on_the_defence()
	{
		using GameRun run = GameRun.ToMainScene(GameRun.Replies(commands: Ladder(3) + ",\"YclsBuff\": [{\"sync_error\": 15}, {\"ycls\": {\"ycls_type\": 1, \"ycls_star\": 7,"
			+ " \"battle_num\": 3, \"ycls_defense_id\": 5, \"ycls_defense_max_id\": 4}}],"
			+ "\"YclsBattle\": " + Battle(1, ", \"is_specific_reward\": true, \"ycls\": {\"ycls_type\": 1, \"ycls_star\": 8, \"battle_num\": 3, \"ycls_defense_id\": 6, \"ycls_defense_max_id\": 5}")));
		OpenLadder(run);
		// Side f first meets YclsBuff's sync_error 15.
		Assert.True(run.Click(Ycls + "/scene/1/f"));
		Assert.True(run.UntilShown("message  label \"No attempts left today.\"", 3));
		Assert.True(run.Click("SmallUI/tipBox/sure"));
		Assert.True(Idle(run));
		Assert.True(run.Click(Ycls + "/scene/1/f"));
		// With ycls_defense_id 5 the count reads 1, against 4 at attack stage 2 in the test above.
		Assert.True(run.UntilShown("mAgain2  label \"Stages to a reward: 1\"", 3));
		Assert.Equal(1, run.Server.Requests.Last(r => r.Cmd == "YclsBuff").Params.GetInt("type"));

		Assert.True(run.Click(Ycls + "/scene/stage/2/button"));
		Assert.True(run.Until(() => Player.Find(Fight + "/victory")?.activeInHierarchy == true, 30));
		// The defence fight goes out with type 1.
		Assert.Equal(1, run.Server.Requests.Single(r => r.Cmd == "YclsBattle").Params.GetInt("type"));
		Assert.True(run.Click(Fight + "/victory/3"));
		// is_specific_reward opens the reward panel with 10 gold and a Building Scroll.
		Assert.True(run.UntilShown("reward/gold/Label  label \"10\"", 3));
		Assert.Contains("uigrid/0/Common_Name_nor  label \"Building Scroll\"", run.Screen(Ycls + "/scene/reward"));
		Assert.True(run.Click(Ycls + "/scene/reward/close"));
		// close hides the reward panel.
		Assert.False(Player.Find(Ycls + "/scene/reward").activeSelf);
	}
}
