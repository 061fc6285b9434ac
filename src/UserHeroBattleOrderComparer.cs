using System.Collections.Generic;

/// <summary>
/// Order of a line-up by battle order: battle_order_1 in line-up 1, battle_order_2 otherwise
/// (the player's current line-up).
/// </summary>
public class UserHeroBattleOrderComparer : IComparer<UserHero>
{
	public int Compare(UserHero x, UserHero y)
	{
		if (GlobalData.userInfo.cur_line_up == 1)
		{
			return x.battle_order_1.CompareTo(y.battle_order_1);
		}
		return x.battle_order_2.CompareTo(y.battle_order_2);
	}
}
