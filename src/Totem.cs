/*
 * Holds one faction totem definition for a given type and level; UserFactionTotem looks these up
 * in GlobalData.totemList with a "type_level" key.
 */
using UnityEngine;
using Sfs2X.Entities.Data;

/// <summary>
/// 公会图腾信息
/// </summary>
public class Totem : BaseEntity {

    public int id;
    public int type;
    public string name_key;
    public int level;
    public int require_exp;
    public int max_level;
    public float function_parm_1;
    public string function_desc_key;
    public string totem_icon;

    public Totem()
    {
    }

    public Totem(ISFSObject dt)
        : base(dt)
    { }
}
