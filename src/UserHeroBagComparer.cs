using System.Collections.Generic;

/// <summary>
/// Order of the hero bag: heroes in a line-up first, then by level, highest first, then by hero id.
/// </summary>
public class UserHeroBagComparer : IComparer<UserHero>
{
	public int Compare(UserHero x, UserHero y)
	{
		int c = (y.type != 0).CompareTo(x.type != 0);
		if (c == 0)
		{
			c = y.level.CompareTo(x.level);
		}
		return c != 0 ? c : x.hero_id.CompareTo(y.hero_id);
	}
}
