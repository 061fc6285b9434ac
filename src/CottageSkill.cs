/*
 * Skill definition with type, two float parameters, an icon, a target and a category. Its name and
 * description come from localization keys.
 */
using UnityEngine;

public class CottageSkill : BaseEntity
    {
    
    
    public int id;
    public string name_key;
    public string desc_key;
    public int type;
    public float parm1;
    public float parm2;
    public string icon;
    public int sencond_id;
    public int target;
    public int category;
    
    public CottageSkill (){
    
    }
    
    public CottageSkill(Sfs2X.Entities.Data.ISFSObject dt) : base(dt)
    {} 
    

	/// <summary>
	/// Both properties look up their key again on every read.
	/// </summary>
	public string name {
		get {
			return Helper.GetLocalizationValue (name_key); 
		}
	}

	public string desc {
		get {
			return Helper.GetLocalizationValue (desc_key); 
		}
	}
}
