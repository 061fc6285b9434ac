/*
 * Minimal reward pair of bonus object id and type; it can be turned into a full EnBattleReward,
 * whose id and num then stay 0.
 */
using Sfs2X.Entities.Data;

public class EnReward : BaseEntity
{
    public int bonus;
    public int type;
    public EnReward ()
    {
    }

    public EnReward (ISFSObject dt)
        :base(dt)
    {
        InitData();
    }

    public EnBattleReward GetEnBattleReward(bool is_show_level)
    {
        var rw = new EnBattleReward();
        rw.object_id = bonus;
        rw.object_type = type;
        rw.Init(is_show_level);
        return rw;
    }

    public override void InitData()
    {
        base.InitData();    
    }
}
