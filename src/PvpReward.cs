/*
 * Reward tier for a range of ranking positions; reward_str localizes reward_str_key again on every
 * read.
 */
using Sfs2X.Entities.Data;
using UnityEngine;

public class PvpReward : BaseEntity
{
    public int id;
    /// <summary>
    /// 排名区间上限
    /// </summary>
    public int ranking_top;

    /// <summary>
    /// 排名区间下限
    /// </summary>
    public int ranking_bottom;

    public int type;

    public int reward_value;

    public string reward_str_key;


    public PvpReward(ISFSObject dt)
        : base(dt)
    {

    }


    public PvpReward()
    {
    }

    public string reward_str
    {
        get
        {
            return Helper.GetLocalizationValue(reward_str_key);
        }
    }



}
