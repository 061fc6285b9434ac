/*
 * Shows the player header: name, level, VIP, silver and gold, wheat and shiqi against their level
 * caps, and an experience bar. Initialize reads GlobalData.userInfo and its Level entry. It also
 * starts a scale pulse on the icon of each resource named in changeResList; StopResEffect and
 * StopAllResEffect end those pulses. StopAllResEffect also sends a "hasnewmsg" request while the
 * object is active, and the reply updates gold and redraws through Initialize. Clicks open the
 * player info page, or the shop and recharge flow.
 */
using UnityEngine;
using Sfs2X.Util;
using Sfs2X.Requests;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using System.Collections.Generic;
using System;

public class UserInfoUI : BaseUI
{
   
    protected UILabel name_lbl;
    protected UILabel silverCount_lbl;  
    protected UILabel wheatCount_lbl;
    protected UILabel max_wheat_cont_lbl;
    protected UILabel goldCount_lbl;
    protected UILabel shiqiCount_lbl;
    protected UILabel max_shiqi_count_lbl;
    protected UILabel lv_lbl;
    protected UILabel vip_lbl;
    protected UILabel exp_lbl;
    protected UISlider exp_slider;

    protected GameObject playerInfo_btn;
    protected GameObject vip_btn;
    protected Transform exp_effect;
    public TweenPosition mTweenPosition = null;
    protected UIButton mButton_plus;
    /// <summary>
    /// Holds "Silver", "Wheat" or "Morale" for icons that should pulse on the next Initialize.
    /// Other strings get no effect and are only removed.
    /// </summary>
    public List<string> changeResList = new List<string>();
    protected override void Awake()
    {
        base.Awake();

        name_lbl = thisTrans.Find("name/Label").GetComponent<UILabel>();
        silverCount_lbl = thisTrans.Find("silver/Label").GetComponent<UILabel>();
        wheatCount_lbl = thisTrans.Find("wheat/Label_1").GetComponent<UILabel>();
        max_wheat_cont_lbl = thisTrans.Find("wheat/Label_2").GetComponent<UILabel>();
        goldCount_lbl = thisTrans.Find("gold/Label").GetComponent<UILabel>();
        shiqiCount_lbl = thisTrans.Find("shiqi/Label_1").GetComponent<UILabel>();
        max_shiqi_count_lbl = thisTrans.Find("shiqi/Label_2").GetComponent<UILabel>();
        lv_lbl = thisTrans.Find("lv_lbl").GetComponent<UILabel>();
        vip_lbl = thisTrans.Find("vip/Label").GetComponent<UILabel>();
        exp_lbl = thisTrans.Find("lv_bar/Label").GetComponent<UILabel>();
        mButton_plus = thisTrans.Find("Button_plus").GetComponent<UIButton>();
		// The plus button handler is set here with = rather than in OnEnable, so UnRegisterEvent
		// leaves it in place.
		UIEventListener.Get (mButton_plus.gameObject).onClick = OnPay;
        exp_slider = thisTrans.Find("lv_bar").GetComponent<UISlider>();
        exp_effect = exp_slider.transform.Find("Sprite");

        playerInfo_btn = thisTrans.Find("Background").gameObject;
        vip_btn = vip_lbl.transform.parent.gameObject;
        if (mTweenPosition == null)
        {
            mTweenPosition = gameObject.GetComponent<TweenPosition>();
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        UIEventListener.Get(playerInfo_btn).onClick += OnPlayerInfoAction;
        UIEventListener.Get(vip_btn).onClick += OnVipDetailAction;
        // Enabling clears the pulses and, through StopAllResEffect, also asks the server for a
        // refresh.
        StopAllResEffect();
	}

    protected override void OnDisable()
    {
        base.OnDisable();
        StopAllResEffect();
    }

    protected override void UnRegisterEvent()
    {
        base.UnRegisterEvent();
        UIEventListener.Get(playerInfo_btn).onClick=null;
        UIEventListener.Get(vip_btn).onClick=null;
    }

    public void Initialize()
    {
        // Without loaded user info, the labels keep their old text.
        if (GlobalData.userInfo == null)
        {
            return;
        }
		UserInfo ui = GlobalData.userInfo;

		Level _levelData = null;
		
		name_lbl.text = ui.user_name;		
		_levelData = (Level)GlobalData.LevelList[ui.level.ToString()];	
		wheatCount_lbl.text = ui.wheat_count.ToString();
		max_wheat_cont_lbl.text = "/"+_levelData.max_wheat_count;	
		shiqiCount_lbl.text = ui.shiqi_count.ToString();
		max_shiqi_count_lbl.text = "/"+_levelData.max_shiqi_count;

		string str_silver = string.Empty;
		// A count above the level cap is shown as the fixed text "999999..." instead of the
		// number. For example, 1200000 silver against a cap of 999999 shows "999999...".
		if (ui.silver_count > _levelData.max_silver_num)
		{
			str_silver = "999999...";
		}else
		{
			str_silver = ui.silver_count.ToString();
		}
		silverCount_lbl.text = str_silver;

		string str_gold = string.Empty;
		if (ui.gold_count > _levelData.max_gold_num)
		{
			str_gold = "999999...";
		}else
		{
			str_gold = ui.gold_count.ToString();
		}
		goldCount_lbl.text = str_gold.ToString();

		lv_lbl.text = "LV."+ui.level.ToString();
		vip_lbl.text = "VIP "+ui.vip_lv;
		
		Level nextLevelData = null;
		// Below max level, the bar measures toward the next level's require_exp. At max level it
		// uses the max level entry and writes 0 into the global exp, so the bar shows 0 out of the
		// required amount.
		if(ui.level<_levelData.max_level)
		{
			nextLevelData = (Level)GlobalData.LevelList[(ui.level+1).ToString()];
		}else
		{
			nextLevelData = (Level)GlobalData.LevelList[_levelData.max_level.ToString()];
			ui.exp = 0;
		}

		exp_lbl.text = ui.exp+"/"+nextLevelData.require_exp;
		// For example, 300 exp toward 1200 shows "300/1200" and sets the slider to 0.25.
		exp_slider.value=(float)ui.exp*1.0f/((float)nextLevelData.require_exp*1.0f);
		//这个值630根图片有关，这图630像素点
		exp_effect.localPosition = new Vector3(exp_slider.value*630,exp_effect.localPosition.y,exp_effect.localPosition.z);

		// Each resource icon is a child named "Sprite (icon_silver)" under its label's parent.
		Transform silverEffect = silverCount_lbl.transform.parent.Find("Sprite (icon_silver)");
		Transform wheatEffect = wheatCount_lbl.transform.parent.Find("Sprite (icon_silver)");
		Transform shiqiEffect = shiqiCount_lbl.transform.parent.Find("Sprite (icon_silver)");
		foreach(string res in changeResList)
		{
			if(res=="Silver")
			{
				// A pulse starts only when the icon has no TweenScale, so a running pulse is not
				// restarted. The icon jumps to 1.5 scale and ping-pongs back to 1 every 0.05
				// seconds until StopResEffect destroys the tweener.
				TweenScale ts = silverEffect.GetComponent<TweenScale>();
				if(ts==null)
				{
					silverEffect.transform.localScale = new Vector3(1.5f,1.5f,1f);
					var sr = TweenScale.Begin(silverEffect.gameObject, 0.05f,new Vector3(1f,1f,1f));
					sr.style = UITweener.Style.PingPong;
				}
			}else if(res=="Wheat")
			{
				if(wheatEffect.GetComponent<TweenScale>()==null)
				{
					wheatEffect.transform.localScale = new Vector3(1.5f,1.5f,1f);
					var wr=TweenScale.Begin(wheatEffect.gameObject, 0.05f,new Vector3(1f,1f,1f));
					wr.style = UITweener.Style.PingPong;
				}
			}else if(res=="Morale")
			{
				if(shiqiEffect.GetComponent<TweenScale>()==null)
				{
					shiqiEffect.transform.localScale = new Vector3(1.5f,1.5f,1f);
					var mr=TweenScale.Begin(shiqiEffect.gameObject, 0.05f,new Vector3(1f,1f,1f));
					mr.style = UITweener.Style.PingPong;
				}
			}
		}
	}

    public void StopResEffect(string resName)
    {
        UILabel countLbl=null;
        Vector3 tsScale = Vector3.one;
        if(resName=="Silver")
        {
            countLbl = silverCount_lbl;
        }else if(resName=="Wheat")
        {
            countLbl = wheatCount_lbl;
        }else if(resName=="Morale")
        {
            countLbl = shiqiCount_lbl;
        }
		// Destroying the tweener and resetting the scale to one leaves the icon at rest.
		if(countLbl!=null)
		{
			Transform effect= countLbl.transform.parent.Find("Sprite (icon_silver)");
			TweenScale ts= effect.GetComponent<TweenScale>();
			if(ts!=null)
			{
				GameObject.Destroy(ts);
				effect.localScale=tsScale;
			}
		}
        // Unknown names skip the icon step and are only removed from the list. Remove takes just
        // the first match, so a duplicated name needs another call.
        if(changeResList.Contains(resName))
        {
            changeResList.Remove(resName);
        }
    }

	void HandleHasNewMsg (ISFSObject dt)
	{
		// Gold is updated only when user info exists and the reply carries "goldcount". The redraw
		// runs only while active and re-reads every field.
		if (GlobalData.userInfo != null) 
		{
			if(dt.ContainsKey("goldcount"))
			{
				GlobalData.userInfo.gold_count = dt.GetInt("goldcount");
			}			
		}
		if(gameObject.activeInHierarchy)
        {
			Initialize();
		}
	}

	public void UpdateWheat()
	{
		// Updates the wheat count only; the cap label is left as it is.
		wheatCount_lbl.text = GlobalData.userInfo.wheat_count + string.Empty ;
	}

	/// <summary>
	/// Refreshes wheat and shiqi from the passed objects rather than from GlobalData.
	/// </summary>
	public void UpdateWheatAndShiqi(UserInfo u,Level levelData)
	{
		wheatCount_lbl.text = u.wheat_count.ToString();
		max_wheat_cont_lbl.text = "/"+levelData.max_wheat_count;	
		shiqiCount_lbl.text = u.shiqi_count.ToString();
		max_shiqi_count_lbl.text = "/"+levelData.max_shiqi_count;
	}
	
	public void OnSystem(GameObject sender)
	{
		SystemOption so= (SystemOption)BaseUI.OpenPage(Tags.system_option, false);
		so.Initialize();
	}

	protected virtual void OnPlayerInfoAction(GameObject sender)
	{
		BaseUI baseUI = BaseUI.OpenPage (Tags.playerInfoPage,true);
		baseUI.Initialize();
	}

	protected virtual void OnPay(GameObject sender)
	{
		// Closes the current page with (false, false), opens and initializes the shop, then starts
		// the recharge flow with a null sender.
		BaseUI.CloseCurrentPage(false,false);
		ShopScene ss = (ShopScene)BaseUI.OpenPage(Tags.shop, true);
		ss.Initialize(true,0);
		Helper.OnGoToRechargeAction(null);
	}

    public void StopAllResEffect()
    {
        // The names are copied to an array first because StopResEffect removes them from
        // changeResList. Changing a List while iterating it with foreach throws.
        string[] resList = new string[changeResList.Count];
        changeResList.CopyTo(resList);
        foreach(string res in resList)
        {
            StopResEffect(res);
        }

		if(gameObject.activeInHierarchy)
		{
			// An empty SFS object is sent as "hasnewmsg", with HandleHasNewMsg handling the reply.
			ISFSObject msg = SFSObject.NewInstance();
			NetworkManager.Instance.SendRequest(msg,"hasnewmsg",false,HandleHasNewMsg);
		}
    }

    private void OnVipDetailAction(GameObject sender)
    {
        // The VIP area opens the same player info page as the background.
        BaseUI baseUI = BaseUI.OpenPage(Tags.playerInfoPage, true);
        baseUI.Initialize();
    }
}
