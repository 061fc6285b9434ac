using System.Collections.Generic;

/// <summary>
/// Campaign section row (prisalio_pve_principal), in file order: chapter pve_principal_id, section
/// pve_section_id, and what the section shows (pve_section_show_type 0 hero, 1 item, 2 equipment,
/// of id pve_section_show_id).
/// </summary>
public class PvePlot : BaseEntity
{
	public int id;
	public int pve_principal_id;
	public int pve_section_id;
	public int pve_section_show_id;
	public int pve_section_show_type;

	List<Pve> list;

	/// <summary>
	/// The stages of this section: unless set, the rows of GlobalData.PveTable with its ids, in
	/// table order.
	/// </summary>
	public List<Pve> List
	{
		get
		{
			if (list == null)
			{
				list = GlobalData.PveTable.FindAll(p => p.pve_principal_id == pve_principal_id && p.pve_section_id == pve_section_id);
			}
			return list;
		}
		set
		{
			list = value;
		}
	}
}
