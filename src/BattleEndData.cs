/*
 * Collects the numbers shown on a battle result: silver, experience, stars, exploits, feats, rank
 * change and fragment drop. One constructor seeds rewards from a stage record and the other seeds
 * rank values from a ranking record. Both then let InitDt overwrite fields with whatever keys the
 * server payload carries. A few properties read global battle state or config when they are
 * accessed, rather than stored values.
 */
using Sfs2X.Entities.Data;
using UnityEngine;

public class BattleEndData
{

    public BattleEndData(int _type, ISFSObject dt,Pve pve)
    {
        type = _type;
        r_silver = pve.reward_silver;
        // Experience comes from the stage only for type 0 and stars only for type 4; other types
        // leave them at 0 unless the payload supplies PvpExp.
        if (_type == 0)
        {
            exp = pve.reward_exp;
        }else  if (_type == 4)
        {
            star = pve.reward_star;
        }        
        InitDt(_type, dt);     

    }
    public BattleEndData(int _type, ISFSObject dt, PveInfo Pvp = null)
    {
        type = _type;
        if (Pvp != null)
        {
            if (GlobalData.userInfo == null){

                n_rank = 9;
                u_rank = 999;
            }else{
                // new_rank gets the player's current attack_top, while rank_up gets the record's
                // attack_top only when that is lower, e.g. current 50 with record 30 gives 30 and
                // record 60 gives 0; with no Pvp record both stay 0.
                n_rank = GlobalData.userInfo.attack_top;
                if (Pvp.attack_top < GlobalData.userInfo.attack_top)
                {
                    u_rank = Pvp.attack_top;
                }else{
                    u_rank = 0;
                }
            }            
        }      
        InitDt(_type, dt);    
    }
    private int type;
   
    private int exp;
    public int reward_exp
    {
        get
        {
            return exp;
        }
    }
    private int r_silver;
    public int reward_silver
    {
        get
        {
            return r_silver;
        }
    }
  
    public int drop_silver
    {
        get
        {
            if (ControlFight.mBattleData == null)
            {
                // Reads the live battle data on each access and falls back to 1 when no battle
                // data is loaded.
                return 1;
            }    
            return ControlFight.mBattleData.mSilver;
        }
    }
   

    private int exploits;
    public int reward_exploits
    {
        get
        {
            return exploits;
        }
    }
    private int feats;
    public int reward_feats
    {
        get
        {
            return feats;
        }
    }
    public int free_count_cost_gold
    {
        get
        {
            // The key is built from the fight type's integer value, e.g. a value of 2 gives
            // Again_Card_2; a null lookup falls back to 100.
            GameConfig gm = (GameConfig)GlobalData.gameConfigList["Again_Card_" + (int)ControlFight.mControlFight.mType];
            if(gm == null){
                return 100;
            }
            return gm.Value;
        }
    }

    private int p_silver;
    public int plunder_silver
    {
        get
        {
            return p_silver;
        }
    }
       
    private int a_silver; 
    public int activity_silver
    {
        get
        {
            return a_silver;
        }
    }
    
    private int u_rank;
    public int rank_up
    {
        get
        {
            return u_rank;
        }
    }
    private int n_rank;
    public int new_rank
    {
        get
        {
            return n_rank;
        }
    }
    private int frag;
    public int frag_id
    {
        get
        {
            return frag;
        }
    }
    /// <summary>
    /// Starts at 1, and nothing in this class changes it.
    /// </summary>
    private int fragnum = 1;
    public int frag_num
    {
        get { 
            return fragnum; 
        }
    }
    private int star; 
    public int reward_star  
    {
        get
        {
            return star;
        }
    }
    private void InitDt(int _type, ISFSObject dt)
    {
        // A null payload keeps the constructor's values. Otherwise each key is applied on its own,
        // and absent keys leave their field untouched, so addSilver and PvpExp override the stage
        // rewards only when they are present.
        if(dt == null){
            return;
        }  
        if(dt.ContainsKey("addSilver")){
            r_silver = dt.GetInt("addSilver");
        }    
        if (dt.ContainsKey("PvpExp"))
        {
            exp = dt.GetInt("PvpExp");
        }
        if (dt.ContainsKey("frag_id"))
        {
            frag = dt.GetInt("frag_id");
        }
        if (dt.ContainsKey("Silver"))
        {
            p_silver = dt.GetInt("Silver");
        }
 

        if (dt.ContainsKey("mSilver"))
        {
            a_silver = dt.GetInt("mSilver");
        }        
              
        if (dt.ContainsKey("Exploits"))
        {
            exploits = dt.GetInt("Exploits");
        }
        if (dt.ContainsKey("addFeats_num"))
        {
            feats = dt.GetInt("addFeats_num");
        }
        
    }
}
