/*
 * Coordinates the new-player tutorials as a scene singleton. On first access, Instance finds the
 * scene's NewGuideMain and registers each NewGuide on it or its children under the tutorial number
 * that guide reports. ControlEvents starts the guide whose number equals the saved
 * Complete_tutorial. While a guide is running, it forwards to UpPage instead, which calls
 * MainEvent on the component matching mType. Progress lives in GlobalData.userInfo, and the
 * tutorials count as finished at 8.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class NewGuideMain : MonoBehaviour
{
    /// <summary>
    /// The values equal the saved Complete_tutorial numbers, since ControlEvents casts that number
    /// straight to this enum.
    /// </summary>
    public enum Type
    {
        NoGuide = -1,
        PveGuide = 0,
        HireGuide = 1, //招将
        HeroAddGuide = 2, //武将
        EquipAddGuide = 3, //装备
        HeroUpgradeGuide = 4, //武将晋级

        BuildingGuide = 5, //聚义堂
        PlunderGuide = 6, //攻打
        InheriteGuide=7, // 继承
        DbattleGuide=8,// 对局
    }
    public enum Tutorial { TupoGuide = Type.BuildingGuide } // BuildingGuide runs the plunder (rob fragments) steps
    public GameObject  mJiantou;
    
    public GameObject[] mObjList;
    public GameObject mBtn;
    public BoxCollider mDepth;
    public List<GuideData> GuideDataList;
    public GuideData mGuideData;
    public UIButton mBtnNext;
    public GameObject mTran_back;
    public Type mType = Type.NoGuide;
    /// <summary>
    /// Maps each tutorial number to its NewGuide and is filled once by the Instance getter.
    /// </summary>
    public Hashtable ListGuide=new Hashtable();
    public NewGuide mNewGuide;
    /// <summary>
    /// Backing field for IsGuideIng; ControlEvents starts a new tutorial only while it is false.
    /// </summary>
    private bool IsGuide = false;
    public GameObject mMain;
    public bool Isbool = false;
    // 是否新手引导已经结束
    public bool IsGuideEnd
    {
        get { return Instance.Complete_tutorial >= 8; }
    } // 当为8的时候引导就结束了
    // 是否正在引导
    public bool IsGuideIng
    {
        get { return IsGuide; }
        set
        {
            // The back layer is toggled only when the flag actually changes.
            if (IsGuide != value)
            {
                mTran_back.gameObject.SetActive(value);
            }
            IsGuide = value;
        }
    }
    /// <summary>
    /// Kept in GlobalData.userInfo, so progress is shared with the rest of the game rather than
    /// held on this component.
    /// </summary>
    public int Complete_tutorial
    {
        get
        {
            return GlobalData.userInfo.complete_tutorial;
        }
        set
        {
                GlobalData.userInfo.complete_tutorial = value;
        }
    }
    //当前执行的下标
    public int Complete_Step
    {
        get
        {
            return GlobalData.userInfo.complete_step;
        }
        set
        {
            GlobalData.userInfo.complete_step = value;
        }

    }
    /// <summary>
    /// Starts tutorial number Complete_tutorial when none is running and fewer than 8 are done;
    /// otherwise, if one is running, it advances that guide through UpPage.
    /// </summary>
    public void ControlEvents()
    {
        // 当null的时候 可以开启新的引导
        Debug.Log("IsGuide" + IsGuide + "Complete_tutorial" + this.Complete_tutorial);
        if (IsGuide == false && (Instance.Complete_tutorial < 8))
        {
            // Tutorial 5 waits for player level 5 and tutorial 4 for level 3; below those levels
            // nothing starts and IsGuideIng stays false.
            if (Instance.Complete_tutorial == 5 && GlobalData.userInfo.level < 5)
            {
                return;
            }
            if (Instance.Complete_tutorial == 4 && GlobalData.userInfo.level < 3)
            {
                return;
            }
            Instance.Isbool = true;
            IsGuideIng = true;
            this.mType = (Type)Complete_tutorial;
            // If no guide registered this number, the Hashtable lookup yields null and the Init
            // call throws.
            mNewGuide = (NewGuide)ListGuide[Complete_tutorial];
            mNewGuide.Init();
        }
        else if (Instance.IsGuideIng)
        {
            Instance.Isbool = true;
            Instance.UpPage();
        }
    }
    private static NewGuideMain s_instance = null;

    /// <summary>
    /// Lazily finds the scene's NewGuideMain and fills ListGuide; two guides reporting the same
    /// number make Hashtable.Add throw, and a scene without a NewGuideMain fails at
    /// GetComponentsInChildren.
    /// </summary>
    public static NewGuideMain Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = FindObjectOfType(typeof(NewGuideMain)) as NewGuideMain; 
                  NewGuide[]List= s_instance.gameObject.GetComponentsInChildren<NewGuide>();
                for (int i = 0; i < List.Length; i++)
                {

                    // Instance already returns s_instance here, so the getter does not recurse.
                    Instance.ListGuide.Add(List[i].GetGuideComplete_tutorial(), List[i]);
                }

            }
            return s_instance;
        }
    }

    // 升级后调用 
    public static void UpLv()
    {
        // Called after a level-up; with all tutorials done and ControlFight.mControlFight.mType at
        // 0, it may start the DbattleGuide, and otherwise it defers to ControlEvents.
        Debug.Log("UpLv:" + GlobalData.userInfo.level);
        if (Instance.Complete_tutorial == 8 && ControlFight.mControlFight.mType == 0)
        {
                PveItemUI m_PveItemUI = (PveItemUI)PveItemUI.cachedtagUITable[Tags.pveItemUI];  
                if (m_PveItemUI != null)
                    if (Instance != null)
                        if (ControlFight.mBattleData != null)
                            if (Instance.mType != Type.DbattleGuide)
                                if (ControlFight.mBattleData.Result == 0)
                                {
                                    // Finds the child named m_BtnName in grid m_index of the PVE
                                    // item page.
                                    Transform obj = m_PveItemUI.uigrid[m_PveItemUI.m_index].transform.Find(m_PveItemUI.m_BtnName+"");

                                    if (obj != null)
                                    {
                                        Transform Button_fight = obj.transform.Find("Button_fight");

                                        if (Button_fight != null)
                                        {
                                            UIButton uib = Button_fight.gameObject.GetComponent<UIButton>();
                                            if (uib != null)
                                            {
                                                Pve mPve = (Pve)uib.Data;
                                                if (mPve != null)
                                                    if (mPve.is_def == 1)
                                                    {
                                                        Instance.Isbool = true; 
                                                        Instance.IsGuideIng = true;
                                                        Instance.mType = Type.DbattleGuide;
                                                        // Scene paths are one-based: m_index 0 with
                                                        // m_BtnName 3 gives
                                                        // Panel_contents/PveItemUI/centre/1/uigrid1/3/D/obj.
                                                        int Index = m_PveItemUI.m_index + 1;
                                                        string Path = "Panel_contents/PveItemUI/centre/" + Index + "/uigrid" + Index + "/" + m_PveItemUI.m_BtnName + "/D/obj";
                                                        Debug.Log(Path);
                                                        Instance.mNewGuide = Instance.gameObject.GetComponent<DbattleGuide>().Init(Path);
                                                    }
                                            }
                                        }
                                    }
                                }
        }
        else
            Instance.ControlEvents();
    }
    /// <summary>
    /// Acts only while Isbool is set, as ControlEvents and UpLv do here; it calls MainEvent on this
    /// object's component for mType and does nothing for NoGuide or DbattleGuide.
    /// </summary>
    public void UpPage()
    {
        if (Isbool)
        {
            if (mType == Type.PveGuide)
            {
                this.gameObject.GetComponent<PveGuide>().MainEvent();
            }
            else if (mType == Type.HireGuide)
            {
                this.gameObject.GetComponent<HireGuide>().MainEvent();
            }
            else if (mType == Type.HeroAddGuide)
            {
                this.gameObject.GetComponent<HeroAddGuide>().MainEvent();
            }
            else if (mType == Type.EquipAddGuide)
            {
                this.gameObject.GetComponent<EquipAddGuide>().MainEvent();
            }
            else if (mType == Type.HeroUpgradeGuide)
            {
                //进入将领引导
                this.gameObject.GetComponent<HeroUpgradeGuide>().MainEvent();
            }
            else if (mType == Type.BuildingGuide)
            {
                //聚义堂引导
                this.gameObject.GetComponent<BuildingGuide>().MainEvent();
            }
            else if (mType == Type.PlunderGuide)
            {
                //攻打引导

                this.gameObject.GetComponent<PlunderGuide>().MainEvent();
            }
            else if (mType == Type.InheriteGuide)
            {
                this.gameObject.GetComponent<InheriteGuide>().MainEvent();
            }
        }
    }
}
