using Sfs2X.Entities.Data;

public class PveInfo : BaseEntity
{
    public int id;

    /// <summary>
    /// 我的ID
    /// </summary>
    public int user_id;

    /// <summary>
    /// 敌人ID
    /// </summary>
    public int enemy_uid;

    /// <summary>
    /// 敌人名称
    /// </summary>
    public string user_name;

    /// <summary>
    /// 被攻击时间
    /// </summary>
    public int attack_time;

    /// <summary>
    /// 被掠夺的次数
    /// </summary>
    public int attack_count;

    /// <summary>
    /// 是否胜利。1为胜利，0为失败
    /// </summary>
    public int is_victory;

    /// <summary>
    /// 是否是机器人
    /// </summary>
    public int is_dummy;

    /// <summary>
    /// type. 1为掠夺，2为竞技
    /// </summary>
    public int type;

    /// <summary>
    /// 掠夺后的排名.若输了，默认为0
    /// </summary>
    public int plunder_top;

    /// <summary>
    /// 胜利后到达的排名
    /// </summary>
    public int attack_top;

    /// <summary>
    /// 掉落银币数量
    /// </summary>
    public int silver_count;

    /// <summary>
    /// 掠夺银币数量
    /// </summary>
    public int plunder_silver;

    public int level;

    public PveInfo(ISFSObject dt)
        : base(dt)
    {
    }

    public PveInfo()
    {

    }


}
