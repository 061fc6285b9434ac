/*
 * Holds one battle reward entry and turns it into the matching player-side model: a hero for
 * object_type 0, a bag item for 1 and equipment for 2. The static builders look the object id up
 * in global tables and substitute an empty model when nothing is found, so the inner object is
 * never null. GetEnReward and EnReward.GetEnBattleReward convert between this class and the
 * two-field reward form.
 */
using Sfs2X.Entities.Data;

public class EnBattleReward  : BaseEntity
{
    public int id;
    public int num;
    public int object_id;
    public int object_type;
    public int wx_skill_id;
    public UserBag  Item;
    public UserEquipment Equipment;
    public UserHero Hero;

    public EnBattleReward()
    {
    }
    
    public EnBattleReward(ISFSObject dt)
        :base(dt)
    {
        // InitData here calls the base InitData and then Init, which calls it again, so the base
        // step runs twice per construction.
        InitData();
    }
    public EnReward GetEnReward
    {
        get{
            // Builds a new object on each access that carries only object_id and object_type; id
            // and num are not included.
            var rw  = new EnReward();
            rw.bonus = object_id;
            rw.type = object_type;
            return rw;
        }
    }
	public void Init(bool is_show_level=true)
	{
        base.InitData();
		// Any other object_type builds nothing and leaves all three models as they were.
		if(object_type == 0)
		{
            Hero = GetUserHero(id, object_id, num,wx_skill_id, is_show_level);
		}
        else if (object_type == 1)
		{ 
			Item = GetUserBag( id, object_id , num);			
		}
		else if(object_type == 2)
		{
            Equipment = GetUserEquipment(id, object_id, num);			
		}
	}

    
    public static UserHero GetUserHero(int id, int object_id, int num,int wx_skill_id = 0, bool is_show_level = true)
    {
        var hr = new UserHero();
        hr.id = id;
        if (GlobalData.userInfo != null)
        {
            hr.user_id = GlobalData.userInfo.id;
        }
        hr.hero_id = object_id;
        hr.wx_skill_id = wx_skill_id;
        hr.level = is_show_level ?1 :0;
        hr.hero = (CsvData)GlobalData.csvTable[object_id.ToString()];
        if(hr.hero == null){
            hr.hero = new CsvData();
        }
        return hr;
    }

    public static UserBag GetUserBag(int id, int object_id, int num)
    {
        var it = new UserBag();
        it.id = id;
        it.item_id = object_id;
        it.item = (Item)GlobalData.ItemList[object_id.ToString()];
        if (it.item != null)
        {
            it.name = it.item.name;
        }
        else
        {
            it.item = new Item();
        }
        it.num = num;
        if (GlobalData.userInfo != null)
        {
            it.user_id = GlobalData.userInfo.id;
        }
        return it;
    }

    public static UserEquipment GetUserEquipment(int id, int object_id, int num)
    {
        var it = new UserEquipment();
        it.equipment = (Equipment)GlobalData.equipmentList[object_id.ToString()];
        it.id = id;
        if (GlobalData.userInfo != null)
        {
            it.user_id = GlobalData.userInfo.id;
        }
        if (it.equipment != null)
        {
            // Level is set to 1 only when the equipment config exists; a placeholder keeps the
            // default level.
            it.level = 1;
        }
        else
        {
            it.equipment = new Equipment();
        }
        return it;
    }

    public override void InitData()
	{
        base.InitData();
		this.Init(true);
	}



}
