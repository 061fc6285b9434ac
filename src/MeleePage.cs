/*
 * Page for the melee activity that switches between an activity panel (MeleeContent) and a ranking
 * panel (RankContent). Initialize hides both panels and sends a MeleeActivity request, and DldCall
 * chooses which panel to show from the reply's sync_error. Tab does the switching. With IsInit set
 * it shows one panel and hides the other directly; otherwise it plays an Animator crossfade
 * between them. The attack and defense buttons start a DldPvp fight, and when the fight returns,
 * the activity tab is shown again with ControlFight's data.
 */
using UnityEngine;
using Sfs2X.Entities.Data;
using Sfs2X.Entities;
public class MeleePage : BaseUI
{
    public MeleeContent mMeleeContent;
    public RankContent mRankContent;
    public Animator mAnimator;
    public UIButton mBack;
    public UIButton mLookRank;
    public UIButton mAtk;
    public UIButton mDef;
    public Transform mMeleeInfo;
    public UIButton mMeleeInfoBtn;
    public UIButton mMeleeInfoBtnClose;


    /// <summary>
    /// Handlers are assigned with = rather than +=, so running Awake again replaces them instead of
    /// stacking them.
    /// </summary>
    void Awake()
    {
        UIEventListener.Get(mBack.gameObject).onClick =new UIEventListener.VoidDelegate( OnBack);
        UIEventListener.Get(mLookRank.gameObject).onClick =new UIEventListener.VoidDelegate( OnLook);
        UIEventListener.Get(mMeleeInfoBtn.gameObject).onClick = new UIEventListener.VoidDelegate(MeleeInfo);
        if (mMeleeInfoBtnClose!=null)
        {
            UIEventListener.Get(mMeleeInfoBtnClose.gameObject).onClick = new UIEventListener.VoidDelegate(MeleeInfoClose);
        }
        UIEventListener.Get(mAtk.gameObject).onClick = new UIEventListener.VoidDelegate(OnBattle);
        UIEventListener.Get(mDef.gameObject).onClick = new UIEventListener.VoidDelegate(OnBattle);
    }
    public override void Initialize()
    {
        mMeleeContent.gameObject.SetActive(false);
        mRankContent.gameObject.SetActive(false);
        NetDld();
        base.Initialize();
    }
    public void MeleeInfo(GameObject obj)
    {
        if (mMeleeInfo!=null)
        {
            mMeleeInfo.gameObject.SetActive(true);
        }
    }

    public void MeleeInfoClose(GameObject obj)
    {
        if (mMeleeInfo != null)
        {
            mMeleeInfo.gameObject.SetActive(false);
        }
    }

    public void OnBack(GameObject obj)
    {
        CloseCurrentPage(true);
        OpenPreviousPage(true);
    }

    public void OnBattle(GameObject obj)
    {
        int Type = 0;
        // Both battle buttons share this handler, and the side is chosen by the object's name.
        // "buttom_attack" gives 0 (attack); any other name gives 1 (defense).
        if (obj.name.Equals("buttom_attack"))
        {
            Type = 0;
            PveInfo node = new PveInfo();
            ControlFight.mControlFight.OnFight(ControlFight.BattleType.DldPvp, Type, CallFight);
        }
        else
        {
            Type = 1;
            ControlFight.mControlFight.OnFight(ControlFight.BattleType.DldPvp, Type, CallFight);
        }


    }

    public void CallFight(object obj)
    {
        // obj must be a boxed int, or the cast throws.
        int Type = (int)obj;
        // Passing ControlFight's data restarts the countdown whenever it is a different object
        // from the one MeleeContent last timed.
        Tab(0, ControlFight.mControlFight.mData, true);
    }

    public void OnLook(GameObject obj)
    {
        OnRank();
    }

    public void OnDisable()
    {
        // Stops the tab animator and puts both panels back at fixed positions, so the next opening
        // starts from the same layout.
        mAnimator.CrossFade("Stop", 0, 0, 0);
        mMeleeContent.transform.localPosition = Vector3.zero;
        mRankContent.transform.localPosition = new Vector3(-137.5f, 338.0f, 0);
    }

    public void NetDld()
    {
        ISFSObject data = new SFSObject();

        // The request has an empty payload, and the reply is handled by DldCall.
        NetworkManager.Instance.SendRequest(data, Comands.MeleeActivity, true, new NetworkManager.OnLoadDataFinish(DldCall));

    }

    public void DldCall(ISFSObject dt)
    {
        int sync_error = dt.GetInt("sync_error");
        // 0 shows the activity tab. 2 clears the cached activity data and shows the ranking, so
        // RankContent's back button then leaves the page. Any other value shows an error box.
        if (sync_error == 0)
        {
            Tab(0, dt, true);
        }
        else if (sync_error == 2)
        {
            mMeleeContent.mDt = null;
            Tab(1, dt, true);
        }
        else
        {
            NetworkManager.ServerError("Tip_box_title_6", "Tip_box_message_47");
        }  
    }

    public void OnRank()
    {
        ISFSObject data = new SFSObject();
        
        // RankCall shows the reply with IsInit false, so the switch to the ranking is animated.
        NetworkManager.Instance.SendRequest(data, Comands.MeleeRank, true, new NetworkManager.OnLoadDataFinish(RankCall));

    }

    public void RankCall(ISFSObject dt)
    {
        Tab(1, dt,false);
    }

	public void Tab(int index, ISFSObject dt=null, bool IsInit = false)
	{
		if(index==0)
		{
			// For flagged data, the countdown started earlier decides the outcome. Example: time
			// 60 with 61 s elapsed gives time_left -1, so the ranking opens instead. With 45 s
			// elapsed, 15 s remain and the activity tab opens.
			if(dt!=null && dt.ContainsKey("is_cache_del"))
			{
				int time_pass = (int)(Time.time - mMeleeContent.passtime);
				int time_left = mMeleeContent.time - time_pass;
				if(time_left<=0)
				{
					mMeleeContent.mDt = null;
					// The recursive call cannot loop, because index 1 never checks the cache flag.
					Tab (1, dt, true);
					return;
				}
			}
			
			mMeleeContent.mMelehead.gameObject.SetActive(true);
			mRankContent.mRank.gameObject.SetActive(false);
			mMeleeContent.gameObject.SetActive(true);
			// dt may be null here, as in RankContent.OnBack. MeleeContent then redraws its cached
			// data.
			mMeleeContent.Initialize(this, dt);				
            if(!IsInit){
                mAnimator.CrossFade("dls_tab_rankToActivity", 0);
            }else{
                mRankContent.gameObject.SetActive(false);
            }
		}
		else
		{
			mRankContent.mRank.gameObject.SetActive(true);
			mMeleeContent.mMelehead.gameObject.SetActive(false);
            // Resets the ranking animator before the panel is activated.
            mRankContent.mAnimator.CrossFade("Stop", 0, 0, 0);
			mRankContent.gameObject.SetActive(true);
			// Type 3 asks RankContent for the attack list without its defense-to-attack animation.
			mRankContent.Initialize(this, dt,3);
            if (!IsInit)
            {
                mAnimator.CrossFade("dls_tab", 0);
            }
            else
            {
                mMeleeContent.gameObject.SetActive(false);
            }
		}
	}
}
