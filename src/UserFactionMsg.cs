/*
 * Plain data record for one faction message: sender, positions, send and end time, silver and
 * power values. The ISFSObject constructor passes the data to BaseEntity and adds no logic, and
 * the empty constructor leaves every field at its default.
 */
using UnityEngine;
using Sfs2X.Entities.Data;

public class UserFactionMsg : BaseEntity {

    public int id;
    public int faction_id;
    public string faction_name;
    public string msg;
    public int user_id;
    public string user_name;
    public int user_faction_position_1;
    public int user_faction_position_2;
    public int user_exp;
    public int send_time;
    public int msg_type;
    public int op_type;
    public string op_name;
    public int op_positon;
    public int end_time;
    public int silver_count;
    public int user_lv;
    public int ap;
    public int dp;

    public UserFactionMsg() {
    }

    public UserFactionMsg(ISFSObject dt)
        : base(dt)
    { }
}
