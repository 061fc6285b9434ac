// J16, J19-J26: recruiting, the hero, equipment and item bags, the lineup, inheritance, smelting, attribute change and compound.
using System.Linq;
using UnityEngine;
using Xunit;

public class HeroTests
{
	// player1's load reply with the hero jobs' lists (heroes 1-2 in lineup 1, hero 3 in the bag), then more command entries.
	static string Replies(string commands = "", string load = "")
	{
		return GameRun.Replies(commands: ",\"load\": {\"userinfo\": {\"id\": 1, \"user_name\": \"player1\", \"level\": 10, \"exp\": 0, \"gold_count\": 100,"
			+ " \"silver_count\": 5000, \"wheat_count\": 50, \"shiqi_count\": 50, \"complete_tutorial\": 8, \"cur_line_up\": 1}, \"friendsCount\": 0, \"index\": 0,"
			+ " \"userhero\": {\"id\": {\"$int[]\": [1, 2, 3]}, \"user_id\": {\"$int[]\": [1, 1, 1]}, \"hero_id\": {\"$int[]\": [1, 2, 3]}, \"level\": {\"$int[]\": [3, 1, 1]},"
			+ " \"type\": {\"$int[]\": [1, 1, 0]}, \"battle_order_1\": {\"$int[]\": [1, 2, 0]}},"
			+ " \"userhire\": {\"id\": {\"$int[]\": [1, 2, 3, 4]}, \"grade\": {\"$int[]\": [1, 2, 3, 4]}, \"is_active\": {\"$int[]\": [1, 0, 0, 0]}, \"is_first\": {\"$int[]\": [0, 0, 0, 1]}}"
			+ load + "}" + commands);
	}

	static string Tip(GameRun run) => run.Screen("SmallUI/tipBox");

	const string Hire = "Camera/MainUIPanel/HireBuild/hirePage";

	[Fact]
	public void J16_recruit_one_hero_then_a_batch_that_sells_the_low_stars()
	{
		using GameRun run = GameRun.ToMainScene(Replies(
			",\"hire2\": {\"hire_result\": {\"id\": 4, \"user_id\": 1, \"hero_id\": 6, \"level\": 1}, \"silver_count\": 4000, \"grade\": 1, \"isactive\": true}"
			+ ",\"hire_batch\": {\"success_hero\": [{\"id\": 5, \"hero_id\": 4, \"level\": 1}], \"fail_hero\": [{\"id\": 6, \"hero_id\": 6, \"level\": 1}], \"grade\": 2, \"silver_count\": 3000}"));
		Assert.True(run.Click("Camera/MainUIPanel/MainPage/buttons[26]"));
		Assert.Contains("1/Texture/cost/Label_2  label \"1000\"", run.Screen(Hire));
		Assert.Contains("2/Texture_gray", run.Screen(Hire));

		Assert.True(run.Click(Hire + "/1"));
		Assert.True(run.UntilShown("content/4/name  label \"Old Ma\"", 2));
		Assert.Equal(1, run.Server.Requests.Single(r => r.Cmd == "hire2").Params.GetInt("grade"));
		Assert.Equal(4000, GlobalData.userInfo.silver_count);
		Assert.Contains("labels[1]  label \"4000\"", run.Screen(Hire));
		Assert.Contains("2/Texture/cost/Label_2  label \"5000\"", run.Screen(Hire));
		Assert.Equal(4, GlobalData.UserHeroList.Count);

		Assert.True(run.Click(Hire + "/setting"));
		Assert.True(run.Click(Hire + "/saleList/2"));
		Assert.True(run.Click(Hire + "/batch"));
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
		Assert.True(run.Click("Camera/MainUIPanel/MainPage/buttons[26]"));
		Assert.True(run.Click(Hire + "/2"));
		Assert.False(run.Sent("hire2"));

		Assert.True(run.Click(Hire + "/1"));
		Assert.True(run.UntilShown("message  label \"The recruit list is full.\"", 2));
		Assert.Equal(3, GlobalData.UserHeroList.Count);
		Assert.True(run.Click("SmallUI/tipBox/sure"));

		Assert.True(run.Click(Hire + "/1"));
		Assert.True(run.UntilShown("content/4", 2));
		Assert.True(run.Click(Hire + "/2"));
		Assert.Contains("message  label \"Not enough silver.\"", Tip(run));
		Assert.Equal(2, run.Server.Requests.Count(r => r.Cmd == "hire2"));
	}

	const string Bag = "Camera/MainUIPanel/HeroBagPage";
	const string HeroTab = Bag + "/heroRegion";

	static void OpenHeroTab(GameRun run)
	{
		Assert.True(run.Click("Camera/Functions/Functions/ScrollView/UIGrid/button_2"));
		Assert.True(run.Click(Bag + "/tabs/hero"));
	}

	[Fact]
	public void J19_hero_bag_sells_a_chosen_bag_hero_but_not_one_in_the_lineup()
	{
		using GameRun run = GameRun.ToMainScene(Replies(",\"sell\": {\"sell_ids\": {\"$int[]\": [3]}, \"silver\": 320, \"cursilver\": 5320}"));
		OpenHeroTab(run);
		string bag = run.Screen(HeroTab);
		Assert.Contains("bagPage/star3/select", bag);
		Assert.Contains("bagPage/own/count  label \"Owned: 3\"", bag);
		Assert.Contains("list/0/3/Label  label \"Mei Ling\"", bag);

		Assert.True(run.Click(HeroTab + "/bagPage/list/0/1"));
		Assert.Contains("bottomRegion/sell/disable", run.Screen(HeroTab));
		Assert.True(run.Click(HeroTab + "/bottomRegion/sell"));
		Assert.False(run.Sent("sell"));

		Assert.True(run.Click(HeroTab + "/bagPage/list/0/1"));
		Assert.True(run.Click(HeroTab + "/bagPage/list/0/3"));
		Assert.Contains("bottomRegion/sellInfo/silver  label \"320\"", run.Screen(HeroTab));
		Assert.True(run.Click(HeroTab + "/bottomRegion/sell"));
		Assert.True(run.UntilShown("msgLabel  label \"Got 320 silver.\"", 2));
		Assert.Equal(new[] { 3 }, run.Server.Requests.Single(r => r.Cmd == "sell").Params.GetIntArray("sell_ids"));
		Assert.Equal(5320, GlobalData.userInfo.silver_count);
		Assert.DoesNotContain("Mei Ling", run.Screen(HeroTab));
		Assert.Contains("bagPage/own/count  label \"Owned: 2\"", run.Screen(HeroTab));
	}
}
