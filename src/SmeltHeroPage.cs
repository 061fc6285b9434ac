/*
 * Switches between three sub-pages (smelting, baijiang and attribute change) through three header
 * buttons. Each open handler first asks SetHeadBtnState whether its tab is already selected and
 * returns if so. Otherwise it activates only its own page and initializes it. OnEnable resets the
 * selection to -1, so a following Initialize call opens the smelt page. Awake caches each button's
 * normal and select children and publishes the page in the static _instance.
 */
using UnityEngine;
using Sfs2X.Entities.Data;

public class SmeltHeroPage : BaseUI
{
    public GameObject[] headButtons;
    public GameObject[] contents;
    public SmeltPage smeltPage;
    public HeroBaiJiangPage baijiangPage;
    public HeroAttributeChangePage attributeChagePage;
    //用来做状态切换的物体
    private GameObject[] normalState, selectState;

    /// <summary>
    /// Set in Awake to the most recently awakened instance.
    /// </summary>
    public static SmeltHeroPage _instance;

    /// <summary>
    /// Selected header index; -1 means none, so any tab click proceeds.
    /// </summary>
    private int navIndex;

    protected override void OnEnable()
    {
        base.OnEnable();
        UIEventListener.Get(headButtons[0]).onClick += OnOpenSmeltPageAction;
        UIEventListener.Get(headButtons[1]).onClick += OnOpen2;
        UIEventListener.Get(headButtons[2]).onClick += OnOpen3;

        //初始达到默认显示
        navIndex = -1;
    }
    void Awake()
    {
        // Both arrays follow headButtons order, and each button needs children named normal and
        // select.
        normalState = new GameObject[headButtons.Length];
        selectState = new GameObject[headButtons.Length];
        for (int i = 0; i < headButtons.Length; i++)
        {
            normalState[i] = headButtons[i].transform.Find("normal").gameObject;
            selectState[i] = headButtons[i].transform.Find("select").gameObject;
        }
        _instance = this;
    

    }


    public override void Initialize()
    {
        base.Initialize();
        OnOpenSmeltPageAction(null);
    }

    void OnOpenSmeltPageAction(GameObject sender = null)
    {

        if (SetHeadBtnState(0))
        {
            return;
        }
        smeltPage.gameObject.SetActive(true);
        baijiangPage.gameObject.SetActive(false);
        attributeChagePage.gameObject.SetActive(false);
        smeltPage.Initialize();

    }

  public  void OnOpen2(GameObject sender = null)
    {
        if (SetHeadBtnState(1))
        {
            return;
        }
        smeltPage.gameObject.SetActive(false);
        baijiangPage.gameObject.SetActive(true);
        attributeChagePage.gameObject.SetActive(false);
        baijiangPage.Initialize(null, true);
      
    }

   public void OnOpen3(GameObject sender = null)
    {
        if (SetHeadBtnState(2))
        {
            return;
        }
        smeltPage.gameObject.SetActive(false);
        baijiangPage.gameObject.SetActive(false);
        attributeChagePage.gameObject.SetActive(true);
        attributeChagePage.Initialize(null, null, true);
    }




    /// <summary>
    /// 修改头部按钮状态
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    bool SetHeadBtnState(int index)
    {
        // Returns true to tell the caller to skip reopening the tab already shown. Otherwise it
        // toggles the select and normal children so only index looks selected, records it and
        // returns false.
        if (navIndex == index)
        {
            //如果知道当前状态点击，啥都不做
            return true;
        }
        for (int i = 0; i < normalState.Length; i++)
        {
            selectState[i].SetActive(i == index);
            normalState[i].SetActive(!(i == index));
        }
        navIndex = index;
        return false;
    }


}
