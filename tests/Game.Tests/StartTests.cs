// J1-J5: the start, from the first scene through login, the tables, character creation and the main scene.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
	/// <summary>
	/// The splash shows once at startup and is not shown again when the login scene is reloaded.
	/// </summary>
	[Fact]
	public void J1_splash_shows_once_then_the_login_objects()
	{
		using GameRun run = GameRun.Start(GameRun.Replies());
		// UntilShown polls the screen dump for the splash background texture, with a limit of 1.
		Assert.True(run.UntilShown("Splash/mBackground2  texture \"Background\"", 1));
		Assert.False(Player.Find("Login").activeSelf);
		// The login objects must turn active within a limit of 4, and by then the splash must be
		// inactive.
		Assert.True(run.Until(() => Player.Find("Login").activeSelf, 4));
		Assert.False(Player.Find("Splash").activeSelf);
		// Loading the login scene directly shows the login objects at once, without the splash.
		Player.LoadScene("LoginRegister");
		Assert.True(Player.Find("Login").activeSelf);
	}

	[Fact]
	public void J2_server_list_wrong_password_and_login()
	{
		string servers = "id:1,name:East,ip:127.0.0.1,state:1,sort_id:1,server_zone:Game^id:2,name:West,ip:127.0.0.1,state:1,type:2,sort_id:2,server_zone:Game";
		using GameRun run = GameRun.Start(GameRun.Replies(",\"baduser@Meishuihu\": {\"error\": \"12\"}", "", servers));
		// The client's first request, request_msg, is sent before any login is attempted.
		Assert.True(run.Until(() => run.Server.Requests.Count > 0));
		Assert.Equal("request_msg", run.Server.Requests[0].Cmd);
		// The reply for baduser carries error 12, which the client must show as the wrong-password
		// dialog.
		run.LogIn("baduser", "wrong1");
		Assert.Contains("message  label \"Wrong password.\"", run.Screen("SmallUI"));
		// The tip box has to be dismissed before any other button can be clicked.
		Assert.True(run.Click("SmallUI/tipBox/sure"));
		Assert.True(run.Click("Login/SelectServer/server"));
		string list = run.Screen("Login/Serverpage/list/grid");
		Assert.Contains("0/name  label \"East\"", list);
		Assert.Contains("1/name  label \"West\"", list);
		Assert.Contains("1/state  label \"爆满\"", list);
		// Clicking grid row 0 is what sets GlobalData.curServer.
		Assert.True(run.Click("Login/Serverpage/list/grid/0"));
		Assert.Equal("East", GlobalData.curServer.name);

		run.LogIn("player1234567", "pass123");   // 13 characters: refused before anything is sent
		Assert.Contains("message  label \"User names need 4 to 12 letters or digits.\"", run.Screen("SmallUI"));
		// A login request uses the user name as its command, so no request with the rejected name
		// may appear.
		Assert.DoesNotContain(run.Server.Requests, r => r.Cmd == "player1234567");
		Assert.True(run.Click("SmallUI/tipBox/sure"));
		run.LogIn("player1", "pass123");
		Assert.Contains("user/name  label \"player1\"", run.Screen("Login/SelectServer"));
		// The saved password is the digest GameRun.Md5Pass123, not the typed text.
		Assert.Equal(GameRun.Md5Pass123, PlayerPrefs.GetString("user_pwd", ""));
		Assert.True(run.Click("Login/SelectServer/start"));
		Assert.True(run.Until(() => Application.loadedLevelName == "MainScene"));
		// The login request's zone comes from the selected server's server_zone field.
		Assert.Equal("Game", run.Server.Requests.Last(r => r.Cmd == "player1").Zone);
	}

	[Fact]
	public void J2_register_change_password_and_the_login_server_notices()
	{
		using GameRun run = GameRun.Start(GameRun.Replies(",\"user_reg@Meishuihu\": {\"error\": \"-1^1^0^player3^" + GameRun.Md5Pass123 + "\"},"
			+ "\"changePwd_reg@Meishuihu\": {\"error\": \"15^0^0^player1^newmd5\"}, \"notice@Meishuihu\": {\"error\": \"99^Notice^Back at noon.^0\"},"
			+ "\"oldversion@Meishuihu\": {\"error\": \"2^http://localhost/update\"}, \"closed@Meishuihu\": {\"error\": \"1\"}"));
		// The server selection only appears after the tables have loaded, so the limit here is
		// larger.
		Assert.True(run.Until(() => Player.Find("Login/SelectServer").activeSelf, 60));
		Assert.True(run.Click("Login/SelectServer/user"));
		Assert.True(run.Click("Login/loginBox/login/0"));
		Assert.True(run.Type("Login/loginBox/register/user", "player3"));
		Assert.True(run.Type("Login/loginBox/register/password", "pass123"));
		Assert.True(run.Type("Login/loginBox/register/password2", "pass124"));
		Assert.True(run.Click("Login/loginBox/register/1"));
		Assert.Contains("message  label \"The two passwords differ.\"", run.Screen("SmallUI"));
		// The password mismatch is caught on the client, so no user_reg request is sent.
		Assert.False(run.Sent("user_reg"));
		Assert.True(run.Click("SmallUI/tipBox/sure"));
		Assert.True(run.Type("Login/loginBox/register/password2", "pass123"));
		Assert.True(run.Click("Login/loginBox/register/1"));
		Assert.True(run.UntilShown("msgLabel  label \"Registered. Welcome!\"", 5));
		// Registration sends the plain password, while the reply's last field supplies the stored
		// digest and the reply also sets the saved user name.
		Assert.Equal("pass123", run.Server.Requests.Single(r => r.Cmd == "user_reg").Params.GetUtfString("user_pwd"));
		Assert.Equal("player3", PlayerPrefs.GetString("user_name", ""));
		Assert.Contains("user/name  label \"player3\"", run.Screen("Login/SelectServer"));

		Assert.True(run.Click("Login/SelectServer/user"));
		Assert.True(run.Click("Login/loginBox/login/2"));
		Assert.True(run.Type("Login/loginBox/password/user", "player1"));
		Assert.True(run.Type("Login/loginBox/password/old", "pass123"));
		Assert.True(run.Type("Login/loginBox/password/new", "pass456"));
		Assert.True(run.Type("Login/loginBox/password/new2", "pass456"));
		Assert.True(run.Click("Login/loginBox/password/1"));
		Assert.True(run.UntilShown("message  label \"Password changed.\"", 5));
		Assert.Equal("pass456", run.Server.Requests.Single(r => r.Cmd == "changePwd_reg").Params.GetUtfString("new_pwd"));
		// user_pwd takes the last reply field, "newmd5", rather than anything typed.
		Assert.Equal("newmd5", PlayerPrefs.GetString("user_pwd", ""));
		// After the change succeeds, the box returns to the login tab.
		Assert.True(Player.Find("Login/loginBox/login").activeSelf);
		Assert.True(run.Click("SmallUI/tipBox/sure"));

		// The notice reply's second and third fields become the dialog title and message.
		run.LogIn("notice", "pass123");
		Assert.Contains("title  label \"Notice\"", run.Screen("SmallUI"));
		Assert.Contains("message  label \"Back at noon.\"", run.Screen("SmallUI"));
		Assert.True(run.Click("SmallUI/tipBox/sure"));
		run.LogIn("oldversion", "pass123");
		Assert.Contains("message  label \"A new version is out. Please update the game.\"", run.Screen("SmallUI"));
		Assert.True(run.Click("SmallUI/tipBox/sure"));
		// Confirming the old-version dialog opens the URL from the reply and asks the application
		// to quit.
		Assert.Equal("http://localhost/update", Application.openedUrls.Single());
		Assert.True(Application.quitRequested);
		// A reply of error 1 means maintenance.
		run.LogIn("closed", "pass123");
		Assert.Contains("message  label \"The server is under maintenance. Please try again later.\"", run.Screen("SmallUI"));
	}

	[Fact]
	public void J3_tables_download_to_the_cache_and_load()
	{
		using GameRun run = GameRun.Start(GameRun.Replies());
		// IsInit turns true only after every table has been downloaded and loaded.
		Assert.True(run.Until(() => ResUpdate.IsInit));
		string cached = File.ReadAllText(ResUpdate.GetLocal_Res_Url("prisalio_level"));
		// Trailing newlines are trimmed from the source table, so only its content is compared.
		string table = File.ReadAllText(Path.Combine(GameRun.Data, "server", "Config", "prisalio_level.txt")).TrimEnd('\n');
		// The cached copy is stored DES-encrypted, so it must differ from the plain table but
		// decrypt back to it.
		Assert.NotEqual(table, cached);
		Assert.Equal(table, ResUpdate.DecryptDES(cached, "KEY_HERE"));
		// These counts must match the level table and the set of CSV tables in the test data.
		Assert.Equal(20, GlobalData.LevelList.Count);
		Assert.Equal(11, GlobalData.csvTable.Count);
		Assert.True(Player.Find("Login/SelectServer").activeSelf);
		Assert.False(Player.Find("Login/Loading").activeSelf);
	}

	[Fact]
	public void J3_unreachable_resource_url_offers_a_retry()
	{
		using GameRun run = GameRun.Start(GameRun.Replies(resUrl: "http://127.0.0.1:1/"));
		// Nothing listens on port 1 of the loopback address, so the resource download fails and a
		// retry dialog appears.
		Assert.True(run.UntilShown("message  label \"The update could not be downloaded. Try again?\""));
		Assert.True(Player.Find("Login/Loading").activeSelf);
		Assert.False(ResUpdate.IsInit);
		Assert.True(run.Click("SmallUI/tipBox/sure"));
		// The retry fails again, so the tip box reappears and server selection stays hidden.
		Assert.True(run.Until(() => Player.Find("SmallUI/tipBox").activeSelf));
		Assert.False(Player.Find("Login/SelectServer").activeSelf);
	}

	[Fact]
	public void J4_new_user_names_a_character_and_goes_through_the_plot()
	{
		using GameRun run = GameRun.Start(GameRun.Replies(
			",\"newbie@Meishuihu\": {\"error\": \"4^0^0^newbie^" + GameRun.Md5Pass123 + "\"}, \"newbie\": {\"params\": {\"sync_error\": 2}}",
			",\"rename\": {\"name\": \"Lanwei\"}, \"choose\": {}"));
		// The game-zone reply with sync_error 2 sends the client to character creation. The rename
		// reply pre-fills the name "Lanwei".
		run.LogIn("newbie", "pass123");
		Assert.True(run.Click("Login/SelectServer/start"));
		Assert.True(run.UntilShown("CreateCharacter/scene/name  input \"Lanwei\""));
		Assert.Contains("hero/name  label \"Lan Wei\"", run.Screen());

		// The backspace leaves a name the client rejects as too short, before any choose request
		// is sent.
		Assert.True(run.Type("CreateCharacter/scene/name", "\b"));
		Assert.True(run.Click("CreateCharacter/scene/choose"));
		Assert.Contains("message  label \"The name is too short.\"", run.Screen("SmallUI"));
		Assert.False(run.Sent("choose"));
		Assert.True(run.Click("SmallUI/tipBox/sure"));

		Assert.True(run.Type("CreateCharacter/scene/name", "Zhaoyun"));
		Assert.True(run.Click("CreateCharacter/scene/choose"));
		Assert.True(run.Until(() => Player.Find("Plot")?.activeSelf == true));
		GameServer.Server.Request choose = run.Server.Requests.Single(r => r.Cmd == "choose");
		Assert.Equal("Zhaoyun", choose.Params.GetUtfString("name"));
		Assert.Equal(1, choose.Params.GetInt("hero_id"));   // Lan Wei's id, CreateCharacter_Hero_1
		UIButton next = Player.Find("Plot/next").GetComponent<UIButton>();
		// The plot has three pages, and the next button is disabled for a while on each one, so
		// every click first waits for it to turn enabled.
		for (int i = 0; i < 3; i++)
		{
			Assert.True(run.Until(() => next.isEnabled, 3));
			Assert.True(run.Click("Plot/next"));
		}
		Assert.True(run.Until(() => Application.loadedLevelName == "MainScene"));
		// The main scene counts as ready once the user name label is shown.
		Assert.True(run.UntilShown("Camera/UserInfo/name/Label"));
	}

	[Fact]
	public void J5_main_scene_loads_the_player_and_grows_wheat()
	{
		using GameRun run = GameRun.ToMainScene(GameRun.Replies());
		// Entering the main scene sends the load request, whose reply fills GlobalData.userInfo
		// and the hero list.
		Assert.True(run.Sent("load"));
		Assert.Equal("player1", GlobalData.userInfo.user_name);
		Assert.Equal(2, GlobalData.UserHeroList.Count);
		string info = run.Screen("Camera/UserInfo");
		Assert.Contains("name/Label  label \"player1\"", info);
		Assert.Contains("lv_lbl  label \"LV.1\"", info);
		Assert.Contains("silver/Label  label \"5000\"", info);
		Assert.Contains("gold/Label  label \"100\"", info);
		// The line-up label shows 1/3.
		Assert.Contains("LineUp/TotalAp/Label  label \"1/3\"", run.Screen("Camera/Panel_contents/MainPage"));

		Level level = (Level)GlobalData.LevelList["1"];
		Player.RealSleepMs = 0;
		// The wait runs one unit past level 1's wheat interval, so a growth step has run. The
		// count must then read 51 both in GlobalData.userInfo and on the screen label.
		Player.Wait(level.plus_wheat_time + 1);
		Assert.Equal(51, GlobalData.userInfo.wheat_count);
		Assert.Contains("wheat/Label_1  label \"51\"", run.Screen("Camera/UserInfo"));
	}
}
