/*
 * Ranking panel with an attack list and a defense list, each in its own scroll view and grid.
 * MeleePage calls Initialize, which stores the page, picks a list (type 3 opens the attack list
 * without animation), rewires the buttons and fills the rows plus the player's own rank, score and
 * next time. The tab buttons run Initialize again with the stored data. The back button returns to
 * the activity tab while MeleePage still holds activity data, and otherwise leaves the page.
 */
using UnityEngine;
using Sfs2X.Entities.Data;
using System.Collections.Generic;

public class RankContent : BaseUI
{
    /// <summary>
    /// The last non-null data passed to Initialize. The tab buttons and the row drawing reuse it.
    /// </summary>
    private ISFSObject mDt;
    public Transform mRank;
    public Transform uigrid_atk;
    public Transform uigrid_def;
    public UILabel mWoDeJiFen;
    public UILabel WoDePaiMing;
    public Transform mTitle_Atk;
    public Transform mTitle_Def;
    public UIButton mRankBack;
    public UIButton mAtkBtn;
    public UIButton mDefBtn;
    private MeleePage mMeleePage;
    public Animator mAnimator;
    public Transform mScrollview_Atk;
    public Transform mScrollview_Def;
    public UILabel mNext_Time;

    /// <summary>
    /// 0 for attack and 1 for defense. Type 3 is stored as 0.
    /// </summary>
    private int mType;
    public void OnDisable()
    {
        // Scroll views are moved back to their origin, so lists reopen at the top position.
        mScrollview_Atk.transform.localPosition = Vector3.zero;
        mScrollview_Def.transform.localPosition = Vector3.zero;
    }
    public void OnBack(GameObject obj)
    {
        // MeleePage clears this when the activity has ended (sync_error 2 or an expired cached
        // countdown). Back then closes the whole page.
        if(mMeleePage.mMeleeContent.mDt!=null)
        {
            if(mType==0)
            {
                mScrollview_Def.gameObject.SetActive(false);
            }
            else
            {
                mScrollview_Atk.gameObject.SetActive(false);
            }
            mMeleePage.Tab(0);   
        }
        else
        {     
             mMeleePage.OnBack(obj);
        }
    }

    public void OnTab_Atk(GameObject obj)
    {
        Initialize(mMeleePage, mDt, 0);
    }
    public void OnTab_Def(GameObject obj)
    {
        Initialize(mMeleePage, mDt, 1);
    }

    public void Initialize(MeleePage k, ISFSObject dt, int Type)
    {
        mMeleePage = k;
        string animation="";
        // Type 0 crossfades from defense to attack. Type 3 shows the attack list and hides the
        // defense list with no animation. Any other value outside 1 changes no views, plays
        // nothing, and is stored and drawn as the defense side.
        if (Type ==0||Type==3)
        {
            mScrollview_Atk.gameObject.SetActive(true);
            mTitle_Atk.gameObject.SetActive(true);
            mTitle_Def.gameObject.SetActive(false);
            if(Type!=3)
            {
                animation = "dls_rank_DefToAtk";
            }
            else
            {
                mScrollview_Def.gameObject.SetActive(false);
            }
            Type = 0;            
        }
        else if (Type == 1)
        {
            mScrollview_Def.gameObject.SetActive(true);
             mTitle_Atk.gameObject.SetActive(false);
             mTitle_Def.gameObject.SetActive(true);
            animation = "dls_rank_AtkToDef";
        }
        mType = Type;
        // Assigning with = on every call keeps exactly one handler per button, however often
        // Initialize runs.
        UIEventListener.Get(mRankBack.gameObject).onClick = new UIEventListener.VoidDelegate(OnBack);
        UIEventListener.Get(mAtkBtn.gameObject).onClick =new UIEventListener.VoidDelegate( OnTab_Atk);
        UIEventListener.Get(mDefBtn.gameObject).onClick = new UIEventListener.VoidDelegate(OnTab_Def);

        if (dt != null)
        {
            mDt = dt;
        }
        // The rows are drawn from the stored mDt, while the player's own rank, score and next time
        // are read from dt as passed.
        UpdateRankInfo(dt, Type);
        // An empty name means no tab animation was chosen.
        if(!animation.Equals(string.Empty))
        {
            mAnimator.CrossFade(animation, 0);
        }
    }

    private void UpdateRankInfo(ISFSObject dt, int type)
    {
        string MyTop = string.Empty;
        string MyScore = string.Empty;
        string TopList = string.Empty;
        if (type == 0)
        {
            MyTop = "atk_top";
            MyScore = "mAtk";      
            TopList = "TopAtk";
        }
        else
        {
            MyTop = "def_top";
            MyScore = "mDef";
            TopList = "TopDef";
        }
        UpdateRank(mDt, type, TopList);
        int jf = 0;
        int paiming = dt.GetInt(MyTop);
        WoDePaiMing.text = paiming + "";
        // A rank of 0 means unranked, so the score stays 0. It also stays 0 when the sub-object or
        // its "value" key is missing.
        if (paiming != 0)
        {
            ISFSObject mObj = dt.GetSFSObject(MyScore);
            if (mObj != null && mObj.ContainsKey("value"))
            {
                jf = mObj.GetInt("value");
            }
        }
        string Time = dt.GetUtfString("next");         
        mNext_Time.text = Time;
        mWoDeJiFen.text = jf + "";
    }

    public void UpdateRank(ISFSObject dt, int type, string Key)
    {
        ISFSArray value = dt.GetSFSArray(Key);
        Transform NodeObj = null;
        // Falls back to 10 rows when the game config has no "Dld_Rank_Num" entry.
        int maxnum = 10;
        if(GlobalData.gameConfigList.ContainsKey("Dld_Rank_Num"))
        {
             maxnum=((GameConfig)GlobalData.gameConfigList["Dld_Rank_Num"]).Value;
        }
        if (type == 0)
        {
            NodeObj = uigrid_atk;
        }
        else
        {
            NodeObj = uigrid_def;
        }
        Debug.Log("List" + value.Count);
        // Rows are created once, named by their index, and found by that name on later calls.
        // Example: 10 rows and 4 entries fills rows 0–3 and hides rows 4–9.
        for (int i = 0; i < maxnum; i++)
        {
            MeleeRankItem ui = null;
            Transform uc_ts = NodeObj.Find(i + "");
            if (uc_ts == null)
            {

                GameObject icon_train = Instantiate(Resources.Load("Prefabs/UI/item/meleeRank")) as GameObject;
                icon_train.name = i + "";
                icon_train.transform.parent = NodeObj.transform;
                // Rows sit 65 units apart, so row 3 is placed at y = -195.
                icon_train.transform.localPosition = new Vector3(0, -65*i, 0);
                icon_train.transform.localScale = Vector3.one;
                ui = icon_train.GetComponent<MeleeRankItem>();
            }
            else
            {
                ui = uc_ts.GetComponent<MeleeRankItem>();
            }
            if(i<value.Count)
            {
                
                ISFSObject mitem= value.GetSFSObject(i);

                ui.UpdateInfo(i, mitem);
                ui.gameObject.SetActive(true);
            }
            else
            {
                ui.gameObject.SetActive(false);
            }

        }
    }
}
