// J6-J10, J39-J41: the header, the main hub, chat, friends, messages, system options, crash reports and the connection.
using System.IO;
using System.Linq;
using Sfs2X.Util;
using UnityEngine;
using Xunit;

public class HubTests
{
	/// <summary>
	/// Path prefixes into the scene hierarchy. Child names are appended to them, and TrimEnd('/')
	/// turns a prefix back into the path of the panel itself.
	/// </summary>
	const string Main = "Camera/Panel_contents/MainPage/", Chat = "Camera/Panel_contents/ChatWindow/", Friends = "Camera/Panel_contents/SocialPage/FriendsPage/", Msg = "Camera/Panel_contents/UIMsgPage/";

	// player1's load reply with these userinfo values (and more load keys).
	static string Load(string user, string more = "") => ",\"load\": {\"userinfo\": {\"id\": 1, \"user_name\": \"player1\", \"gold_count\": 100, \"wheat_count\": 50,"
		+ " \"shiqi_count\": 50, \"complete_tutorial\": 8, \"cur_line_up\": 1, " + user + "}, \"friendsCount\": 0, \"index\": 0" + more
		+ ", \"userhero\": {\"id\": {\"$int[]\": [1, 2]}, \"user_id\": {\"$int[]\": [1, 1]}, \"hero_id\": {\"$int[]\": [1, 2]}, \"level\": {\"$int[]\": [3, 1]},"
		+ " \"type\": {\"$int[]\": [1, 0]}, \"battle_order_1\": {\"$int[]\": [1, 0]}}}";
	/// <summary>
	/// Builds the typed integer array form that the reply JSON uses, the same form written out by
	/// hand in Load. For example, Ints(1, 2) gives {"$int[]": [1, 2]}, and no arguments give an
	/// empty array.
	/// </summary>
	static string Ints(params int[] v) => "{\"$int[]\": [" + string.Join(", ", v) + "]}";
	/// <summary>
	/// Wraps each value in quotes exactly as given, with no escaping, so callers pass plain text
	/// without quotes or backslashes. For example, Utfs("a", "b") gives {"$utf[]": ["a", "b"]}.
	/// </summary>
	static string Utfs(params string[] v) => "{\"$utf[]\": [" + string.Join(", ", v.Select(s => "\"" + s + "\"")) + "]}";
	/// <summary>
	/// Every reply fragment passed here begins with a comma, so fragments can be joined by plain
	/// string concatenation. An empty string keeps only the replies that GameRun.Replies itself
	/// supplies.
	/// </summary>
	static GameRun Run(string commands) => GameRun.ToMainScene(GameRun.Replies(commands: commands));
	/// <summary>
	/// Puts the text in the same label "..." form that Screen output uses, so a notice can be
	/// awaited by its words alone.
	/// </summary>
	static bool Shown(GameRun run, string text) => run.UntilShown("label \"" + text + "\"", 3);
	/// <summary>
	/// J40 deletes this file before its run so that no error log left by an earlier test is picked
	/// up.
	/// </summary>
	static readonly string CrashFile = Path.Combine(GameRun.Data, "Config", CrashlLog.strLogFileName + ".txt");
	/// <summary>
	/// Used where a command must have been sent a set number of times; Sent only shows that it was
	/// sent at all.
	/// </summary>
	static int Count(GameRun run, string cmd) => run.Server.Requests.Count(r => r.Cmd == cmd);

	/// <summary>
	/// The hasnewmsg reply gives goldcount 250 while the load reply gives 100. Gold is checked for
	/// 250 both in the header and on the player page, so the later value is the one shown. The win
	/// rate is 2 wins out of 3 attacks, which is 0.666, and it is shown as 66%, so it is cut off
	/// rather than rounded.
	/// </summary>
	[Fact]
	public void J6_header_and_player_info_with_countdowns_and_win_rates()
	{
		using GameRun run = Run(Load("\"level\": 2, \"exp\": 50, \"vip_lv\": 1, \"silver_count\": 5000, \"attack_count\": 3, \"attack_win_count\": 2")
			+ ",\"hasnewmsg\": {\"has_new_msg\": 1, \"has_new_msg_2\": 0, \"has_new_msg_3\": 0, \"silvercount\": 5000, \"goldcount\": 250}");
		Assert.True(run.UntilShown("gold/Label  label \"250\"", 3));
		string info = run.Screen("Camera/UserInfo");
		Assert.Contains("vip/Label  label \"VIP 1\"", info);
		Assert.Contains("lv_bar/Label  label \"50/300\"", info);
		Assert.Contains("wheat/Label_2  label \"/120\"", info);
		// has_new_msg 1 in the hasnewmsg reply lights the marker on the message button. J41 lights
		// the same marker with has_new_msg_2.
		Assert.True(Player.Find(Main + "buttons/13/Sprite").activeInHierarchy);

		Assert.True(run.Click("Camera/UserInfo/Background"));
		string page = run.Screen("Camera/Panel_contents/PlayerInfoPage");
		Assert.Contains("labels[5]  label \"250\"", page);
		// Only the start of each countdown is matched, so the test does not depend on the seconds
		// at the moment the screen is read.
		Assert.Contains("labels[8]  label \"04:", page);
		Assert.Contains("labels[9]  label \"05:4", page);
		Assert.Contains("labels[12]  label \"09:", page);
		Assert.Contains("labels[18]  label \"66%\"", page);
		Assert.Contains("labels[19]  label \"100%\"", page);
		Assert.Contains("labels[20]  label \"0\"", page);
		Assert.True(run.Click("Camera/Panel_contents/PlayerInfoPage/return"));
		// The return button must both hide the player page and bring the main page back.
		Assert.False(Player.Find("Camera/Panel_contents/PlayerInfoPage").activeSelf);
		Assert.True(Player.Find(Main.TrimEnd('/')).activeSelf);
	}

	/// <summary>
	/// This case covers a silver amount too large for its label and a level whose bar shows 0/2000
	/// with no countdown.
	/// </summary>
	[Fact]
	public void J6_amounts_over_the_cap_and_the_max_level_bar()
	{
		using GameRun run = Run(Load("\"level\": 20, \"exp\": 700, \"silver_count\": 3000000, \"wheat_count\": 300")
			+ ",\"hasnewmsg\": {\"has_new_msg\": 0, \"has_new_msg_2\": 0, \"has_new_msg_3\": 0, \"silvercount\": 3000000, \"goldcount\": 100}");
		// 3,000,000 silver is shown as 999999 followed by dots, and the player page repeats this
		// in labels[4].
		Assert.True(run.UntilShown("silver/Label  label \"999999...\"", 3));
		Assert.Contains("lv_bar/Label  label \"0/2000\"", run.Screen("Camera/UserInfo"));
		Assert.True(run.Click("Camera/UserInfo/Background"));
		string page = run.Screen("Camera/Panel_contents/PlayerInfoPage");
		Assert.Contains("labels[4]  label \"999999...\"", page);
		// The colon in the empty countdown is a full-width character, so a plain ':' would not
		// match.
		Assert.Contains("labels[8]  label \"--：--\"", page);
	}

	/// <summary>
	/// The first getfriend reply carries sync_error 2. In J9 this same reply sends the friends
	/// button to the search page instead of the list.
	/// </summary>
	[Fact]
	public void J7_hub_buttons_open_their_pages()
	{
		using GameRun run = Run(",\"getfriend\": {\"sync_error\": 2}, \"matchingfriend\": {\"findfriend_sfs\": []}, \"get_user_msg\": {}");
		const string Menu = "Camera/Panel_UI/Functions/Functions/ScrollView/UIGrid/";
		// Pages without a back button keep the bottom menu: world boss, PvP, events.
		(string button, string tag)[] opens = { (Main + "buttons/21", Tags.friendsPage), (Menu + "button_1", Tags.mainPage), (Main + "buttons/8", Tags.WorldBossMain),
			(Menu + "button_3", Tags.pvpUI), (Menu + "button_1", Tags.mainPage), (Main + "buttons/15", Tags.eventPage),
			(Menu + "button_5", Tags.SocialPage), (Menu + "button_1", Tags.mainPage),
			(Main + "buttons/17", Tags.chatwindow), ("Camera/UserInfo/system", Tags.chatwindow), (Main + "buttons/13", Tags.uiMsgPage) };
		// Each click must succeed. The button path is passed as the assertion message, so a
		// failure names the button.
		foreach ((string button, string tag) in opens)
		{
			Assert.True(run.Click(button), button);
			// After each click, the last page tag must be the page that the button opens. The
			// menu's button_1 returns to the main page between pages.
			if (tag != null) Assert.Equal(tag, BaseUI.GetLastPageTag());
		}
		// The system button leaves the last page tag at chatwindow, as the list above expects, and
		// its options panel stays active after the message page opens.
		Assert.True(Player.Find("Camera/Panel_contents/SystemOption").activeSelf);
		Assert.True(run.Sent("getfriend"));
		// get_user_msg may go out some time after the click, so the test waits up to a second for
		// it.
		Assert.True(run.Until(() => run.Sent("get_user_msg"), 1));
	}

	/// <summary>
	/// With only the default replies, the attack line-up has a hero in slot 1, an empty slot 3, a
	/// locked slot 4 and a hidden slot 5.
	/// </summary>
	[Fact]
	public void J7_lineup_slots_locks_and_switch()
	{
		using GameRun run = Run("");
		Assert.Contains("hero_1/info_button/portrait  sprite \"hero_1\"", run.Screen(Main + "Contents/LineUp/LineUpHeros/UIGrid/hero_1"));
		Assert.NotNull(Player.Find(Main + "Contents/LineUp/LineUpHeros/UIGrid/hero_3/plus_button"));
		Assert.True(Player.Find(Main + "Contents/LineUp/LineUpHeros/UIGrid/hero_4/lock_button").activeInHierarchy);
		Assert.False(Player.Find(Main + "Contents/LineUp/LineUpHeros/UIGrid/hero_5").activeSelf);
		Assert.True(run.Click(Main + "Contents/LineUp/LineUpHeros/UIGrid/hero_4/lock_button"));
		// A locked slot answers a click with a notice and does not open anything.
		Assert.True(Shown(run, "Opens at level 3"));

		// Switching changes cur_line_up from 1 to 2. It also changes the panel to its defence
		// look: the fangyuzhengrong background and the DefenseIcon sprite. The new line-up's slot
		// 1 is empty, so it shows a plus button.
		Assert.True(run.Click(Main + "Contents/LineUp/SwitchLineUpButton"));
		string panel = run.Screen(Main + "Contents/LineUp");
		Assert.Contains("Background  sprite \"mainpage_word_fangyuzhengrong\"", panel);
		Assert.Contains("TotalAp/Label  label \"0/3\"", panel);
		Assert.Contains("TotalDp/Sprite  sprite \"DefenseIcon\"", panel);
		Assert.Equal(2, GlobalData.userInfo.cur_line_up);
		Assert.True(Player.Find(Main + "Contents/LineUp/LineUpHeros/UIGrid/hero_1/plus_button").activeInHierarchy);
	}

	/// <summary>
	/// These are three messages. The second comes from uid 0 with type 101 and is listed under the
	/// system tab. The third has player_msg_type 1 and userdata "2,1", and it becomes an "[Attack
	/// line-up]" link in the world tab.
	/// </summary>
	const string ChatMsgs = ",\"chatmsg\": {\"index\": 3, \"sy_index\": 2, \"msglist\": {\"id\": {\"$int[]\": [1, 2, 3]}, \"uid\": {\"$int[]\": [2, 0, 2]},"
		+ " \"type\": {\"$int[]\": [0, 101, 0]}, \"player_msg_type\": {\"$int[]\": [0, 0, 1]}, \"username\": {\"$utf[]\": [\"Guanyu\", \"System\", \"Guanyu\"]},"
		+ " \"msg\": {\"$utf[]\": [\"Hello all\", \"Server restarts at noon\", \"g_button\"]}, \"userdata\": {\"$utf[]\": [\"2,\", \"\", \"2,1\"]}}}";

	[Fact]
	public void J8_chat_polled_sent_starred_and_the_profile_and_lineup_pages()
	{
		using GameRun run = Run(Load("\"level\": 16, \"silver_count\": 5000", ", \"intervaltime\": 1") + ChatMsgs
			+ ",\"lookplayerinfo\": {\"player_userinfo\": {\"id\": 2, \"user_name\": \"Guanyu\", \"level\": 12, \"vip_lv\": 3, \"attack_top\": 7, \"ap\": 900, \"dp\": 800}}, \"addfriend\": {}"
			+ ",\"zrlook\": {\"name\": \"Guanyu\", \"hero_list\": {\"id\": {\"$int[]\": [1, 2]}, \"hero_id\": {\"$int[]\": [1, 2]}, \"level\": {\"$int[]\": [4, 2]}}}");
		// Three messages arrive, but the world list holds two. The system message is kept apart
		// under the system tab.
		Assert.True(run.Until(() => ChatMain.Instance.ListObj.Count == 2, 3));
		Assert.Equal(3, ChatMain.Instance.ServerIndex);
		Assert.True(run.Click(Main + "buttons/17"));
		Assert.True(run.UntilShown("world/grid/0/label  label \"Hello all\"", 1));
		string window = run.Screen(Chat.TrimEnd('/'));
		Assert.Contains("world/grid/0/linklabel  label \"【Guanyu】：\"", window);
		Assert.Contains("world/grid/1/linklabel[1]  label \"[Attack line-up]\"", window);
		Assert.Contains("system/grid/0/label[1]  label \"Server restarts at noon\"", window);

		// "you cheat" is sent as "you *****". The masking happens before the request, and it uses
		// one asterisk for each letter of the masked word.
		Assert.True(run.Type(Chat + "input/text", "you cheat"));
		Assert.True(run.Click(Chat + "input/button"));
		// Only chatmsg requests that carry a msg parameter count, so the polls do not match.
		Assert.True(run.Until(() => run.Server.Requests.Any(r => r.Cmd == "chatmsg" && r.Params.ContainsKey("msg")), 2));
		Assert.Equal("you *****", run.Server.Requests.Last(r => r.Cmd == "chatmsg").Params.GetUtfString("msg"));
		// The sent line is added to the local world list as its third entry, grid/2.
		Assert.Contains("world/grid/2/label[1]  label \"you *****\"", run.Screen(Chat.TrimEnd('/')));
		Assert.True(run.Type(Chat + "input/text", "again"));
		Assert.True(run.Click(Chat + "input/button"));
		// The second send follows the first at once and is refused with the too-often notice.
		Assert.True(Shown(run, "You speak too often. Please wait."));

		// Clicking the sender's name asks for that player's info by uid, which is 2 here, taken
		// from the message.
		Assert.True(run.Click(Chat + "world/grid/0/linklabel"));
		Assert.True(run.UntilShown("LookPlayerInfo/lv  label \"Lv12\"", 2));
		Assert.Equal(2, run.Server.Requests.Last(r => r.Cmd == "lookplayerinfo").Params.GetInt("obj_id"));
		// The addfriend reply is empty, and that is enough to show the sent notice.
		Assert.True(run.Click("Camera/Panel_contents/LookPlayerInfo/friend"));
		Assert.True(run.Until(() => run.Sent("addfriend"), 2));
		Assert.True(Shown(run, "Friend request sent."));

		// The line-up link sends zrlook with the message's player_msg_type. The second hero shows
		// Lv.2, from the zrlook levels [4, 2].
		Assert.True(run.Click(Chat + "world/grid/1/linklabel[1]"));
		Assert.True(run.UntilShown("zhenRongPage/Hero[1]/lv  label \"Lv.2\"", 2));
		Assert.Equal(1, run.Server.Requests.Last(r => r.Cmd == "zrlook").Params.GetInt("player_msg_type"));
	}

	[Fact]
	public void J8_chat_refused_below_the_level_and_capped_at_50()
	{
		// This builds 55 world messages, m1 to m55, all from Guanyu, with index 55.
		int[] ids = Enumerable.Range(1, 55).ToArray();
		using GameRun run = Run(Load("\"level\": 5, \"silver_count\": 5000", ", \"intervaltime\": 1") + ",\"chatmsg\": {\"index\": 55, \"msglist\": {\"id\": " + Ints(ids)
			+ ", \"uid\": " + Ints(ids.Select(i => 2).ToArray()) + ", \"type\": " + Ints(ids.Select(i => 0).ToArray()) + ", \"username\": " + Utfs(ids.Select(i => "Guanyu").ToArray())
			+ ", \"msg\": " + Utfs(ids.Select(i => "m" + i).ToArray()) + ", \"userdata\": " + Utfs(ids.Select(i => "2,").ToArray()) + "}}");
		Assert.True(run.Until(() => ChatMain.Instance.ServerIndex == 55, 3));
		// The list keeps only the newest 50. 55 - 50 = 5, so m1 to m5 are dropped and m6 comes
		// first.
		Assert.Equal(50, ChatMain.Instance.ListObj.Count);
		// The stored msg holds markup. Split('>')[^2] takes the piece before the last '>', and
		// Split('<')[0] cuts that piece at the next tag, which leaves the message text.
		Assert.Equal("m6", ChatMain.Instance.ListObj[0].msg.Split('>')[^2].Split('<')[0]);
		Assert.True(run.Click(Main + "buttons/17"));
		Assert.True(run.Type(Chat + "input/text", "hello"));
		Assert.True(run.Click(Chat + "input/button"));
		// At level 5 the send is refused on the client side, and the next line checks that no
		// chatmsg carrying text was sent.
		Assert.True(Shown(run, "Chat opens at a higher level."));
		Assert.DoesNotContain(run.Server.Requests, r => r.Cmd == "chatmsg" && r.Params.ContainsKey("msg"));
	}

	/// <summary>
	/// There are two friends: Guanyu, id 2, with isSteal true and one cottage, and Zhangfei, id 3,
	/// with isSteal false and no cottages. On screen, entry 1 is Zhangfei and entry 2 is Guanyu.
	/// </summary>
	const string TwoFriends = ",\"getfriend\": {\"friends\": [{\"fuserinfo\": {\"id\": 2, \"user_name\": \"Guanyu\", \"level\": 12}, \"isSteal\": true, \"is_captured\": 0,"
		+ " \"cottagesList\": {\"id\": {\"$int[]\": [5]}, \"type\": {\"$int[]\": [1]}, \"level\": {\"$int[]\": [1]}, \"res_1_num\": {\"$int[]\": [1000]}}},"
		+ " {\"fuserinfo\": {\"id\": 3, \"user_name\": \"Zhangfei\", \"level\": 9}, \"isSteal\": false, \"is_captured\": 0, \"cottagesList\": {\"id\": {\"$int[]\": []}}}]}";

	[Fact]
	public void J9_friends_list_steal_and_delete()
	{
		using GameRun run = Run(TwoFriends + ",\"stealfriend\": {\"rndType\": 1, \"percentIndex\": 1, \"result\": 120, \"player_Silver\": 5120}, \"deletefriend\": {}");
		Assert.True(run.Click("Camera/Panel_UI/Functions/Functions/ScrollView/UIGrid/button_5"));
		Assert.True(run.UntilShown("mUIResetWrapContent/1/Label_name1  label \"Zhangfei\"", 2));
		string list = run.Screen(Friends.TrimEnd('/'));
		Assert.Contains("Button_searchfriend/Label_renshunumber  label \"2/20\"", list);
		Assert.Contains("mUIResetWrapContent/2/Label_num1  label \"400\"", list);
		Assert.Contains("mUIResetWrapContent/2/Button_yingjiu/Label_qiequ  label \"Steal\"", list);
		Assert.Contains("mUIResetWrapContent/1/Button_yingjiu/Label_qiequ  label \"Stolen\"", list);
		// The friend count comes from the length of the list, which is two. The label shows it
		// against 20, as 2/20.
		Assert.Equal(2, GlobalData.friendsCount);

		Assert.True(run.Click(Friends + "mUIResetWrapContent/2/Button_yingjiu"));
		Assert.True(run.Until(() => Player.Find(Friends + "fanpai").activeSelf, 2));
		Assert.Equal(2, run.Server.Requests.Last(r => r.Cmd == "stealfriend").Params.GetInt("uid"));
		Assert.Equal(5120, GlobalData.userInfo.silver_count);
		Assert.True(run.Click(Friends + "fanpai/fanpai/you"));
		// percentIndex 1 is shown as 10%, and the card face with rndType 1 shows the 2_yinding
		// sprite.
		Assert.True(run.UntilShown("you/zhengmian/Label_number  label \"10%\"", 1));
		Assert.Contains("fanpai/Label_number  label \"120\"", run.Screen(Friends.TrimEnd('/')));
		Assert.True(Player.Find(Friends + "fanpai/fanpai/you/zhengmian/2_yinding").activeSelf);
		// Collecting closes the card panel.
		Assert.True(run.Click(Friends + "fanpai/fanpai/Button_shouqu"));
		Assert.False(Player.Find(Friends + "fanpai").activeSelf);

		// Deleting needs the confirm button in the tip box. It sends Zhangfei's id 3, and the
		// friend list is fetched a second time.
		Assert.True(run.Click(Friends + "mUIResetWrapContent/1/Button_juejiao"));
		Assert.True(run.Click(Friends + "TipBox/3/SureButton"));
		Assert.True(run.Until(() => Count(run, "getfriend") == 2, 2));
		Assert.Equal(3, run.Server.Requests.Last(r => r.Cmd == "deletefriend").Params.GetInt("uid"));
	}

	[Fact]
	public void J9_no_friends_opens_the_search_refusals_and_steal_limit()
	{
		using GameRun run = Run(",\"getfriend\": [{\"sync_error\": 2}, " + TwoFriends.Substring(14) + "], \"stealfriend\": {\"sync_error\": 2}, \"findfriend\": {\"sync_error\": 3}"
			+ ",\"matchingfriend\": {\"findfriend_sfs\": [{\"id\": 4, \"user_name\": \"Machao\", \"level\": 7, \"is_captured\": 0}]}, \"addfriend\": {\"sync_error\": 3}");
		Assert.True(run.Click(Main + "buttons/21"));
		Assert.True(run.UntilShown("findfriendsItemParent/0/Label_name  label \"Machao\"", 2));
		Assert.True(Player.Find("Camera/Panel_contents/FriendsPage/friendsearchParent").activeSelf);
		// An empty name is refused before any findfriend is sent.
		Assert.True(run.Click("Camera/Panel_contents/FriendsPage/friendsearchParent/Button_search"));
		Assert.True(Shown(run, "Please enter a name."));
		Assert.False(run.Sent("findfriend"));
		Assert.True(run.Type("Camera/Panel_contents/FriendsPage/searchInput", "Nobody"));
		Assert.True(run.Click("Camera/Panel_contents/FriendsPage/friendsearchParent/Button_search"));
		Assert.True(Shown(run, "No player of that name."));
		// The search text goes out as suid. The findfriend reply with sync_error 3 is shown as no
		// such player.
		Assert.Equal("Nobody", run.Server.Requests.Last(r => r.Cmd == "findfriend").Params.GetUtfString("suid"));
		// The invite sends Machao's id 4. addfriend with sync_error 3 is shown as a full friend
		// list.
		Assert.True(run.Click("Camera/Panel_contents/FriendsPage/findfriendsItemParent/0/yaoqing/Button_yaoqing"));
		Assert.True(Shown(run, "Your friend list is full."));
		Assert.Equal(4, run.Server.Requests.Last(r => r.Cmd == "addfriend").Params.GetInt("uid"));

		Assert.True(run.Click("Camera/Panel_UI/Functions/Functions/ScrollView/UIGrid/button_5"));
		Assert.True(run.UntilShown("mUIResetWrapContent/2/Button_yingjiu/Label_qiequ  label \"Steal\"", 2));
		// stealfriend with sync_error 2 shows the daily-limit notice, never opens the card panel
		// and leaves silver unchanged.
		Assert.True(run.Click(Friends + "mUIResetWrapContent/2/Button_yingjiu"));
		Assert.True(Shown(run, "No steals left today."));
		Assert.False(Player.Find(Friends + "fanpai").activeSelf);
		Assert.Equal(5000, GlobalData.userInfo.silver_count);
	}

	/// <summary>
	/// There are four messages with types 0, 1, 2 and 0: two battle logs, a friend request and a
	/// system reward. putBag gives is_put_bag for each message, and all four are unclaimed by
	/// default. battle_result 1 on message 4 turns its 200 silver into -200.
	/// </summary>
	static string UserMsgs(string putBag = "0, 0, 0, 0") => ",\"get_user_msg\": {\"usermsg\": {\"id\": " + Ints(1, 2, 3, 4) + ", \"type\": " + Ints(0, 1, 2, 0)
		+ ", \"msg_key\": " + Utfs("uimsg_1", "uimsg_8", "uimsg_16", "uimsg_1") + ", \"parm_1\": " + Utfs("Machao", "Zhaoyun", "500 silver", "Lubu")
		+ ", \"parm_2\": " + Utfs("", "5", "", "") + ", \"parm_3\": " + Utfs("", "", "", "") + ", \"battle_result\": " + Ints(0, 0, 0, 1)
		+ ", \"is_put_bag\": {\"$int[]\": [" + putBag + "]}, \"silver_num\": " + Ints(300, 0, 500, 200) + ", \"opp_user_name\": " + Utfs("Machao", "Zhaoyun", "", "Lubu")
		+ ", \"opp_user_level\": " + Ints(7, 6, 0, 9) + ", \"frag_name\": " + Utfs("", "", "", "") + "}}";

	[Fact]
	public void J10_messages_spoils_friend_request_and_system_claim()
	{
		using GameRun run = Run(UserMsgs() + ",\"putintobag\": {\"additems\": [{\"id\": 1, \"user_id\": 1, \"item_id\": 1, \"num\": 4}], \"gold_count\": 100, \"silver_count\": 5300, \"exploits\": 0}"
			+ ",\"feedbackfriend\": {\"um_id\": 2}");
		Assert.True(run.Click(Main + "buttons/13"));
		Assert.True(run.Until(() => GlobalData.userMsgList.Count == 4, 2));
		// The message page first appears with the chat window up. Choosing the battle tab hides
		// it.
		Assert.True(Player.Find(Chat.TrimEnd('/')).activeSelf);
		Assert.True(run.Click(Msg + "buttons"));
		string battle = run.Screen(Msg + "battleLogItemParent");
		// Battle entry 2 is message 1, from Machao, and entry 1 is message 4, from Lubu.
		Assert.Contains("2/label  label \"Machao attacked your city and lost.\"", battle);
		Assert.Contains("2/silver/number  label \"300\"", battle);
		Assert.Contains("1/silver/number  label \"-200\"", battle);
		Assert.False(Player.Find(Chat.TrimEnd('/')).activeSelf);

		// Claiming opens the spoils page, and its bag button sends putintobag for message 1. The
		// reply sets silver to 5300 and adds item 1 with num 4 to the bag.
		Assert.True(run.Click(Msg + "battleLogItemParent/2/succeed/Button"));
		Assert.Contains("box/silver/Label  label \"300\"", run.Screen(Msg + "spoilsPage"));
		Assert.True(run.Click(Msg + "spoilsPage/buttons"));   // into the bag
		Assert.True(run.UntilShown("2/succeed/Button/Label  label \"Claimed\"", 2));
		Assert.Equal(1, run.Server.Requests.Last(r => r.Cmd == "putintobag").Params.GetInt("um_id"));
		Assert.Equal(5300, GlobalData.userInfo.silver_count);
		Assert.Equal(4, GlobalData.userBagList.First(b => b.id == 1).num);

		Assert.True(run.Click(Msg + "buttons[1]"));
		Assert.Contains("content/Label  label \"Zhaoyun wants to be your friend.\"", run.Screen(Msg + "friendLogItemParent"));
		// Accepting sends uid 5, which comes from the request's parm_2, together with agree 1.
		Assert.True(run.Click(Msg + "friendLogItemParent/1/buttons/Button_jieshou"));
		Assert.True(run.UntilShown("1/buttons/label  label \"Answered.\"", 2));
		GameServer.Server.Request answer = run.Server.Requests.Last(r => r.Cmd == "feedbackfriend");
		Assert.Equal(5, answer.Params.GetInt("uid"));
		Assert.Equal(1, answer.Params.GetInt("agree"));

		Assert.True(run.Click(Msg + "buttons[2]"));
		Assert.Contains("content/Label  label \"A reward for you: 500 silver.\"", run.Screen(Msg + "systemLogItemParent"));
		// Message 3's system claim uses the Button_jujue button and sends putintobag with um_id 3.
		Assert.True(run.Click(Msg + "systemLogItemParent/1/Button_jujue"));
		Assert.True(run.UntilShown("Button_jujue/Label_tianjiahaoyou  label \"Claimed\"", 2));
		Assert.Equal(3, run.Server.Requests.Last(r => r.Cmd == "putintobag").Params.GetInt("um_id"));
	}

	[Fact]
	public void J10_unclaimed_filter_and_a_refused_answer()
	{
		using GameRun run = Run(UserMsgs("1, 0, 0, 0") + ",\"feedbackfriend\": {\"sync_error\": 3}"
			+ ",\"processing\": {\"type\": 0, \"putintobags\": [4], \"gold_count\": 100, \"silver_count\": 5200, \"exploits\": 0}"
			+ ",\"getfriend\": {\"friends\": [" + string.Join(", ", Enumerable.Range(10, 20).Select(id => "{\"fuserinfo\": {\"id\": " + id + ", \"user_name\": \"F" + id + "\", \"level\": 5}, \"isSteal\": false, \"is_captured\": 0, \"cottagesList\": {\"id\": {\"$int[]\": []}}}")) + "]}");
		Assert.True(run.Click("Camera/Panel_contents/Announcement/button_activity"));
		Assert.True(run.Click(Main + "buttons/13"));
		Assert.True(run.Until(() => GlobalData.userMsgList.Count == 4, 2));
		Assert.True(run.Click(Msg + "buttons"));
		Assert.NotNull(Player.Find(Msg + "battleLogItemParent/1"));
		// putBag "1, 0, 0, 0" marks message 1 as claimed. Its entry, number 2, shows the disabled
		// button.
		Assert.Contains("2/succeed/Button/disable", run.Screen(Msg + "battleLogItemParent"));
		// The filter checkbox hides claimed logs, which leaves only entry 1.
		Assert.True(run.Click(Msg + "BattleLogCb"));
		Assert.Null(Player.Find(Msg + "battleLogItemParent/2"));
		// The claim-all request is processing with type 0. Its reply lists message 4 in
		// putintobags, which marks that message claimed, and sets silver to 5200.
		Assert.True(run.Click(Msg + "buttons[4]"));   // all battle spoils
		Assert.True(Shown(run, "Gift claimed."));
		Assert.Equal(0, run.Server.Requests.Last(r => r.Cmd == "processing").Params.GetInt("type"));
		Assert.Equal(1, GlobalData.userMsgList.First(m => m.id == 4).is_put_bag);
		Assert.Equal(5200, GlobalData.userInfo.silver_count);

		Assert.True(run.Click(Msg + "buttons[1]"));
		// Refusing sends agree 0. feedbackfriend with sync_error 3 shows the full-list notice, and
		// message 2 stays unclaimed.
		Assert.True(run.Click(Msg + "friendLogItemParent/1/buttons/Button_jujue"));
		Assert.True(Shown(run, "Your friend list is full."));
		Assert.Equal(0, run.Server.Requests.Last(r => r.Cmd == "feedbackfriend").Params.GetInt("agree"));
		Assert.Equal(0, GlobalData.userMsgList.First(m => m.id == 2).is_put_bag);
		// With the list full (20 of 20), the request offers the VIP page instead of accept and refuse.
		Assert.True(run.Click(Msg + "buttons[3]"));
		// The friends page has to be opened first so that the count of 20 is loaded. The message
		// page is then reopened from the main page, and the request shows the VIP button.
		Assert.True(run.Click("Camera/Panel_UI/Functions/Functions/ScrollView/UIGrid/button_5"));
		Assert.True(run.UntilShown("Label_renshunumber  label \"20/20\"", 2));
		Assert.True(run.Click("Camera/Panel_UI/Functions/Functions/ScrollView/UIGrid/button_1"));
		Assert.True(run.Click(Main + "buttons/13"));
		Assert.True(run.Click(Msg + "buttons[1]"));
		Assert.True(Player.Find(Msg + "friendLogItemParent/1/buttons/Button_kaiqhaoyoushanxian").activeSelf);
	}

	[Fact]
	public void J39_sound_switches_are_kept_and_logout()
	{
		using GameRun run = GameRun.ToMainScene(GameRun.Replies(",\"newbie@Meishuihu\": {\"error\": \"4^0^0^newbie^" + GameRun.Md5Pass123 + "\"}, \"newbie\": {\"params\": {\"sync_error\": 2}}",
			",\"rename\": {\"name\": \"Lanwei\"}"));
		Assert.True(run.Click("Camera/UserInfo/system"));
		// Toggle 1 starts on. After toggles 1 and 0 are clicked, both stored switches read 0.
		Assert.Contains("SystemOption/1  toggle on", run.Screen("Camera/Panel_contents/SystemOption"));
		Assert.True(run.Click("Camera/Panel_contents/SystemOption/1"));
		Assert.True(run.Click("Camera/Panel_contents/SystemOption/0"));
		Assert.Equal(0, PlayerPrefs.GetInt("MusicSwitch"));
		Assert.Equal(0, PlayerPrefs.GetInt("SoundEffectSwitch"));
		Assert.True(run.Click("Camera/Panel_contents/SystemOption/close"));
		// Reopening the options shows toggle 1 still off, so the panel reads back the stored
		// value.
		Assert.True(run.Click("Camera/UserInfo/system"));
		Assert.Contains("SystemOption/1  toggle off", run.Screen("Camera/Panel_contents/SystemOption"));
		Assert.Contains("SureButton/Label  label \"Log out\"", run.Screen("Camera/Panel_contents/SystemOption"));

		// Logging out loads the LoginRegister scene and sends a logout request.
		Assert.True(run.Click("Camera/Panel_contents/SystemOption/2/SureButton"));
		Assert.True(run.Until(() => Application.loadedLevelName == "LoginRegister", 2));
		Assert.True(run.Until(() => run.Server.Requests.Any(r => r.Type == "logout"), 2));
		// A new user after the logout: the character scene runs without errors (each would be sent as a crash log).
		run.LogIn("newbie", "pass123");
		Assert.True(run.Click("Login/SelectServer/start"));
		Assert.True(run.UntilShown("CreateCharacter/scene/name  input \"Lanwei\""));
		// This condition is never true, so the call only runs the scene for one second. Errors in
		// that second would go out as crashlog requests, and the result of the wait is ignored.
		run.Until(() => false, 1);
		Assert.False(run.Sent("crashlog"));
	}

	[Fact]
	public void J40_errors_are_kept_sent_and_deleted_once_the_server_has_them()
	{
		string file = CrashFile;
		// File.Delete does not throw when the file is missing, so the test starts with no stored
		// log either way.
		File.Delete(file);
		using GameRun run = Run(",\"crashlog\": [{\"sync_error\": 1}, {}]");
		// Nothing is sent until an error is logged.
		Assert.False(run.Sent("crashlog"));
		Debug.LogError("first fault");
		Assert.True(run.Until(() => run.Sent("crashlog"), 2));
		Assert.StartsWith("first fault", run.Server.Requests.Last(r => r.Cmd == "crashlog").Params.GetUtfString("error_log"));
		Assert.True(run.UntilShown("message  label \"The server is busy. Please try again.\"", 2));
		Assert.True(File.Exists(file));

		Debug.LogError("second fault");
		Assert.True(run.Until(() => Count(run, "crashlog") == 2, 2));
		string log = run.Server.Requests.Last(r => r.Cmd == "crashlog").Params.GetUtfString("error_log");
		Assert.StartsWith("second fault", log);
		// The second send starts with the new error and still carries the first one, kept from the
		// file.
		Assert.Contains("first fault", log);
		// The file is removed only after a send succeeds.
		Assert.True(run.Until(() => !File.Exists(file), 2));
	}

	[Fact]
	public void J41_server_pushes_are_applied()
	{
		using GameRun run = Run("");
		// noticemsg type 1 with p1 and p2 is shown as a five-star recruit notice.
		run.Server.Push("noticemsg", SFSJson.ReadObject("{\"type\": 1, \"p1\": \"Guanyu\", \"p2\": \"Yun Xia\"}"));
		Assert.True(run.UntilShown("Notice/panel_label/Label  label \"Guanyu recruited the 5-star hero Yun Xia!\"", 2));
		run.Server.Push("hasnewmsg", SFSJson.ReadObject("{\"has_new_msg_2\": 1}"));
		Assert.True(run.Until(() => Player.Find(Main + "buttons/13/Sprite").activeInHierarchy, 2));
		run.Server.Push("refreshsilver", SFSJson.ReadObject("{\"silver_count\": 7000}"));
		Assert.True(run.UntilShown("silver/Label  label \"7000\"", 2));
		// d_hire adds the pushed hero to UserHeroList as its third entry.
		run.Server.Push("d_hire", SFSJson.ReadObject("{\"finalhero\": {\"id\": 9, \"user_id\": 1, \"hero_id\": 3, \"level\": 1}}"));
		Assert.True(run.Until(() => GlobalData.UserHeroList.Count == 3, 2));
		Assert.Equal(3, GlobalData.UserHeroList[2].hero_id);
	}

	[Fact]
	public void J41_replies_cached_for_their_time_and_reconnect_with_relogin()
	{
		using GameRun run = Run(",\"get_user_msg\": {}");
		Assert.True(run.Click(Main + "buttons/13"));
		Assert.True(run.Until(() => run.Sent("get_user_msg"), 1));
		// A reopen only a few frames later reuses the cached reply, so get_user_msg stays at one
		// request.
		Player.RunFrames(2);
		Assert.True(run.Click(Msg + "buttons[3]"));
		Assert.True(run.Click(Main + "buttons/13"));
		Player.RunFrames(5);
		Assert.Equal(1, Count(run, "get_user_msg"));
		Assert.True(run.Click(Msg + "buttons[3]"));
		// After 1.2 seconds the cached reply is no longer used, and reopening sends get_user_msg
		// again.
		Player.Wait(1.2f);
		Assert.True(run.Click(Main + "buttons/13"));
		Assert.True(run.Until(() => Count(run, "get_user_msg") == 2, 2));

		// The port is kept so that the restarted server takes the same address.
		int port = run.Server.Port;
		run.Server.Stop();
		Player.Wait(0.5f);
		// A request made while the connection is down is sent once the re-login has worked.
		Player.Wait(1.2f);
		Assert.True(run.Click(Msg + "buttons[3]"));
		Assert.True(run.Click(Main + "buttons/13"));
		// The restarted server uses the default replies. The re-login shows up as a second login
		// request for player1 in the Game zone, and after it the delayed get_user_msg goes out as
		// the third.
		run.Server.Start(port, GameRun.Replies(), GameRun.Data);
		Assert.True(run.Until(() => run.Server.Requests.Count(r => r.Type == "login" && r.Cmd == "player1" && r.Zone == "Game") == 2, 5));
		Assert.True(run.Until(() => Count(run, "get_user_msg") == 3, 2));
		// The message page is still the last page after the reconnect.
		Assert.Equal(Tags.uiMsgPage, BaseUI.GetLastPageTag());
	}
}
