/*
 * Runs the post-battle victory panel. Awake builds injected test data and starts UpdateInfo itself
 * when no fight controller exists or the controller is flagged as a test, then initialises the
 * style with the money frame. UpdateInfo fills up to three reward cards and waits for InitReplay's
 * animator-then-scale sequence. Outside test mode it then parses the controller's server data,
 * applies each reward to the global lists through GiveReward, and adds experience, silver and
 * gains that depend on the battle type to the user info. Static helpers show the Hero, Item or
 * Equip frame for a reward and step positions, scales or counting labels across frames.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using UnityEngine;

public class VictoryNew : BaseUI{
	//点击描述按钮显示规则Label用
	public UIButton[] m_Btn;
	
	//掉落道具框
	public Transform ListInfo;
	public Transform uigrid;
	
	//战斗结束服务器信息
	public BattleEndData mBattleEndData;
	//轮播道具List
	private List<EnBattleReward> ListItem;
	//掉落钱框
	public Transform Main;
	private bool IsBool;
	//所有掉落道具
	public Victory_Card[] m_Hero = new Victory_Card[3];
	//随机卡牌ID
	private int m_CardId;
	//轮播道具索引
	private int mindex;
	//钻石和VIP 表演
	public VictoryStyle mVictoryStyle;
	public ControlFight.BattleType mType;
	//卡片翻牌框
	public Victory_Fanpai mVictory_Fanpai;
	public UISprite mAni;
	//排名上升
	public bool Rank;
	//是否有卡牌
	public bool Card;
	//卡片数量
	public bool Two;
	
	public bool Is_Start;
	
	//是否为测试
	private bool IsTest;
	
	void Awake(){
		// Test mode is used when the controller is missing or flagged; InitTest then creates the
		// controller itself, so later code that reads ControlFight.mControlFight still has an
		// object to use.
		if(ControlFight.mControlFight == null||ControlFight.mControlFight.IsTest == true){
			InitTest();
		}
		mVictoryStyle.Init(Main);
	}
	//创建测试注入数据
	private void InitTest(){
		ISFSObject data = Sfs2X.Entities.Data.SFSObject.NewInstance();
		data.PutInt("addSilver",11);
		data.PutInt("PvpExp",11);
		// The inspector flags shape the fake data: Two adds fragment and silver keys, and Rank
		// passes a PveInfo instead of null.
		if(Two){
			data.PutInt("frag_id",1);
			data.PutInt("Silver",1);
		}
		PveInfo Info = null;
		if(Rank){
			Info = new PveInfo();
		}
		mBattleEndData = new BattleEndData(1,data,Info);
		if(ControlFight.mControlFight == null){
			ControlFight.mControlFight = new ControlFight();
			ControlFight.mControlFight.IsTest = true;
			ControlFight.mControlFight.mType = ControlFight.BattleType.WgPve;
			ControlFight.mControlFight.mVictoryNew = this;
		}
		// With IsTest set, UpdateInfo stops after the animation and skips server parsing and all
		// changes to the global user data.
		IsTest = true;
		List<EnBattleReward> Box = new List<EnBattleReward>();
		if(Card){
			// With Card set, three fake rewards with object_type 0, 1 and 2 exercise the hero,
			// item and equipment card layouts.
			for(int i = 0;i < 3;i ++){
				EnBattleReward Data = new EnBattleReward();
				Data.id = 1;
				Data.object_id = 1;
				Data.object_type = i;
				Data.InitData();
				Box.Add(Data);
			}
		}
		mVictoryStyle.Init(Main);
		StartCoroutine(UpdateInfo(mBattleEndData,2,Box));
	}
	//注册按钮事件回调
	public void RegisterDel(){
		for(int i = 0;i < m_Btn.Length;i ++){
			// Every button gets the same controller OnEnd handler; InitReplay separately renames
			// m_Btn[1] to "1".
			UIEventListener.Get(m_Btn[i].gameObject).onClick = ControlFight.mControlFight.OnEnd;
		}
		mVictory_Fanpai.RegisterDel();
	}
	//更新 在线道具 ，直接获得道具成功消息
	public static void GiveReward(EnBattleReward data){
		Debug.Log(data.object_type + "," + data.object_id);
		// object_type picks the target: 0 appends a hero, 1 merges into the bag by id, 2 appends
		// equipment, and any other value is ignored.
		if(data.object_type == 0){
			GlobalData.UserHeroList.Add(data.Hero);
		}
		else if(data.object_type == 1){
			UserBag item = GlobalData.userBagList.Find( p => p.id == data.id);
			if(item != null){
				Debug.Log("item.num" + item.num);
				// An existing bag entry has its count replaced, not increased: a bag entry holding
				// 3 that receives a reward with num 5 ends at 5.
				item.num = data.num;
			}else{
				Debug.Log("data.num" + data.num);
				GlobalData.userBagList.Add(data.Item); 
			}
		}
		else if(data.object_type == 2){
			GlobalData.userEquipmentList.Add(data.Equipment);
		}
	}
	//打开UI
	public void OpenUi(){
		ControlFight.mControlFight.mVictoryNew.mVictoryStyle.m_Win.gameObject.gameObject.SetActive(false);
		mVictory_Fanpai.OpenUi();
	} 
	
	public IEnumerator InitReplay(bool Isbool = false){
		mVictoryStyle.m_Win.gameObject.SetActive(false);
		Main.gameObject.SetActive(false);
		
		// By default the second button is renamed "1" and relabelled with the localised
		// "Battle_ok" text.
		if(Isbool == false){
			m_Btn[1].name = "1";
			ControlFight.mControlFight.mVictoryNew.m_Btn[1].transform.Find("Label").GetComponent<UILabel>().text = Helper.GetLocalizationValue("Battle_ok"); 
		}
		// Main starts at zero scale so that the two PlayScale calls below pop it from 0 to 1.1
		// over 0.25 s and then settle it at 1 over 0.1 s.
		Main.localScale = new Vector3(0,0,1);
		mVictoryStyle.mAnimator.enabled = true;
		mVictoryStyle.mAnimator.SetInteger("Type",1);
		// The loop exits only after mAnimator.enabled turns false; nothing here disables it, so
		// the coroutine waits until that happens.
		while (mVictoryStyle.mAnimator.enabled) {
			yield return CommAnimation.WaitForFixedUpdate();
		}
		yield return StartCoroutine(mVictoryStyle.MoveY());
		mVictoryStyle.m_Win.gameObject.SetActive(true);
		
		Main.gameObject.SetActive(true);
		if(ControlFight.mTileAni != null)
			StartCoroutine(ControlFight.mTileAni.mSkillAni.UIPlaySound("Sound/effect/zhandoushengli2" ,0.1f));
		
		yield return StartCoroutine(PlayScale(Main.transform,new Vector2(1.1f,1.1f),0.25f));
		yield return StartCoroutine(PlayScale(Main.transform,new Vector2(1,1),0.1f));
		
	}
	
	//更新胜利界面信息
	public IEnumerator UpdateInfo(BattleEndData Data,int Box,List<EnBattleReward> ListBox){
		mBattleEndData = Data;
		//宝箱道具显示
		for(int i = 0;i < 3;i ++){
			// Cards are created once and reused on later calls, placed 180 units apart (x = 0,
			// 180, 360); slots beyond ListBox.Count are hidden, and a list with more than three
			// rewards shows only the first three.
			if(m_Hero[i] == null){
				//设置ID，设置Pos
				m_Hero[i] = Victory_Card.GetItem(uigrid.transform,i + string.Empty,new Vector3((i)*180,0,0));
			}
			if(i < ListBox.Count){
				m_Hero[i].UpdateCard(i,ListBox[i],false);
				m_Hero[i].gameObject.gameObject.SetActive(true);
			}else{
				m_Hero[i].gameObject.gameObject.SetActive(false);
			}
		}
		
		mVictoryStyle.transform.localPosition = Vector3.zero;
		mVictoryStyle.InitUiBg(Data,ListBox.Count > 0?true:false);
		// The intro animation finishes before any reward is applied or any button is shown.
		yield return StartCoroutine(InitReplay(false));
		if(IsTest != true){
			ISFSObject dt = ControlFight.mControlFight.mData;
			List<EnReward> bonus_list= new List<EnReward>();          
			//道具解析  
			ListItem = new List<EnBattleReward>();               
			if(dt != null)
			{
				ControlFight.Log(dt.GetDump()); 
				// ListItem is filled from the "Rewards_List" key; if the controller has no data,
				// the list stays empty and no reward is applied.
				Helper.UpdateList<EnBattleReward>(dt,"Rewards_List",ListItem);
			}
			foreach( EnBattleReward data in ListItem){
				//测试掉落框 ， 服务器传输过来的动态
				if((data.object_id != 0 )&& (GlobalData.userBagList != null)){
					GiveReward(data);
				}
			}
			for(int i = 0;i < m_Btn.Length;i ++){
				m_Btn[i].gameObject.SetActive(true);
			}
				
			IsBool = true;
			mindex = 0;
			ControlFight.Log("bonus_list" + bonus_list.Count);         
			// Base silver and experience are added for every battle type. Pvp also sets the rank
			// and adds plunder and exploits. JfPvp adds plunder to both the silver count and the
			// plunder total. LdPvp only merges the fragment entry.
			int silver = Data.reward_silver;
			float time = 0.5f;
			mVictory_Fanpai.m_Cost.text = string.Format(Helper.GetLocalizationValue("cost_new_1"),Data.free_count_cost_gold);
			GlobalData.userInfo.exp += Data.reward_exp;
			GlobalData.userInfo.silver_count += silver;
			if(ControlFight.mControlFight.mType == ControlFight.BattleType.Pvp){
				GlobalData.userInfo.attack_top = Data.new_rank;
				GlobalData.userInfo.silver_count += Data.plunder_silver;
				GlobalData.userInfo.exploits += Data.reward_exploits;
			}else if(ControlFight.mControlFight.mType == ControlFight.BattleType.JfPvp){
				GlobalData.userInfo.silver_count += Data.plunder_silver;
				GlobalData.userInfo.plunder_silver += Data.plunder_silver;
			}else if(ControlFight.mControlFight.mType == ControlFight.BattleType.LdPvp){
				object obj1 = ControlFight.mControlFight.mObject;
				// mObject must be an ArrayList whose entries at indexes 1 and 3 are boxed ints, or
				// these casts throw.
				ArrayList list = (ArrayList)obj1;
				int cottage_type = (int)list[1];
				int location = (int)list[3];
				// The fragment bag entry is merged like GiveReward does: a matching id gets num
				// and cottage_id overwritten, otherwise the new entry is added.
				if(Data.frag_id != 0){
					if(dt.ContainsKey("fragobject")){
						ISFSObject info = dt.GetSFSObject("fragobject");
						UserBag bag = new UserBag();                          
						bag.ISFSObjectToBean(info);  
						bag.InitData();
						UserBag item1 = GlobalData.userBagList.Find( p => p.id == bag.id);
						if(item1 != null){
							item1.num = bag.num;
							item1.cottage_id = bag.cottage_id;
						}else{
							GlobalData.userBagList.Add(bag); 
						}
					}
				}
			}
		}
	}
	//设置道具详细信息
	public static Transform UpdateItemInfo(Transform objd,int id,int type){
		//道具框
		Transform[] b = new Transform[3];
		// objd needs Hero, Item and Equip children, which match types 0, 1 and 2; only the frame
		// for the given type stays active.
		b[0] = objd.Find("Hero");
		b[1] = objd.Find("Item");
		b[2] = objd.Find("Equip");
		for(int i = 0;i < 3;i ++){
			if(i == type){
				b[i].gameObject.SetActive(true);
			}else{
				b[i].gameObject.SetActive(false);
			}
		}
		
		string Name = string.Empty;
		if(type == 0){
			// Hero id 0 is looked up as id 1.
			if(id == 0){
				id = 1;
			}
			CsvData data = (CsvData)GlobalData.csvTable[id.ToString()];
			Name = data.name;
			//设置基本道具信息
			Helper.UpdateHero(b[0],data,0,false);
		}else if(type == 1){
			Item item = (Item)GlobalData.ItemList[id.ToString()];
			Name = item.name;
			Helper.UpdateItem(b[1],item,0);			
		}else if(type == 2){
			Equipment equipment = (Equipment)GlobalData.equipmentList[id.ToString()];
			Name = equipment.name;
			Helper.UpdateEquip(b[type],equipment,false,0);			
		}
		
		// The optional "name" child shows the looked-up name; a type outside 0 to 2 leaves every
		// frame hidden and then fails when indexing b.
		Transform name = b[type].Find("name");
		if(name != null){
			UILabel m_Label = name.GetComponent<UILabel>();
    		m_Label.text = Name;
		}
		return b[type];
    }
	//得到英雄Transform
	public static Transform SetItemInfo(Transform Transform,int id,int type){
		Transform Build = Transform.Find("card_item") ;
		return UpdateItemInfo(Build,id,type);
	}
	//移动效果 Item 坐标变化 
	public static IEnumerator PlayPosition(Transform obj,Vector2 Start,Vector2 End,float time){    
		//计算好速度 （距离/时间）*帧间隔
		Vector2 speed = ((End - Start)/(1 * time))*Time.deltaTime;
		//needTime用来辅助记数的，完成了几个循环了
		int index = Mathf.CeilToInt(time/(Time.deltaTime*1));
		Debug.Log("index" + index + "speed" + speed);
		for(int i = 0; i < index;i ++){
          	obj.localPosition = new Vector3(obj.localPosition.x + speed.x,obj.localPosition.y + speed.y,0);
			yield return null; 
		} 
		obj.localPosition = new Vector3(End.x,End.y,0);
	}
	//缩放动画
	public static IEnumerator PlayScale(Transform obj,Vector2 target,float time){  
		//每个脚本刷新间隔 0.02f， 计算好速度 （距离/时间）*间隔0.02
		float _Time =0.02f; 
		Vector2 speed = ((target - (Vector2)obj.localScale)/(1 * time))*_Time;
		//needTime用来辅助记数的，完成了几个循环了
		int index = Mathf.CeilToInt(time/(_Time*1));
		Debug.Log("index" + index + "speed" + speed);
		for(int i = 0; i < index;i ++){
			obj.localScale = new Vector3(obj.localScale.x + speed.x,obj.localScale.y + speed.y,1);
			// Only x is checked for overshoot in the direction of travel; a zero step takes the
			// else branch and runs every step.
			if(speed.x > 0){
				if(obj.localScale.x > target.x){
					break;
				}
			}else{
				if(obj.localScale.x < target.x){
					break;
				}
			}
			yield return CommAnimation.WaitForFixedUpdate();
		}
		obj.localScale = new Vector3(target.x,target.y,1);
	}
	//金币加法效果
	public static IEnumerator PlayLable(UILabel Label,int number,float time){ 
		// An inactive label is set straight to the final number without counting.
		if(Label.gameObject.activeInHierarchy){
			if(number != 0){
				float times = Time.deltaTime;
				//计算好速度 （数值/时间）*帧间隔
				int speed = Mathf.RoundToInt ((number/(1 * time))*times); 
				Debug.Log(speed);
				//needTime用来辅助记数的，完成了几个循环了
				int index = Mathf.CeilToInt(time/(times*1));
				Debug.Log("number" + number + "index" + index + "speed" + speed + "times" + times);
				int All = 0;
				for(int i = 0;i < index;i ++){
					All += speed;
					Label.text = All+string.Empty;
					yield return null;
				}
				Label.text = number+string.Empty;
				
			}else
				Label.text = "0";
		}else{
			Label.text = number+string.Empty;
		}
	}
}
