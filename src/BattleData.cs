/*
 * Holds the outcome of one battle: per-action damage records, both sides' cottages and heroes, a
 * result code, silver and reward lists. Init must run before use, because the list fields start
 * out null and ListItem reads two of them.
 */
using System.Collections.Generic;

public class BattleData
{

    public List<BattleDps> BattleList ;  
    public List<UserCottage> mUserCottageList;
    public List<UserCottage> mEnemyCottageList;
    public List<HeroData> IntAttackList;
    public List<HeroData> IntDefendList;    
    public int Result;
    public int mSilver;
    public List<EnBattleReward> ListCard;
    public List<EnBattleReward> ListBox;
    /// <summary>
    /// Builds a new list on every read, with cards first and then boxes, so changes to it do not
    /// reach ListCard or ListBox.
    /// </summary>
    public List<EnBattleReward> ListItem
    {
        get {
            List<EnBattleReward> rw = new List<EnBattleReward>();          
            rw.AddRange(ListCard);
            rw.AddRange(ListBox);
            return rw;
        }        
    }
  
    public void Init()
    {      
        mSilver = 0;
        ListCard = new List<EnBattleReward>();
        ListBox = new List<EnBattleReward>();
        IntAttackList = new List<HeroData>();
        IntDefendList = new List<HeroData>();
        mUserCottageList = new List<UserCottage>();
        mEnemyCottageList = new List<UserCottage>();
        BattleList = new List<BattleDps>();        
    }
    /// <summary>
    /// Copies hero_id, id, level and hero from each entry into a fresh HeroData, with fc forced to
    /// 1; the result keeps the count and order of d.
    /// </summary>
    public static List<HeroData> GetHeroDataList(List<HeroData> d)
    {
        List<HeroData> ad = new List<HeroData>();
        for (int i = 0; i < d.Count; i++)
        {
            HeroData f = new HeroData();
            f.hero_id = d[i].hero_id;
            f.fc = 1;
            f.id = d[i].id;
            f.level = d[i].level;
            f.hero = d[i].hero;
            ad.Add(f);
        }
        return ad;
    }
}

public class BattleDps : BaseEntity
{
	public int type;
	public int attack_potency;
	public int defend_potency;
	public int attack_skillid1;
	public int attack_skill_attack_dps1;
	public int attack_skill_defend_dps1;
	public int defend_skillid1;
	public int defend_skill_attack_dps1;
	public int defend_skill_defend_dps1;
	public int attack_hit_dps;
	public int defend_hit_dps;
	public int attack_skillid2;
	public int attack_skill_attack_dps2;
	public int attack_skill_defend_dps2;
	public int defend_skillid2;
	public int defend_skill_attack_dps2;
	public int defend_skill_defend_dps2;
	public string attack_reviveId;
	public string defend_reviveId;

	public int item_id;
	public int item_type;
    public int silver_count;
	public BattleDps()
	{

	}


	/// <summary>
	/// Field values come from a SmartFoxServer data object through the BaseEntity constructor.
	/// </summary>
	public BattleDps(Sfs2X.Entities.Data.ISFSObject dt)
		: base(dt)
	{


	}


}
