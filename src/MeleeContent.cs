/*
 * Fills the melee activity panel with the player's attack and defense stats from a server object
 * and runs a countdown for the activity. UpdateUi restarts the countdown only when it is handed a
 * different object from the one it last timed. UpdateTime, which RefreshUI also calls, redraws the
 * remaining time and hides the timer once it reaches zero. Initialize keeps the last non-null
 * object in mDt, so a later call with null redraws from that cached data.
 */
using UnityEngine;
using Sfs2X.Entities.Data;


public class MeleeContent : BaseUI
{
    public UILabel GongJiCanZhanNum;
    public UILabel GongJiJiFen;
    public UILabel GongJiPaiMing;
    public UILabel GongJiHuiHe;
    public UILabel FangYuCanZhanNum;
    public UILabel FangYuJiFen;
    public UILabel FangYuPaiMing;
    public UILabel FangYuHuiHe;
    public UILabel HuoDongShiJian;
    public  Transform mMelehead;
    public Transform mTimeObj;

    /// <summary>
    /// Seconds left as the server reported them at the moment stored in passtime, which is a
    /// Time.time reading.
    /// </summary>
    public int time;
    public float passtime;
    public ISFSObject mDt;
    /// <summary>
    /// The object the countdown was last started from. It is compared by reference, not by
    /// contents.
    /// </summary>
    private ISFSObject mTimedDt;


    public void Initialize(MeleePage k, ISFSObject dt)
    {

        // With null the cached mDt is kept and redrawn. MeleePage.Tab(0) with no data relies on
        // this.
        if (dt != null)
        {
            mDt = dt;
        }

        UpdateUi(mDt);
    }

    public void InitTime(ISFSObject dt)
    {
        time = dt.GetInt("time");
        passtime = Time.time;
        mTimeObj.gameObject.SetActive(true);
        UpdateTime();
    }

    public void UpdateUi(ISFSObject dt)
    {
        // Passing the same object again leaves the countdown running from its earlier start.
        if (dt != mTimedDt)
        {
            mTimedDt = dt;
            InitTime(dt);
        }
        int Atk_top = dt.GetInt("atk_top");
        int Def_top = dt.GetInt("def_top");
        // Falls back to 20 when the game config has no "Dld_Battle_Num" entry.
        int maxnum = 20;
        if (GlobalData.gameConfigList.ContainsKey("Dld_Battle_Num"))
        {
            maxnum = ((GameConfig)GlobalData.gameConfigList["Dld_Battle_Num"]).Value;
        }
        // A rank of 0 means no attack record, so zeros are shown and the "mAtk" sub-object is not
        // read.
        if (Atk_top != 0)
        {
            ISFSObject mAtk = dt.GetSFSObject("mAtk");
            GongJiCanZhanNum.text = mAtk.GetInt("apply_times") + "/" + maxnum;
            GongJiJiFen.text = mAtk.GetInt("value") + "";
            GongJiHuiHe.text = mAtk.GetInt("atk_times") + "";
            GongJiPaiMing.text = dt.GetInt("atk_top") + "";
        }
        else
        {
            GongJiCanZhanNum.text = "0/" + maxnum;
            GongJiJiFen.text = "0";
            GongJiHuiHe.text = "0";
            GongJiPaiMing.text ="0";
        }
        if (Def_top != 0)
        {
            ISFSObject mDef = dt.GetSFSObject("mDef");
            FangYuCanZhanNum.text = mDef.GetInt("apply_times") + "/" + maxnum;
            FangYuJiFen.text = mDef.GetInt("value") + "";
            FangYuHuiHe.text = mDef.GetInt("atk_times") + "";
            FangYuPaiMing.text = dt.GetInt("def_top") + "";
        }
        else
        {
            FangYuCanZhanNum.text = "0/" + maxnum;
            FangYuJiFen.text = "0";
            FangYuHuiHe.text = "0";
            FangYuPaiMing.text = "0";
        }
    }

    protected override void RefreshUI()
    {
        UpdateTime();
    }

    public void UpdateTime()
    {
        if (mTimeObj.gameObject.activeInHierarchy)
        {
            // Example: time 300 with 42.7 s elapsed gives time_pass 42 and a label showing 258.
            int time_pass = (int)(Time.time - passtime);
            int time_left = time - time_pass;

            if (time_left>0)
            {
                HuoDongShiJian.text= Helper.TimeToString(time - time_pass);
            }
            else
            {
                // Once the timer is hidden, activeInHierarchy turns false and further updates do
                // nothing until InitTime reactivates it.
                mTimeObj.gameObject.SetActive(false);
            }
        }
    }
}
