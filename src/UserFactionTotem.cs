/*
 * Represents a totem owned by the player's faction. Building it from server data runs InitData,
 * which links the matching Totem definition. GetFactiorTotemFunctionParm returns a type's factor
 * and start time from GlobalData.myUserFaction while the effect window is open. Otherwise it
 * requests the totem list, and HandleGetTotemList rebuilds GlobalData.userFactionTotemList and
 * GlobalData.myUserFaction.
 */
using UnityEngine;
using Sfs2X.Entities.Data;
using System.Collections.Generic;

public class UserFactionTotem : BaseEntity
{

    public int id;
    public int faction_id;
    public int totem_id;
    public string totem_name_key;
    public int totem_level;
    public int totem_exp;
    public int totem_type;
    public int f_start_time;

    public Totem totem;

    public UserFactionTotem()
    {
    }

    public UserFactionTotem(ISFSObject dt)
        : base(dt)
    {
        // InitData runs after the base constructor, so totem_type and totem_level are already set
        // when the lookup key is built.
        this.InitData();
    }

    public override void InitData()
    {
        base.InitData();
        // The key joins type and level; type 2 at level 3 looks up "2_3".
        totem = (Totem)GlobalData.totemList[totem_type+"_"+ totem_level];
    }

    public struct TotemFuncitonParm
    {
        public float factor;
        public int startTime;
    }

    /// <summary>
    /// Only the first totem in the list with a matching type is checked, because of the break.
    /// Level 0 or no match returns the default struct (factor 0, startTime 0).
    /// </summary>
    public static TotemFuncitonParm GetFactiorTotemFunctionParm(int type)
    {
        TotemFuncitonParm parm = new TotemFuncitonParm();
        List<UserFactionTotem> list = GlobalData.userFactionTotemList;
        for (int i = 0; i < list.Count; i++)
        {
            UserFactionTotem userFactionTotem = list[i];
            if (userFactionTotem.totem_type == type)
            {
                int level = userFactionTotem.totem_level;
                if (level > 0)
                {
                    int time = Helper.GetCurrentTime();
                    int startTime = userFactionTotem.f_start_time;
                    FactionConfig config = GlobalData.factionConfig;
                    // The effect is active while the elapsed time is below faction_totem_f_time.
                    // For example, a start of 1000, a current time of 1500 and a window of 600
                    // gives 500 elapsed, so it counts as active.
                    if (time - startTime < config.faction_totem_f_time)
                    {
                        // Types 1 to 4 read their own totem_N fields; any other type leaves the
                        // defaults.
                        if (userFactionTotem.totem_type == 1)
                        {
                            parm.factor = GlobalData.myUserFaction.totem_1_factor;
                            parm.startTime = GlobalData.myUserFaction.totem_1_start_time;
                        }
                        else if (userFactionTotem.totem_type == 2)
                        {
                            parm.factor = GlobalData.myUserFaction.totem_2_factor;
                            parm.startTime = GlobalData.myUserFaction.totem_2_start_time;
                        }
                        else if (userFactionTotem.totem_type == 3)
                        {
                            parm.factor = GlobalData.myUserFaction.totem_3_factor;
                            parm.startTime = GlobalData.myUserFaction.totem_3_start_time;
                        }
                        else if (userFactionTotem.totem_type == 4)
                        {
                            parm.factor = GlobalData.myUserFaction.totem_4_factor;
                            parm.startTime = GlobalData.myUserFaction.totem_4_start_time;
                        }
                    }
                    else
                    {
                        //自动查询
                        ISFSObject dt = SFSObject.NewInstance();
                        // The request only refreshes global state for later calls; this call still
                        // returns the default struct.
                        NetworkManager.Instance.SendRequest(dt, Comands.totemList, true, HandleGetTotemList);
                    }
                }
                break;
            }
        }

        return parm;
    }

    private static void HandleGetTotemList(ISFSObject dt)
    {
        if (dt.ContainsKey("totems"))
        {
            ISFSArray sfsarray = dt.GetSFSArray("totems");
            int count = sfsarray.Size();
            if (count > 0)
            {
                // The old list is cleared only when the response holds at least one totem, so an
                // empty array keeps the existing list.
                GlobalData.userFactionTotemList.Clear();
            }
            for (int i = 0; i < count; i++)
            {
                ISFSObject userFactionTotem = sfsarray.GetSFSObject(i);
                // Each new entry runs InitData, which needs GlobalData.totemList to contain its
                // "type_level" key.
                UserFactionTotem mUserFactionTotem = new UserFactionTotem(userFactionTotem);
                GlobalData.userFactionTotemList.Add(mUserFactionTotem);
            }
            // The faction is refreshed only inside the "totems" branch, so a response without
            // totems leaves myUserFaction unchanged.
            if (dt.ContainsKey("faction"))
            {
                ISFSObject faction = dt.GetSFSObject("faction");
                GlobalData.myUserFaction = new UserFaction(faction);
            }
        }
    }
}
