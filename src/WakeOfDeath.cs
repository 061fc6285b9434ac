/*
 * Shows the revive panel after a lost stage battle. UpdateInfo writes the silver and box labels,
 * shows either the free-revive count or the gold revive cost, and fills up to three reward cards.
 * RegisterDel sends every button click to the controller's OnRebirthEnd.
 */
using System.Collections.Generic;
using UnityEngine;

//关卡战斗失败后展示复活界面控制脚本
public class WakeOfDeath : BaseUI{
	//Label显示当前 银币，阵亡道具分解，阵亡道具List，拆分银币数，复活免费次数
	public UILabel[] m_Label;
	//切换免费复活按钮和钻石浮现复活按钮
	public GameObject[] Obj;
	//宝箱道具显示
	public Transform uigrid;
	//复活按钮，返回按钮
	public UIButton[] m_Btn;
	//宝箱道具
	public Victory_Card[] m_Item;	
	//当前关卡信息
	public Pve mPve;
	public void Start (){
	}
	//注册按钮点击回调函数
	public void RegisterDel(){
		for(int i = 0;i < m_Btn.Length;i ++){
			UIEventListener.Get(m_Btn[i].gameObject).onClick = ControlFight.mControlFight.OnRebirthEnd;
		}
	}
	//更新复活界面信息
	public void UpdateInfo(Pve pve,int Silver,int Box,List<EnBattleReward> ListBox){
		Debug.Log("Box" + Box);
		//Label,以及掉落临时银币
		mPve = pve; 
		// Label slots are 0 for silver (stage reward plus Silver), 1 for box count, 2 for gold
		// cost and 3 for free revives; at least four labels are needed.
		m_Label[0].text = (mPve.reward_silver+Silver).ToString();	
		m_Label[1].text = Box+string.Empty;
		//免费复活默认停止掉钻石
		int Free = IsFreeRebirth();
		// Obj[0] holds the paid revive and Obj[1] the free one; only one is shown.
		if(Free > 0){
			Obj[0].gameObject.SetActive(false);
        	Obj[1].gameObject.SetActive(true);
			m_Label[3].text = Helper.GetLocalizationValue("rebirth_num")+Free;
		}else{
			Obj[0].gameObject.SetActive(true);
        	Obj[1].gameObject.SetActive(false);
			m_Label[2].text = mPve.revive_cost_gold + string.Empty;
		}
		//宝箱道具显示
		for(int i = 0;i < 3;i ++){
			if(m_Item[i] == null){
				//设置ID，设置Pos
				m_Item[i] = Victory_Card.GetItem(uigrid,i + string.Empty,new Vector3((i)*180,0,0));
			}
			if(i < ListBox.Count){
				m_Item[i].gameObject.SetActive(true);
				m_Item[i].UpdateCard(i,ListBox[i],false);
			}else{
				m_Item[i].gameObject.SetActive(false);
			}
		}
	}
	//是否有免费复活次数
	private int IsFreeRebirth(){
		VipLevel viplevel = new VipLevel();
		int Vip = 0;
		UserInfo user = GlobalData.userInfo; 
		// The trial VIP level applies only when it is higher than the real level and not expired.
		// Trial keys end in "_0" and normal keys in "_1", so real level 2 with an unexpired trial
		// level 5 looks up "5_0".
		if(user.experience_vip_lv>user.vip_lv && user.experience_vip_time > Helper.GetCurrentTime()){
			Vip = user.experience_vip_lv;
			viplevel = (VipLevel)GlobalData.viplevelList[Vip+"_0"];
		}else{
			Vip = user.vip_lv;
			viplevel = (VipLevel)GlobalData.viplevelList[Vip+"_1"];
		}
		// A result of zero or below counts as no free revive, because UpdateInfo checks for a
		// value above zero.
		return viplevel.max_free_recruit_count - user.free_revive_count;
	}

}
