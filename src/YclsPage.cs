/*
 * Drives a stage-ladder page with an attack track and a defense track. Initialize builds sorted
 * attack and defense stage lists from GlobalData.yclsList and requests the player's progress;
 * CallYcls and UpdateInfo then fill the summary tab with stars, attack count, rank, a countdown
 * and each track's highest stage. Clicking a track goes through OpenTwoPage, which shows the three
 * stage rows for the current stage id, the active buffs and, when the stage row allows it, a
 * three-choice privilege panel bought with stars. The page reads and rewrites the shared
 * GlobalData.ycls and GlobalData.userInfo from server replies and local purchases, and keeps the
 * last challenged stage in mPve for the battle callback. When the battle callback reports type 1
 * on a stage with a specific reward, the reward panel is shown first and closing it shows the
 * privilege panel.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Sfs2X.Entities.Data;
/*****
 *野城论剑
 */
public class YclsPage : BaseUI
{
     public UILabel mStar;//星数
     public UILabel mStar_3;//星数
     public UILabel mG;//g
     public UILabel mF;//f
     public UILabel mRank;//rank
     public UILabel mTime;//time;
     public UILabel mCurrent;
     public UILabel mAgain;
     public UILabel mNum;
     public UILabel mCurrent2;
     public UILabel mAgain2;
     public UILabel mCurrent3;

      /// <summary>
      /// Found lazily in UpdateInfo under the first tab scene at "1/g" and "1/f". The child name
      /// "g" matters: UpdateGfState and OnClickH both branch on it to tell the attack side from the
      /// defense side.
      /// </summary>
      private Transform mGA;
      private Transform mFD;
     public GameObject mTimeObj;//time

     public GameObject m5uigrid;//card_5grid
     public GameObject mtollgate2;

     /// <summary>
     /// Seconds left on the attack-count countdown as of passtime. UpdateTime subtracts the
     /// Time.time elapsed since passtime rather than counting this value down.
     /// </summary>
     public int time;
     public float passtime;
     private int rank;//排名
     /// <summary>
     /// Stage rows with difficulty 0, split by is_def. They are filled only while empty and sorted
     /// ascending by pve_item_id. GetNextRewardId depends on that order so that List.Find returns
     /// the lowest matching stage.
     /// </summary>
     private List<Pve> ListDef = new List<Pve>();
     private List<Pve> ListAtk = new List<Pve>();
     private int[] ListId = new int[3];
     /// <summary>
     /// The default is overwritten in Awake from config. MaxAttack_count minus this value is the
     /// threshold above which the countdown is shown and runs.
     /// </summary>
     private int LessAttack_count = 2;

     public YclsRankPage mYclsRank;//排行榜界面
     public Texture mActivity_i;
     public Texture mActivity_h;

     public Transform[] mTab;
    public Transform mNature;
     public Transform[] mHeroList;

     /// <summary>
     /// Stage chosen in OnChallenge. CallBattle, OpenReward, SetListEnBattleRewardData and
     /// OnClosePrivilege all read it, so they assume a challenge has already been started.
     /// </summary>
     private Pve mPve;
     public UITabBtnControl mUITabBtnControl;

     public UILabel[] mInfo;
     public UILabel[] mInfo3;
     private string[] mTabName = { "", "", "" };

     private int MaxAttack_count = 2;
     /// <summary>
     /// Loads both attack-count limits from GlobalData.gameConfigList before any display uses them.
     /// It also wires the second tab button to LookRank, so that tab opens the rank page.
     /// </summary>
     protected override void Awake() 
     {
         MaxAttack_count = ((GameConfig)GlobalData.gameConfigList["Ycls_MaxAttack_count"]).Value;
         LessAttack_count = ((GameConfig)GlobalData.gameConfigList["LessAttack_count"]).Value;

         UIEventListener.Get(mUITabBtnControl.TabBtnList[1].gameObject).onClick = LookRank;
     }
   
     private void OnEnable()
     {
      
     }

     private void OnDisable()
     {
         
     }

     /// <summary>
     /// Resets the page to its summary state: it hides every tab panel, builds the stage lists on
     /// first use, sorts them, then asks the server for progress. The reply goes to CallYcls.
     /// CallBattle calls this again after most battle outcomes, which reloads everything from the
     /// server.
     /// </summary>
     public override void Initialize()
     {        
         base.Initialize();
         mUITabBtnControl.Init(0);
         isRefresh = true;
         
         for (int i = 0; i < mTab.Length; i++)
         {
             mTab[i].gameObject.SetActive(false);
         }
         // The lists are built only when empty, so later calls reuse the rows gathered the first
         // time. Only difficulty 0 rows enter either list.
         if (ListAtk.Count == 0)
         {
             foreach (DictionaryEntry obj in GlobalData.yclsList)
             {
                 Pve d = (Pve)obj.Value;
                 if (d.is_def == 0 && d.difficulty == 0)//0是攻击,1是防御
                 {
                     ListAtk.Add(d);
                 }
             }
         }
         if (ListDef.Count == 0)
         {
             foreach (DictionaryEntry obj in GlobalData.yclsList)
             {
                 Pve d = (Pve)obj.Value;
                 if (d.is_def == 1 && d.difficulty == 0)//0是攻击,1是防御
                 {
                     ListDef.Add(d);
                 }
             }
         }
         // This sort runs on every call and keeps the ascending pve_item_id order that
         // GetNextRewardId's Find relies on.
         ListAtk.Sort(delegate(Pve x, Pve y) { return x.pve_item_id.CompareTo(y.pve_item_id); });
         ListDef.Sort(delegate(Pve x, Pve y) { return x.pve_item_id.CompareTo(y.pve_item_id); });
         // The 30 is passed together with the command to Helper.GetCacheTime. Its result is given
         // to the request along with CallYcls as the reply handler.
         NetworkManager.Instance.SendRequest(null, Comands.Ycls, true, CallYcls, Helper.GetCacheTime(Comands.Ycls, 30), true);
     }
     /// <summary>
     /// Handles a click on a track button. The button named "g" picks track 0 (attack) and any
     /// other name picks track 1. When ycls_type is 3, the page asks the server through YclsBuff
     /// first; otherwise it opens the track page directly.
     /// </summary>
     public void OnClickH(GameObject obj) 
     {
         Debug.Log("ycls_type" + GlobalData.ycls.ycls_type);
         if (obj.name == "g")
         {
             //攻击
           
             if (GlobalData.ycls.ycls_type == 3)
             {
                 ISFSObject dt = new SFSObject();
                 dt.PutInt("type", 0);
                 NetworkManager.Instance.SendRequest(dt, Comands.YclsBuff, true, OpenCall);
             }
             else
             {
                 OpenTwoPage(0);

             }
         }
         else
         {

             //对方
             if (GlobalData.ycls.ycls_type == 3)
             {
                 ISFSObject dt = new SFSObject();
                 dt.PutInt("type", 1);
                 NetworkManager.Instance.SendRequest(dt, Comands.YclsBuff, true, OpenCall);
             }
             else
             {
                 OpenTwoPage(1);

             }
         }

     }
     /// <summary>
     /// Handles the YclsBuff reply. On success it replaces GlobalData.ycls with the returned object
     /// and opens the page for its new type. Error 15 gets its own localized tip box; any other
     /// error falls back to a generic server-error message.
     /// </summary>
     private void OpenCall(ISFSObject dt) 
     {
         int error = dt.GetInt("sync_error");
         Debug.Log(dt.GetDump());
         if (error == 0)
         {
             ISFSObject ycls = dt.GetSFSObject("ycls");
             GlobalData.ycls = new UserYcls(ycls);
             Debug.Log("OpenCallycls_type" + GlobalData.ycls.ycls_type);

             OpenTwoPage(GlobalData.ycls.ycls_type);
         }
         else if (error == 15)
         {

             ISFSObject dd = new SFSObject();
             dd.PutUtfString("title", Helper.GetLocalizationValue("Tip_box_title_2"));
             dd.PutUtfString("message", Helper.GetLocalizationValue("ycls_cs_bz"));
             SmallUI.Instance.PopUpTipBox(dd, null, null, null, 1);
         }
         else
         {
             NetworkManager.ServerError("Tip_box_title_6", "Tip_box_message_47");
         }
     }
     /// <summary>
     /// Opens the stage tab for a track, but only when the track matches GlobalData.ycls.ycls_type.
     /// For example, clicking attack (0) while ycls_type is 1 shows a toast naming the mode the
     /// player is already in and returns. The type 0 and type 1 branches differ only in which stage
     /// id and is_def value they pass.
     /// </summary>
     private void OpenTwoPage(int type) 
     {
         if (type != GlobalData.ycls.ycls_type)
         {
             if (type == 0)
             {
                 UIToast.Create("当前正处于防御关卡中。");
             }
             else
             {
                 UIToast.Create("当前正处于攻击关卡中。");
             }
             return;
         }
         // The order here matters. UpdateHeroList fills mCurrent2, mAgain2 and mCurrent3 through
         // UpdateGuanKaInfo. UpdatePrivilege may show mTab[2]. UpdateTitle runs last to refresh
         // the counters.
         if (type == 0)
         {
             ShowTab(1);
             UpdateHeroList(GlobalData.ycls.ycls_attack_id, 0);
             UpdateBuff(GlobalData.ycls);
             UpdatePrivilege(GlobalData.ycls.ycls_attack_id, type);
             UpdateTitle();
         }
         else if (type == 1)
         {
             ShowTab(1);
             UpdateHeroList(GlobalData.ycls.ycls_defense_id, 1);
             UpdateBuff(GlobalData.ycls);
             UpdatePrivilege(GlobalData.ycls.ycls_defense_id, type);
             UpdateTitle();
         }
     }
     /// <summary>
     /// Only indexes 0, 1 and 4 change anything, and each one touches only mTab[0], mTab[1] and
     /// mTab[3]. So mTab must hold at least four entries, and any other index is a no-op. Index 1
     /// also shows the mNature attribute panel.
     /// </summary>
     public void ShowTab(int index) 
     {       
             if (index == 0)
             {
                 mTab[0].gameObject.SetActive(true);
                 mTab[1].gameObject.SetActive(false);
                 mTab[3].gameObject.SetActive(false);
         
             }
             else if (index == 1)
             {
                 mTab[0].gameObject.SetActive(false);
                 mTab[1].gameObject.SetActive(true);
                 mTab[3].gameObject.SetActive(false);
                 mNature.gameObject.SetActive(true);
             }
             else if (index == 4)
             {
             
               
                 mTab[0].gameObject.SetActive(false);
                 mTab[1].gameObject.SetActive(false);
                 mTab[3].gameObject.SetActive(true);
             }
             
     }

     /// <summary>
     /// On success it switches to the summary tab and refreshes it. Any nonzero sync_error is
     /// logged and nothing else happens.
     /// </summary>
     public void CallYcls(ISFSObject dt)
     {
         int error = dt.GetInt("sync_error");
         Debug.Log("sync_error:"+error);
         if (error == 0)
         {
            
                 ShowTab(0);
                 // The local wheat_count and shiqi_count are saved before the user info is rebuilt
                 // from the server payload, then written back, so those two counters keep their
                 // client-side values.
                 int wheat_count = GlobalData.userInfo.wheat_count;
                 int shiqi_count = GlobalData.userInfo.shiqi_count;
                 // When is_cache_del is present, GlobalData is left as it is and UpdateInfo reuses
                 // the existing rank, time and passtime.
                 if (!dt.ContainsKey("is_cache_del"))
                 {
                     ISFSObject userinfo = dt.GetSFSObject("userinfo");
                     GlobalData.userInfo = new UserInfo(userinfo);
                     GlobalData.userInfo.wheat_count = wheat_count;
                     GlobalData.userInfo.shiqi_count = shiqi_count;
                     ISFSObject ycls = dt.GetSFSObject("ycls");
                     GlobalData.ycls = new UserYcls(ycls);
                 }
                 UpdateInfo(dt);
         }
       
     }
    
    
     /// <summary>
     /// Writes stars over a fixed 99, the attack count over MaxAttack_count, and two numbers from
     /// GetAUserPandDP. The lineup argument is 2 only when ycls_type is 1. Types 0, 2 and 3 all map
     /// to 1; for example, type 3 fails the &lt; 2 test, becomes 0, and gives lineup 1.
     /// </summary>
     private void UpdateTitle() 
     {
         mStar.text = GlobalData.ycls.ycls_star + "/" + 99;
         mNum.text = GlobalData.userInfo.ycls_attack_count + "/" + MaxAttack_count;
         int cur_line_up = GlobalData.ycls.ycls_type < 2 ? GlobalData.ycls.ycls_type : 0;
         int lup = cur_line_up == 1 ? 2 : 1;
         Debug.Log("cur_line_up:" + lup);
         int[] data = GlobalData.userInfo.GetAUserPandDP(lup);
         Debug.Log("g:" + data[0]);
         Debug.Log("f:" + data[1]);
         mG.text = data[0] + "";
         mF.text = data[1] + ""; 
     }
     /// <summary>
     /// Refreshes the summary tab. Rank and countdown are reread only from a non-cached reply. The
     /// countdown, the current and next-reward stage labels, and the enabled or disabled look of
     /// both track buttons are then derived from GlobalData.
     /// </summary>
     private void UpdateInfo(ISFSObject dt) 
     {
         
         UpdateTitle();
         if (!dt.ContainsKey("is_cache_del"))
         {
             if (dt == null || !dt.ContainsKey("rank"))
             {
                 mRank.text = "--";
             }
             else
             {
                 mRank.text = dt.GetInt("rank") + "";
             }
                
             time = dt.GetInt("time");
             passtime = Time.time;
         }
         // The countdown is shown only while the attack count is above MaxAttack_count minus
         // LessAttack_count. For example, with 5 and 2 the threshold is 3, so a count of 4 shows
         // the timer and 3 hides it.
         if (GlobalData.userInfo.ycls_attack_count > MaxAttack_count - LessAttack_count)
         {
             mTimeObj.gameObject.SetActive(true);          
         }
         else
         {
             mTimeObj.gameObject.SetActive(false);
         }
       
         // A negative time from the server is clamped to 0 before formatting.
         if (time <= 0)
         {
             time = 0;
         }
         mTime.text = Helper.TimeToString(time);

         if (mGA == null)
         {
             mGA = mUITabBtnControl.TaSceneList[0].Find("1/g");
         }
         if (mFD == null)
         {
             mFD = mUITabBtnControl.TaSceneList[0].Find("1/f");
         }
         UpdateGuanKaInfo(mCurrent, mAgain);
         // Type 0 enables only the attack button and type 1 only the defense button. Any other
         // type enables both and hides the current and next-reward labels that UpdateGuanKaInfo
         // has just set.
         if (GlobalData.ycls.ycls_type == 0)
         {
   
             UpdateGfState(mGA, true);
             UpdateGfState(mFD, false);
         }
         else if (GlobalData.ycls.ycls_type == 1)
         {
        
             UpdateGfState(mGA, false);
             UpdateGfState(mFD, true);
         }
         else
         {
             mCurrent.gameObject.SetActive(false);
             mAgain.gameObject.SetActive(false);
             UpdateGfState(mGA, true);
             UpdateGfState(mFD, true);
         }
     }
     /// <summary>
     /// Fills a current-stage label and a "next reward" label for the active track. It returns the
     /// step count from GetNextRewardId, or 0 when the stage id is 0 or ycls_type is neither 0 nor
     /// 1. In those cases both labels keep whatever state and text they already had. Only the
     /// attack branch toggles mtollgate2.
     /// </summary>
     private int  UpdateGuanKaInfo(UILabel Current,UILabel Again) 
     {
         int tt = 0;
         if (GlobalData.ycls.ycls_type == 0)
         {
            
             if (GlobalData.ycls.ycls_attack_id != 0)
             {
                 mtollgate2.gameObject.SetActive(false);

                 Current.gameObject.SetActive(true);
                 Current.text = string.Format(Helper.GetLocalizationValue("ycls_di_guan"), GlobalData.ycls.ycls_attack_id);
                 // The value passed to "ycls_jixu_guan" is a count of stages up to and including
                 // the next reward stage, not a stage id; GetNextRewardId shows the arithmetic.
                 int minId = GetNextRewardId(GlobalData.ycls.ycls_attack_id, GlobalData.ycls.ycls_attack_max_id, 0);
                 tt = minId;
                 if (minId>0){

                     Again.gameObject.SetActive(true);
                     Again.text = string.Format(Helper.GetLocalizationValue("ycls_jixu_guan"), minId);
                 }
                 else
                 {
                     Again.gameObject.SetActive(false);
                 }

             }
             else
             {
                 Current.gameObject.SetActive(false);
                 Again.gameObject.SetActive(false);
                 mtollgate2.gameObject.SetActive(true);
             }
         }
         else if (GlobalData.ycls.ycls_type == 1)
         {
             if (GlobalData.ycls.ycls_defense_id != 0)
             {

                 Current.gameObject.SetActive(true);
                 Current.text = string.Format(Helper.GetLocalizationValue("ycls_di_guan"), GlobalData.ycls.ycls_defense_id);
                 int minId = GetNextRewardId(GlobalData.ycls.ycls_defense_id, GlobalData.ycls.ycls_defense_max_id, 1);
                 tt = minId;
                 if (minId > 0)
                 {

                     Again.gameObject.SetActive(true);
                     Again.text = string.Format(Helper.GetLocalizationValue("ycls_jixu_guan"), minId);
                 }
                 else
                 {
                     Again.gameObject.SetActive(false);
                 }
             }
             else
             {
                 Current.gameObject.SetActive(false);
                 Again.gameObject.SetActive(false); 
             }
         }
         return tt;
     }
     /// <summary>
     /// The page refresh hook only advances the countdown.
     /// </summary>
     protected override void RefreshUI()
     {
         UpdateTime();
     }
     /// <summary>
     /// Updates the countdown only while its object is active in the hierarchy. When it reaches
     /// zero, the local attack count drops by one and the count label is rewritten.
     /// </summary>
     public void UpdateTime()
     {

         if (mTimeObj.gameObject.activeInHierarchy)
         {
             // Elapsed seconds are truncated to an int. For example, time 100 with passtime 10.0
             // at Time.time 45.7 gives offset 35 and shows 65 seconds.
             int offsetTime = (int)(Time.time - passtime);
             int tempTime = time - offsetTime;
             if (tempTime > 0) { mTime.text = Helper.TimeToString(time - offsetTime); }
             else
             {
                 // Only the local copy in GlobalData.userInfo is decremented here; nothing is sent
                 // to the server.
                 GlobalData.userInfo.ycls_attack_count --;
                 
                 // The timer re-arms for 36000 seconds (10 hours) while the count is still above
                 // the threshold, as UpdateInfo shows it.
                 if (GlobalData.userInfo.ycls_attack_count > MaxAttack_count - LessAttack_count)
                 {
                     time = 3600*10;
                     passtime = Time.time;
                     mTimeObj.gameObject.SetActive(true);
                 }
                 else
                 {
                     mTimeObj.gameObject.SetActive(false);
                 }
                 mNum.text = GlobalData.userInfo.ycls_attack_count + "/" + MaxAttack_count;
             }
         
         }


     }

     /// <summary>
     /// Returns how many stages remain up to and including the next stage that carries a specific
     /// reward. The candidate must be above the track's max id and at or above the current id. For
     /// example, with id 5, max 7 and reward stages 6 and 9, Find skips 6 and takes 9, returning 9
     /// - 5 + 1 = 5. It returns 0 when no row matches, and any found row gives at least 1.
     /// </summary>
     private int GetNextRewardId(int id, int max,int is_def)
     {
         Pve pve = null;
         if (is_def == 0)
         {
             pve = ListAtk.Find(delegate(Pve p) { return p.pve_item_id > max && p.pve_item_id >= id && (p.is_specific_reward == 1); });
         }
         else
         {
             pve = ListDef.Find(delegate(Pve p) { return p.pve_item_id > max && p.pve_item_id >= id && (p.is_specific_reward == 1 ); });
         }
         /*******进入关卡将获得额外奖励*******/
         if (pve != null)
         {
             Debug.Log("max" + max);
             Debug.Log("id " + id);
             Debug.Log("p.pve_item_id "+pve.pve_item_id);
             Debug.Log("p.is_specific_reward " + pve.is_specific_reward);
             return pve.pve_item_id - id + 1;
         }
     
         return 0;
     }
     /// <summary>
     /// Shows either the "normal" or the "disable" child of a track button and writes that track's
     /// highest stage into its "Label/numb" label. The maximum comes from the attack fields when
     /// the button is named "g" and from the defense fields otherwise.
     /// </summary>
     private void UpdateGfState(Transform t, bool is_nor) 
     {
         Transform normal = t.Find("normal");
         Transform disable = t.Find("disable");
         Transform obj = null;
         int max = 0;
         
         if (t.name == "g")
         {
             max = GlobalData.ycls.ycls_attack_max_id;
         }
         else
         {
             max = GlobalData.ycls.ycls_defense_max_id;
         }
         if (is_nor)
         {
             normal.gameObject.SetActive(true);
             disable.gameObject.SetActive(false);
             obj = normal;
         }
         else 
         {
             normal.gameObject.SetActive(false);
             disable.gameObject.SetActive(true);
             obj = disable;
         }
         UILabel Id = obj.Find("Label/numb").GetComponent<UILabel>();
         UILabel Pass = obj.Find("Label/zj").GetComponent<UILabel>();
         Debug.Log("max" + max);
         // A maximum of 0 means no stage has been reached yet on that track, so the "ycls_kstz"
         // text replaces the stage number.
         if (max != 0)
         {
             Id.text = string.Format(Helper.GetLocalizationValue("ycls_di_guan"), max);
         }
         else
         {
             Id.text = Helper.GetLocalizationValue("ycls_kstz");
         }
     }
     //换阵
     public void HuanZhen(GameObject obj) 
     {
         // This page is closed before the lineup adjustment UI opens, and that UI is initialized
         // with argument 1.
         CloseCurrentPage(false, Config.IsDestroy);
         HeroAdjustLineUpUI ui = (HeroAdjustLineUpUI)OpenPage(Tags.adjustLineUpUI, true);
         ui.Initialize(1);

     }
     //查看
     public void LookRank(GameObject obj)
     {
         // Opens the rank panel at the division that YclsRankPage.GetLevelType derives from the
         // player's level.
         mYclsRank.gameObject.SetActive(true);
         mYclsRank.Initialize(YclsRankPage.GetLevelType(GlobalData.userInfo.level));
         
     }
     //类型
     public void OnClickBtn(GameObject obj) 
     {
         // The clicked button's name must parse as an int division index; int.Parse throws on any
         // other name. Clicking the division already shown does nothing.
         int index = int.Parse(obj.name);
         if (mYclsRank.mDivision == index) { return; }
         mYclsRank.Initialize(index);
     }
    

     /// <summary>
     /// Fills one stage row: reward stars, a "battle_num vs battle_num" label with the same number
     /// on both sides, and the hero picture from the row's show_id. It stores the Pve on the row's
     /// button so OnChallenge can read it back.
     /// </summary>
     private void UpdateItem(Transform t,Pve data) 
     {
         UILabel Vs = t.Find("vs").GetComponent<UILabel>();
         UILabel star = t.Find("star/numb").GetComponent<UILabel>();
         star.text = data.reward_star+"";
         Vs.text = GlobalData.ycls.battle_num +"vs"+ GlobalData.ycls.battle_num;
         CsvData cd = (CsvData)GlobalData.csvTable[data.show_id.ToString()];
         Transform hero = t.Find("hero");
         Helper.UpdateHero(hero, cd);
         UIButton btn = t.Find("button").GetComponent<UIButton>();
         btn.Data = data;
     }

     /// <summary>
     /// Counts how many of the twenty hero slots hold a nonzero id, so the result is between 0 and
     /// 20.
     /// </summary>
     private int GetHeroNum(Pve data) 
     {
         int number = 0;
         if (data.hero_1 != 0)
         {
             number += 1;
         }
         if (data.hero_2 != 0)
         {
             number += 1;
         }
         if (data.hero_3 != 0)
         {
             number += 1;
         }
         if (data.hero_4 != 0)
         {
             number += 1;
         }
         if (data.hero_5 != 0)
         {
             number += 1;
         }
         if (data.hero_6 != 0)
         {
             number += 1;
         }
         if (data.hero_7 != 0)
         {
             number += 1;
         }
         if (data.hero_8 != 0)
         {
             number += 1;
         }
         if (data.hero_9 != 0)
         {
             number += 1;
         }
         if (data.hero_10 != 0)
         {
             number += 1;
         }
         if (data.hero_11 != 0)
         {
             number += 1;
         }
         if (data.hero_12 != 0)
         {
             number += 1;
         }
         if (data.hero_13 != 0)
         {
             number += 1;
         }
         if (data.hero_14 != 0)
         {
             number += 1;
         }
         if (data.hero_15 != 0)
         {
             number += 1;
         }
         if (data.hero_16 != 0)
         {
             number += 1;
         }
         if (data.hero_17 != 0)
         {
             number += 1;
         }
         if (data.hero_18 != 0)
         {
             number += 1;
         }
         if (data.hero_19 != 0)
         {
             number += 1;
         }
         if (data.hero_20 != 0)
         {
             number += 1;
         }
         return number;
     }

     /// <summary>
     /// Fills the three stage rows for a stage id. It then chooses between the two-label layout
     /// (current stage plus next reward) and the single mCurrent3 label. A stage id of 0 is shown
     /// as stage 1.
     /// </summary>
     private void UpdateHeroList(int item_id,int is_def) 
     {
         if (item_id == 0)
         {
             item_id = 1;
         }
         // Keys take the form id_isdef_suffix. For example, stage 3 on attack looks up "3_0_2",
         // "3_0_1" and "3_0_0", and fills slots 0, 1 and 2 in that order. A null lookup hides its
         // slot.
         string key = item_id+ "_"+is_def+"_";
         Debug.Log(key);
         Pve[] dd = new Pve[] { (Pve)GlobalData.yclsList[key + "2"], (Pve)GlobalData.yclsList[key + "1"], (Pve)GlobalData.yclsList[key + "0"] };
         for (int i = 0; i < 3; i++)
         {
             if (dd[i] != null)
             {
                 mHeroList[i].gameObject.SetActive(true);
                 UpdateItem(mHeroList[i], dd[i]);
             }
             else
             {
                 mHeroList[i].gameObject.SetActive(false);
             
             }
          
         }
         Debug.Log("UpdateGuanKaInfoTwo");
         int t = UpdateGuanKaInfo(mCurrent2, mAgain2);
         // When no reward stage lies ahead (t is 0), the current-stage text moves into mCurrent3
         // and the two-label pair is hidden.
         if (t <= 0)
         {
             mCurrent3.gameObject.SetActive(true);
             mCurrent3.text = mCurrent2.text;
             mCurrent2.gameObject.SetActive(false);
             mAgain2.gameObject.SetActive(false);
         }
         else
         {
             mAgain2.gameObject.SetActive(true);
             mCurrent2.gameObject.SetActive(true);
             mCurrent3.gameObject.SetActive(false);
         }
     }
     /// <summary>
     /// Builds two buff lines. Attack type 0 uses privilege 2 and 1; every other type uses
     /// privilege 3 and 0. The same text goes into both the mInfo and mInfo3 label pairs. Values
     /// are fractions shown as percent, so 0.15 becomes "15%".
     /// </summary>
     private void UpdateBuff(UserYcls ycls) 
     {
         string info = "";
         string info1 = "";
         if (GlobalData.ycls.ycls_type == 0)
         {
             info = Helper.GetLocalizationValue("ycls_ts") + Helper.GetLocalizationValue("ycls_privilege_2")+":" + ycls.ycls_privilege_2 * 100 + "%";
             info1 = Helper.GetLocalizationValue("ycls_jd")+ Helper.GetLocalizationValue("ycls_privilege_1") + ":" + ycls.ycls_privilege_1 * 100 + "%";

         }
         else
         {
             info = Helper.GetLocalizationValue("ycls_ts") + Helper.GetLocalizationValue("ycls_privilege_3") + ":" + ycls.ycls_privilege_3 * 100 + "%";
             info1 = Helper.GetLocalizationValue("ycls_jd") + Helper.GetLocalizationValue("ycls_privilege_0") + ":" + ycls.ycls_privilege_0 * 100 + "%";
         }
         // These log the label text from before it is overwritten below.
         Debug.Log("mInfo[0]:" + mInfo[0].text);
         Debug.Log("mInfo[1]:" + mInfo[1].text);
         mInfo3[0].text = info;
         mInfo3[1].text = info1;
         mInfo[0].text = info;
         mInfo[1].text = info1;

     }

     /// <summary>
     /// Shows the three-choice privilege panel when the current stage's row allows it. A zero
     /// ycls_current_privilege_0 means no offer is pending, so the method returns before touching
     /// anything. UpdateEffect zeroes that field after a purchase.
     /// </summary>
     private void UpdatePrivilege(int item_id, int type)
     {
         Debug.Log("item_id = " + item_id);
         Debug.Log("type = " + type);
         if (GlobalData.ycls.ycls_current_privilege_0 == 0)
         {
             return;
         }
         // The suffix is always 0 here; only that row's is_privilege flag decides whether the
         // panel opens. The star label is updated even when the key is missing.
         string key = item_id + "_" + type + "_" + 0;
         mStar_3.text = GlobalData.ycls.ycls_star + "/" + 99;
         if (GlobalData.yclsList.ContainsKey(key))
         {
             Pve dd = (Pve)GlobalData.yclsList[key];
             
             if (dd != null && dd.is_privilege != 0)
             {
                 // The three offered privilege ids fill the children "1", "2" and "3" under
                 // mTab[2]'s "boxs", in order. Each id must exist in GlobalData.privilegeList.
                 int[] items = new int[] { GlobalData.ycls.ycls_current_privilege_0, GlobalData.ycls.ycls_current_privilege_1, GlobalData.ycls.ycls_current_privilege_2 };
                 Transform boxs = mTab[2].transform.Find("boxs");
                 for (int i = 0; i < items.Length; i++)
                 {
                     Debug.Log("id:"+items[i]);
                     YclsPrivilege data = (YclsPrivilege)GlobalData.privilegeList[items[i].ToString()];
                     Transform g = boxs.Find(i+1 + "" );
                     UpdatePrivilegeInfo(g, data);
                 }
                mTab[2].gameObject.SetActive(true);
             }
         }
     }
     /// <summary>
     /// Attaches the privilege to its button for ClickBuyStar. It shows the normal look only when
     /// the player has enough stars. Both children are filled, so either look is ready to display.
     /// </summary>
     private void UpdatePrivilegeInfo(Transform g,YclsPrivilege d) 
     {
          
             UIButton btn = g.Find("buttons").GetComponent<UIButton>();
             btn.Data = d;
             Transform normal = btn.transform.Find("normal");
             Transform disable = btn.transform.Find("disable");
             if (GlobalData.ycls.ycls_star >= d.expend_star)
             {
             
                 normal.gameObject.SetActive(true);
                 disable.gameObject.SetActive(false);
             }
             else
             {
                 normal.gameObject.SetActive(false);
                 disable.gameObject.SetActive(true);
           

             }
             SetPrivilegeNorDis(normal, d);
             SetPrivilegeNorDis(disable, d); 
        

     }
     /// <summary>
     /// Writes the frame sprite, the effect line and the star cost into one look of a privilege
     /// button. For example, effect_type 3 with effect 0.1 reads as the "ycls_privilege_3" text
     /// followed by "+10%", with cost "x" plus expend_star.
     /// </summary>
     private void SetPrivilegeNorDis(Transform t,YclsPrivilege d) 
     {
         UISprite frame = t.Find("frame").GetComponent<UISprite>();
         frame.spriteName = GetYclsPrivilegeTag(d);
         UILabel nature = t.Find("nature").GetComponent<UILabel>();
         //增益上升和下降显示
         string symbol = GetSymbol(d.effect_type);

         string value = symbol + d.effect * 100 + "%";
         nature.text =  Helper.GetLocalizationValue("ycls_privilege_"+d.effect_type)+ (value);
         UILabel star = t.Find("star").GetComponent<UILabel>();
         star.text = "x" + d.expend_star ;

     }

     /// <summary>
     /// Repeats the star check on the client before sending exchange request type 4 with the
     /// privilege id; without enough stars it only shows a failure toast. The reply goes to
     /// HandleExchangeItem.
     /// </summary>
     public void ClickBuyStar(GameObject obj)
     {
         UIButton info = obj.GetComponent<UIButton>();
         YclsPrivilege d = ((YclsPrivilege)info.Data);
         
        if (GlobalData.ycls.ycls_star >= d.expend_star)
        {
            ISFSObject data1 = new SFSObject();
            data1.PutInt("id", d.id);
            data1.PutInt("type", 4); 
            NetworkManager.Instance.SendRequest(data1, "exchange_item_list", true, HandleExchangeItem);
        }
        else 
        {
            UIToast.Create(Helper.GetLocalizationValue("ycls_privilege_failure"));
        }
     }

     public void OnAttribute()
     {
         mNature.gameObject.SetActive(!mNature.gameObject.activeInHierarchy);
     }


     /// <summary>
     /// On success it applies the purchased effect through UpdateEffect and confirms with a toast.
     /// On failure the tip box text key is built from the error code, and the privilege panel is
     /// closed.
     /// </summary>
     private void HandleExchangeItem(ISFSObject data)
     {
         int error = data.GetInt("sync_error");
         Debug.Log("sync_error");
         if (error == 0)
         {
             mStar_3.text = GlobalData.ycls.ycls_star + "/" + 99;
             UpdateEffect(data.GetInt("user_star"), data.GetInt("effect_type"), data.GetFloat("effect"));
             UIToast.Create(Helper.GetLocalizationValue("ycls_privilege_succee"));
         }
         else
         {
          
             SmallUI.Instance.PopUpTipBox("Tip_box_title_6", "Tip_box_exchange_item_" + error, null, null, null, 1, null);
             mTab[2].gameObject.SetActive(false);
         }
     
     }

     /// <summary>
     /// Applies a bought privilege locally. It takes the star total from the server reply and
     /// stores the effect in the privilege field that matches effect_type 0 to 7; any other type
     /// changes no field. The buff lines and title are then refreshed and the panel is hidden.
     /// </summary>
     private void UpdateEffect(int user_star, int effect_type, float effect)
     {
         Debug.Log("user_star:" + user_star + ",effect_type:" + effect_type + ",effect" + effect);
         // Clearing this marks the offer as used, so UpdatePrivilege returns early until new
         // server data sets it again.
         GlobalData.ycls.ycls_current_privilege_0 = 0;
         GlobalData.ycls.ycls_star = user_star;
         if (effect_type == 0)
         {

             GlobalData.ycls.ycls_privilege_0 = effect; 
         }
         else if (effect_type == 1)
         {

             GlobalData.ycls.ycls_privilege_1 = effect;
         }
         else if (effect_type == 2)
         {

             GlobalData.ycls.ycls_privilege_2 = effect;
         }
         else if (effect_type == 3)
         {

             GlobalData.ycls.ycls_privilege_3 = effect;
         }
         else if (effect_type == 4)
         {

             GlobalData.ycls.ycls_privilege_4 = effect;   
         }
         else if (effect_type == 5)
         {
                
             GlobalData.ycls.ycls_privilege_5 = effect;
         }
         else if (effect_type == 6)
         {
                 
             GlobalData.ycls.ycls_privilege_6 = effect;
         }
         else if (effect_type == 7)
         {
                
             GlobalData.ycls.ycls_privilege_7 = effect;
             
         }
         UpdateBuff(GlobalData.ycls);
         UpdateTitle();
         mTab[2].gameObject.SetActive(false);

       
     }

     /// <summary>
     /// Effect types 0 and 1 are shown with a minus sign and all others with a plus, matching the
     /// sprite choice in GetYclsPrivilegeTag.
     /// </summary>
     private string GetSymbol(int effect_type)
     {
         if (Is_Jd(effect_type))
         {
             return "-";
         }
         return "+";
     }

     private bool Is_Jd(int effect_type) 
     {
         if (effect_type == 0 || effect_type == 1)
         {
             return true;
         }
         return false;
     }
     private string GetYclsPrivilegeTag(YclsPrivilege d)
     {
         if (Is_Jd(d.effect_type))
         {
             return "activity_i";
         }
         return "activity_h";
     }
     /// <summary>
     /// Reads the stage stored on the clicked row's button by UpdateItem. It remembers that stage
     /// in mPve, then starts the battle with CallBattle as the callback.
     /// </summary>
     public void OnChallenge(GameObject obj) 
     {
         UIButton d = obj.GetComponent<UIButton>();
         Pve pve = (Pve)d.Data;
         mPve = pve;
         
         ControlFight.mControlFight.OnFight(ControlFight.BattleType.Ycls, pve, CallBattle);
     }
     /// <summary>
     /// Handles the battle result code. Type 1 outside ycls_type 3 refreshes the stage tab in
     /// place. Every other case shows a toast, using the "ycls_shibai" key for type 2 and
     /// "ycls_chenggong" otherwise, and reruns Initialize, which reloads from the server.
     /// </summary>
     public void CallBattle(object obj) 
     {
         int type = (int)obj;
         Pve pve = mPve;
         if (GlobalData.ycls.ycls_type != 3&&type == 1)
         {
             bool is_specific_reward = true;
             // When the battle data lacks the flag, it counts as true, so only the stage's own
             // is_specific_reward decides whether the reward panel opens.
             if (ControlFight.mControlFight.mData.ContainsKey("is_specific_reward"))
             {
                 is_specific_reward = ControlFight.mControlFight.mData.GetBool("is_specific_reward");
             }
             else
             {
                 Debug.Log("is_specific_reward = null");
             }
             Debug.Log("is_specific_reward = " + is_specific_reward);
        
             UpdateTitle();
             if (GlobalData.ycls.ycls_type == 0)
             {
                 UpdateHeroList(GlobalData.ycls.ycls_attack_id, 0);
                 UpdateBuff(GlobalData.ycls);
                 if ((pve.is_specific_reward != 0) && is_specific_reward)
                 {
                     OpenReward();                }
                 else{
                 UpdatePrivilege(GlobalData.ycls.ycls_attack_id, GlobalData.ycls.ycls_type);
                 }
             }
             else
             {
                 UpdateHeroList(GlobalData.ycls.ycls_defense_id, 1);
                 UpdateBuff(GlobalData.ycls);
                 if ((pve.is_specific_reward != 0) && is_specific_reward)
                 {
                     OpenReward();               
                 }
                 else{
                 UpdatePrivilege(GlobalData.ycls.ycls_defense_id, GlobalData.ycls.ycls_type);
                 }
             }
           
             // Only the base initialization runs here. This page's Initialize would hide the tabs
             // and send a new progress request.
             base.Initialize();
         }
         else 
         {
             if (type == 2)
             {
                 UIToast.Create(Helper.GetLocalizationValue("ycls_shibai"));
             }
             else
             {
                 UIToast.Create(Helper.GetLocalizationValue("ycls_chenggong"));
             }
            
             Initialize();
         }
     }


     /// <summary>
     /// Shows the reward panel with the remembered stage's gold and silver, then lays out its item
     /// cards. Closing it goes through OnClosePrivilege, which then offers the privilege panel.
     /// </summary>
     private void OpenReward() 
     {
         mTab[4].gameObject.SetActive(true);
         mTab[4].Find("gold/Label").GetComponent<UILabel>().text = mPve.specific_gold+"";
         mTab[4].Find("silver/Label").GetComponent<UILabel>().text = mPve.specific_silver + "";
         UpdateReward();
     }
     /// <summary>
     /// Uses at most five card slots, named "0" to "4" under m5uigrid. A missing card is created at
     /// x = i * 150. For example, slot 2 sits at 300. Slots beyond the reward count are hidden if
     /// they exist.
     /// </summary>
     private void UpdateReward() 
     {
         List<EnBattleReward> ss = SetListEnBattleRewardData();
         Debug.Log("ListList"+ss.Count);
         for (int i = 0; i < 5; i++)
         {


             Transform t = m5uigrid.transform.Find(i + "");
             if (i < ss.Count)
             {

                 Victory_Card cards = null;
                 if (t == null)
                 {
                     cards = Victory_Card.GetItem(m5uigrid.transform, i + "", new Vector3(i * 150, 0, 0));

                 }
                 else
                 {
                     cards = t.gameObject.GetComponent<Victory_Card>();
                 }
                 
                 cards.UpdateCard(i, ss[i], false);
             }

             else
             {
                 if (t != null)
                 {
                     t.gameObject.SetActive(false);
                 }
             }
         }
     }

     /// <summary>
     /// Collects the remembered stage's five specific reward slots in order, skipping slots whose
     /// item id is 0. The list is compacted, so if item 1 is 0 and item 2 is set, item 2 becomes
     /// card 0.
     /// </summary>
     private List<EnBattleReward> SetListEnBattleRewardData()
     {
         List<EnBattleReward> ss = new List<EnBattleReward>(); ;
         
         Debug.Log("specific_item_1"+mPve.specific_item_1);
         if (mPve.specific_item_1 != 0)
         {
             ss.Add(SetnBattleRewardData(mPve.specific_item_1, mPve.specific_type_1, mPve.specific_num_1));
         }
         Debug.Log("specific_item_2"+mPve.specific_item_2);
         if (mPve.specific_item_2 != 0)
         {
             ss.Add(SetnBattleRewardData(mPve.specific_item_2, mPve.specific_type_2, mPve.specific_num_2));
         }
         Debug.Log("specific_item_3"+mPve.specific_item_3);
         if (mPve.specific_item_3 != 0)
         {
             ss.Add(SetnBattleRewardData(mPve.specific_item_3, mPve.specific_type_3, mPve.specific_num_3));
         }
         Debug.Log("specific_item_4"+mPve.specific_item_4);
         if (mPve.specific_item_4 != 0)
         {
             ss.Add(SetnBattleRewardData(mPve.specific_item_4, mPve.specific_type_4, mPve.specific_num_4));
         }
         Debug.Log("specific_item_5"+mPve.specific_item_5);
         if (mPve.specific_item_5 != 0)
         {
             ss.Add(SetnBattleRewardData(mPve.specific_item_5, mPve.specific_type_5, mPve.specific_num_5));
         }
         return ss;
     }
      
     private EnBattleReward SetnBattleRewardData(int id, int type, int num) 
     {
         EnBattleReward d = new EnBattleReward();
            d.object_id = id;
            d.object_type = type;
            d.num = num;
         return d;
     }
     /// <summary>
     /// Hides the hero, item and equipment views, then fills only the one that matches object_type
     /// 0, 1 or 2. Any other type leaves all three hidden.
     /// </summary>
     private void UpdatePrivilegeItem(Transform t,int i, EnBattleReward data) 
     {
         Transform[] props = new Transform[3];
         props[0] = t.Find("Hero");
         props[1] = t.Find("Item");
         props[2] = t.Find("Equip");
         props[0].gameObject.SetActive(false);
         props[1].gameObject.SetActive(false);
         props[2].gameObject.SetActive(false);

         if (data.object_type == 0)
         {
             CsvData cd = (CsvData)GlobalData.csvTable[data.object_id.ToString()];
             Helper.UpdateHero(props[0], cd);
         }
         else if (data.object_type == 1)
         {
             Item item = (Item)GlobalData.ItemList[data.object_id.ToString()];
             Helper.UpdateItem(props[1], item);
         }
         else if (data.object_type == 2)
         {
             Equipment item = (Equipment)GlobalData.equipmentList[data.object_id.ToString()];
             Helper.UpdateEquip(props[2], item);
         }
         
     }
     /// <summary>
     /// Closes the reward panel and then runs UpdatePrivilege for the active track's current stage.
     /// Attack type 0 uses the attack id; every other type uses the defense id.
     /// </summary>
     public void OnClosePrivilege( GameObject obj) 
     {
         Debug.Log("mTab[4],Close");
         mTab[4].gameObject.SetActive(false);
         Debug.Log("GlobalData.ycls.ycls_type" + GlobalData.ycls.ycls_type);
         Debug.Log("mPve.is_privilege" + mPve.is_privilege);
         if (GlobalData.ycls.ycls_type == 0)
         {
            
            
             UpdatePrivilege(GlobalData.ycls.ycls_attack_id, GlobalData.ycls.ycls_type);
         }
         else
         {
             
             UpdatePrivilege(GlobalData.ycls.ycls_defense_id, GlobalData.ycls.ycls_type);
         }


         
     }
     /// <summary>
     /// Toggles the clicked object itself, based on whether it is currently active in the
     /// hierarchy.
     /// </summary>
     public void LookInfo(GameObject obj)
     {
         obj.gameObject.SetActive(!obj.activeInHierarchy);
     }
}
