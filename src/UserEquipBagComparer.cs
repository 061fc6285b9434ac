using System.Collections.Generic;

/// <summary>
/// Order of the equipment bag: worn equipment first, then by level, highest first, then by
/// equipment id.
/// </summary>
public class UserEquipBagComparer : IComparer<UserEquipment>
{
	public int Compare(UserEquipment x, UserEquipment y)
	{
		int c = (y.hero_id > 0 || y.hero_id_1 > 0).CompareTo(x.hero_id > 0 || x.hero_id_1 > 0);
		if (c == 0)
		{
			c = y.level.CompareTo(x.level);
		}
		return c != 0 ? c : x.equipment_id.CompareTo(y.equipment_id);
	}
}
