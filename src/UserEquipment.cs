/*
 * Holds one owned equipment entry with its level, experience and two hero ids. InitData links it
 * to the Equipment definition by equipment_id, and CopyFrom copies every field and shares that
 * definition.
 */
using Sfs2X.Entities.Data;

public class UserEquipment : BaseEntity
{
	public int id;
	public int user_id;
	public int equipment_id;
	public int exp;
	public int level;
	public int hero_id;
	public int hero_id_1;

	public Equipment equipment;

	public UserEquipment()
	{
		
	}
	
	public UserEquipment(ISFSObject dt)
		: base(dt)
	{			
		InitData();	
	}
	
	public override void InitData()
	{
        base.InitData();
        this.equipment = (Equipment)GlobalData.equipmentList[this.equipment_id.ToString()];
	}

	public void CopyFrom(UserEquipment ue)
	{
		this.id = ue.id;
		this.user_id = ue.user_id;
		this.equipment_id = ue.equipment_id;
		this.exp = ue.exp;
		this.level = ue.level;
		this.hero_id = ue.hero_id;
		this.hero_id_1 = ue.hero_id_1;
		this.equipment = ue.equipment;
	}
}
