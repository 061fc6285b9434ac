// J17, J18, J27-J29, J31-J33, J35: estate, raids, stages, battle playback, PvP, melee, ladder, sworn heroes, world boss.
using System.Linq;
using UnityEngine;
using Xunit;

public class BattleTests
{
	const string Fight = "Camera/Battle/mCamera";

	// A fight reply: player1's hero 1 against hero 2 over two rounds, 20 + 30 silver dropped; extra: more ",\"key\": value" entries.
	static string Battle(int result, string extra = "") => "{\"Result\": " + result + ", \"a_potency\": {\"$int[]\": [500]}, \"d_potency\": {\"$int[]\": [300]},"
		+ " \"Attack_List\": {\"id\": {\"$int[]\": [1]}, \"hero_id\": {\"$int[]\": [1]}, \"level\": {\"$int[]\": [5]}},"
		+ " \"Defend_List\": {\"id\": {\"$int[]\": [9]}, \"hero_id\": {\"$int[]\": [2]}, \"level\": {\"$int[]\": [3]}},"
		+ " \"BattleList\": {\"type\": {\"$int[]\": [0, 0]}, \"attack_potency\": {\"$int[]\": [450, 400]}, \"defend_potency\": {\"$int[]\": [150, 0]},"
		+ " \"silver_count\": {\"$int[]\": [20, 30]}}" + extra + "}";

	[Fact]
	public void J31_melee_stats_ranking_and_an_attack()
	{
		using GameRun run = GameRun.ToMainScene(GameRun.Replies(commands:
			",\"getmelee\": [{\"time\": 3600, \"atk_top\": 3, \"def_top\": 0, \"mAtk\": {\"apply_times\": 2, \"value\": 40, \"atk_times\": 5}},"
			+ " {\"time\": 3500, \"atk_top\": 2, \"def_top\": 0, \"mAtk\": {\"apply_times\": 3, \"value\": 55, \"atk_times\": 6}}],"
			+ "\"getmeleerank\": {\"atk_top\": 3, \"def_top\": 0, \"mAtk\": {\"value\": 40}, \"next\": \"21:00\", \"TopAtk\": [{\"user_name\": \"Wolf\", \"atk_times\": 9, \"value\": 90}]},"
			+ "\"battlemelee\": " + Battle(1, ",\"userinfo\": {\"silver_count\": 5050, \"wheat_count\": 50, \"shiqi_count\": 50}")));
		Assert.True(run.Click("Camera/MainUIPanel/MainPage/buttons[23]"));
		Assert.True(run.UntilShown("GongJiJiFen  label \"40\"", 3), run.Screen("Camera/MainUIPanel"));
		Assert.Contains("GongJiCanZhanNum  label \"2/5\"", run.Screen("Camera/MainUIPanel/MeleePage"));
		Assert.Contains("FangYuPaiMing  label \"0\"", run.Screen("Camera/MainUIPanel/MeleePage"));

		Assert.True(run.Click("Camera/MainUIPanel/MeleePage/mLookRank"));
		Assert.True(run.UntilShown("uigrid_atk/0/mNiChen  label \"Wolf\"", 3));
		Assert.Contains("mRankContent/WoDePaiMing  label \"3\"", run.Screen());

		Assert.True(run.Click("Camera/MainUIPanel/MeleePage/mRankContent/mRankBack"));
		Assert.True(run.Click("Camera/MainUIPanel/MeleePage/buttom_attack"));
		Assert.True(run.Until(() => Player.Find(Fight + "/victory")?.activeInHierarchy == true, 30));
		Assert.Equal(0, run.Server.Requests.Last(r => r.Cmd == "battlemelee").Params.GetInt("type"));
		Assert.True(run.Click(Fight + "/victory/3"));
		Assert.True(run.UntilShown("GongJiCanZhanNum  label \"3/5\"", 3));
		Assert.Equal(5050, GlobalData.userInfo.silver_count);
	}
}
