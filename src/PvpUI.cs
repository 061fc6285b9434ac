/*
 * Builds the scrollable list of battle-mode entries from GlobalData.BattleConfigList and routes
 * clicks on them to the matching pages. Initialize first reorders that global list so unlocked
 * entries come before locked ones. For each entry it reuses or creates an item and fills it
 * through UpdateItemUI, which picks the open or disabled branch, sets atlases through GetAUI and
 * fills the status text from GetNorText. Clicking an open entry calls OpenUI, and each entry's
 * info button calls OnActivity. Awake must run before Initialize, because Initialize relies on the
 * cached mGrid and mScrollView.
 */
using System.Collections.Generic;
using UnityEngine;

public class PvpUI:BaseUI
{
    private Transform mGrid;
    private UIScrollView mScrollView;

    public UIAtlas m2AUI_pvp1;
    public UIAtlas m2AUI_pvp2;
    public UIAtlas m2AUI_pvp3;
    public UIAtlas m2AUI_pvp1Gray;
    public UIAtlas m2AUI_pvp2Gray;
    public UIAtlas m2AUI_pvp3Gray;

  protected override void Awake()
  {
      base.Awake();
      mScrollView=transform.Find("Top").GetComponent<UIScrollView>();
      mGrid=mScrollView.transform.Find("uigrid");
  }

  public override void Initialize()
  {
    base.Initialize();

    // BattleConfigList() sorts the global list in place and returns a new list, which then
    // replaces the global one, so later readers see the open-then-locked order.
    GlobalData.BattleConfigList=BattleConfigList();
    Debug.Log("GlobalData.BattleConfigList.Count:"+GlobalData.BattleConfigList.Count);
    for(int i=0;i<GlobalData.BattleConfigList.Count;i++)
    {
      // Items are looked up by their index as a name, so calling Initialize again reuses the
      // existing children instead of instantiating duplicates.
      Transform objTemp=mGrid.transform.Find(i + string.Empty);
        GameObject obj;
        if (objTemp == null) {
            obj = Instantiate(Resources.Load("Prefabs/New Folder/PvpUIItem/PvpItem")) as GameObject;
        } else {
            obj = objTemp.gameObject;
        }
        obj.name = i + string.Empty;
        obj.transform.parent = mGrid.transform;
      obj.transform.localScale=Vector3.one;
      // Items are stacked downward 190 units apart, so item 0 sits at y 0 and item 2 at y -380.
      obj.transform.localPosition=new Vector3(0,(-190)*i,0);
      obj.SetActive(true);
      UpdateItemUI(obj.transform,GlobalData.BattleConfigList[i]);
    }
  }

    /// <summary>
    /// With player level 10 and entries A(sort 1, level 5), B(sort 2, level 20), C(sort 3, level
    /// 15), D(sort 4, level 1), the open part is A, D in sort order and the locked part is C, B by
    /// required level, giving A, D, C, B. List.Sort is not stable, so locked entries with equal
    /// required levels may lose their sort order.
    /// </summary>
    private List<BattleConfig> BattleConfigList() {
        GlobalData.BattleConfigList.Sort((x, y) => x.sort.CompareTo(y.sort));
        var openedConfigs = GlobalData.BattleConfigList.FindAll(p => GlobalData.userInfo.level >= p.require_player_level);
        var lockedConfigs = GlobalData.BattleConfigList.FindAll(p => GlobalData.userInfo.level < p.require_player_level);
        lockedConfigs.Sort((x, y) => x.require_player_level.CompareTo(y.require_player_level));
        var result = new List<BattleConfig>();
        result.AddRange(openedConfigs);
        result.AddRange(lockedConfigs);
        return result;
    }
    
    public void OpenUI(GameObject obj)
    {
        Debug.Log(obj.name);

        // The config was attached to this button by UpdateItemUI, and only open items get this
        // click handler.
        BattleConfig data=(BattleConfig)obj.GetComponent<UIButton>().Data;

        BaseUI.CloseCurrentPage(false);

        // This branch opens the event page on its fourth action, then shows PvpFunctionsUI snapped
        // to its tween's end position and refreshed before it is made visible.
        if(data.tag==Tags.wglc)
        {
			EventPage page1 = (EventPage)OpenPage(Tags.eventPage);
			page1.Initialize(false);
			page1.OnAction4(null);
            UIManager.Instance.PvpFunctionsUI.transform.localPosition = UIManager.Instance.PvpFunctionsUI.mTweenPosition.to;
            UIManager.Instance.PvpFunctionsUI.Initialize();
            UIManager.Instance.PvpFunctionsUI.gameObject.SetActive(true);
            
        }
        else if(data.tag == Tags.pvpAttackItemUI)
        {
            PvpAttackItemUI page = (PvpAttackItemUI)OpenPage(Tags.pvpAttackItemUI);
            page.Initialize(ControlFight.BattleType.Pvp, false, false);
        }
        else if(data.tag == Tags.pvpPlunderItemUI)
        {
            // Plunder reuses the PvpAttackItemUI class under its own tag, but starts it with the
            // JfPvp battle type instead of Pvp.
            PvpAttackItemUI page = (PvpAttackItemUI)OpenPage(Tags.pvpPlunderItemUI);
            page.Initialize(ControlFight.BattleType.JfPvp, false, false);
        }
        else
        {
            // Any other tag is opened generically and initialized with no arguments.
            BaseUI page=OpenPage(data.tag);
            page.Initialize();
        }
    }

    /// <summary>
    /// 获取No2AUI
    /// </summary>
    /// <param name="Atlas">    Icon_ptpic_Atlas
    /// 2AUI_pvp1
    /// 2AUI_pvp2
    /// 2AUI_pvp3
    ///  </param>
    public UIAtlas GetAUI(string Atlas)
    {
        // Matching is exact and case-sensitive. Any name outside the first five, including an
        // unknown one, falls through to m2AUI_pvp3Gray.
        if (Atlas.Equals("2AUI_pvp1"))
        {
            return m2AUI_pvp1;
        }
        else if(Atlas.Equals("2AUI_pvp2"))
        {
            return m2AUI_pvp2;
        }
        else if (Atlas.Equals("2AUI_pvp3"))
        {
            return m2AUI_pvp3;
        }else if(Atlas.Equals("2AUI_pvp1(gray)"))
        {
            return m2AUI_pvp1Gray;
        }
        else if (Atlas.Equals("2AUI_pvp2(gray)"))
        {
            return m2AUI_pvp2Gray;
        }
        else
        {
            return m2AUI_pvp3Gray;
        }
    }

    public void OnActivity(GameObject obj)
    {
        UIButton infoButton=obj.GetComponent<UIButton>();
        // The config comes from the Data set on the info button in UpdateItemUI.
        BattleConfig data = (BattleConfig)infoButton.Data;
        OpenActivity(data);
    }

    public void OpenActivity(BattleConfig data)
    {
        ActivityMain.OpenActivity(data.activity_key);
    }

    public void UpdateItemUI(Transform t,BattleConfig data)
  {
    Transform tOpen=t.Find("normal");
    Transform tClosed=t.Find("disable");

    // A UIButton is added when it is missing, so the info button always has a Data slot to carry
    // the config.
    Transform tActivityTransform = t.Find("infoButton");
    var tActivity = tActivityTransform.GetComponent<UIButton>();
    if (tActivity == null) {
        tActivity = tActivityTransform.gameObject.AddComponent<UIButton>();
    }
    tActivity.Data = data;
    // Assigning onClick replaces any earlier handler, so reused items do not pile up duplicate
    // callbacks.
    UIEventListener.Get(tActivity.gameObject).onClick = OnActivity;

    // is_open is recomputed from the current level on every update and written back into the
    // shared config object.
    if(GlobalData.userInfo.level>=data.require_player_level)
    {
      data.is_open=true;
    }
    else
    {
      data.is_open=false;
    }

    if(data.is_open)
    {
      tOpen.gameObject.SetActive(true);
      tClosed.gameObject.SetActive(false);

      // Binding the drag component to this list's scroll view lets dragging an open item scroll
      // the list.
      UIDragScrollView uIDragScrollView=tOpen.GetComponent<UIDragScrollView>();
      uIDragScrollView.scrollView=this.mScrollView;

      UIEventListener.Get(tOpen.gameObject).onClick=OpenUI;
      tOpen.GetComponent<UIButton>().Data=data;

       UILabel label1=tOpen.transform.Find("function/label").GetComponent<UILabel>();
       UILabel label2=tOpen.transform.Find("use/label").GetComponent<UILabel>();
       label1.text= GetNorText(data);
       label2.text=Helper.GetLocalizationValue(data.str_2);

       UISprite sprite1=tOpen.transform.Find("pt/1").GetComponent<UISprite>();
       // Open items take their first sprite's atlas from atlas_nor, and locked items take it from
       // atlas_dis.
       UIAtlas tem= GetAUI(data.atlas_nor);
       Debug.Log("at:" + tem);
       sprite1.atlas=tem;
       UISprite sprite2=tOpen.transform.Find("pt/2").GetComponent<UISprite>();

       sprite1.spriteName=data.picture_1;
       sprite2.spriteName=data.picture_2;
    }
    else
    {
      tOpen.gameObject.SetActive(false);
      tClosed.gameObject.SetActive(true);

       UILabel label1=tClosed.transform.Find("function/label").GetComponent<UILabel>();
       UILabel label2=tClosed.transform.Find("use/label").GetComponent<UILabel>();
       // When no locked text is configured, the localized "pvp_jfjp_kq" template is formatted with
       // the required level as its argument.
       if (data.dis_str_1.Equals(string.Empty))
       {
           label1.text= string.Format(Helper.GetLocalizationValue("pvp_jfjp_kq"),data.require_player_level);
       }
       else
       {
           label1.text = Helper.GetLocalizationValue(data.dis_str_1);
       }
       label2.text =Helper.GetLocalizationValue(data.str_2);

       UISprite sprite1=tClosed.transform.Find("pt/1").GetComponent<UISprite>();
       UIAtlas tem= GetAUI(data.atlas_dis);
       Debug.Log("at_dis:" + tem);
       sprite1.atlas=tem ;
       UISprite sprite2=tClosed.transform.Find("pt/2").GetComponent<UISprite>();

       sprite1.spriteName=data.picture_1;
       sprite2.spriteName=data.picture_2;
    }
  }

  public string GetNorText(BattleConfig data)
  {
      // wglc and any tag not handled below produce an empty string.
      string tem = string.Empty;
      if(data.tag == Tags.wglc)
      {
          tem = string.Empty;
      }
      else if(data.tag == Tags.YjlsPage)
      {
          // If the last sworn attack was at or before today's midnight, the global counter is
          // reset to get_times, so rendering this label also changes user state.
          if (GlobalData.userInfo.sworn_attack_time <= Helper.GetNowadayZeroDate())
          {
              GlobalData.userInfo.sworn_attack_count = GlobalData.swornConfig.get_times;
          }

          tem = Helper.GetLocalizationValue(data.nor_str_1) + GlobalData.userInfo.sworn_attack_count;
          

      }
      else if(data.tag == Tags.MeleePage)
      {
          // Only the melee entry shows the raw meleetime string, with no localized prefix.
          tem = GlobalData.userInfo.meleetime;

      }
      else if(data.tag == Tags.ycls)
      {
          int Ycls_MaxAttack_count = ((GameConfig)GlobalData.gameConfigList["Ycls_MaxAttack_count"]).Value;

          // Shows remaining attacks; with a configured maximum of 5 and 2 used, the label ends in
          // 3.
          tem = Helper.GetLocalizationValue(data.nor_str_1) + (Ycls_MaxAttack_count - GlobalData.userInfo.ycls_attack_count);
      }else if(data.tag == Tags.pvpAttackItemUI)
      {
          tem = Helper.GetLocalizationValue(data.nor_str_1) +GlobalData.userInfo.exploits;
      }else if(data.tag == Tags.WorldBossMain)
      {
          if(GlobalData.userInfo.bosshp == 0)
          {
              // A boss HP of 0 is shown as a question-mark placeholder instead of a number.
              tem = Helper.GetLocalizationValue(data.nor_str_1) + "??????";
          }
          else
          {
              tem = Helper.GetLocalizationValue(data.nor_str_1) +GlobalData.userInfo.bosshp;
          }    
      }else if(data.tag == Tags.pvpPlunderItemUI)
      {
          tem = Helper.GetLocalizationValue(data.nor_str_1) + GlobalData.userInfo.plunder_silver;
      }
      return tem;
  }
}
