/*
 * Holds the two faces of a card prefab and fills them from CardData. One face is the in-battle
 * view with HP, art, element icon, frame and five star objects; the other is the standby view,
 * handled by StandbyHero. Init must run before any other member, because it finds every child by
 * path and sets Depth. BattleState picks which face is active, and the depth methods move the
 * whole card's panel between fixed depths (10, 7) and the stored Depth.
 */
using UnityEngine;

public class CardBase : MonoBehaviour
{
    bool isBattleState;
    public Transform inBattleCard;
    public Transform readyBattleCard;
    StandbyHero readStandScript;
    //battle hero
    public UILabel inHeroHp;
    UITexture inHeroImg;
    UITexture readyHeroImg;
    UISprite inHeroElement;
    UISprite readyHeroElement;
    UITexture inHeroFrame;
    UISprite readyHeroFrame;
    GameObject[] inHeroGrade;
    UILabel readyHeroGrade;

    /// <summary>
    /// Resting panel depth restored by ResetDepth; Init sets it to 4.
    /// </summary>
    public int Depth;

    public UIPanel mPanel;

    public UIWidget wBattleHero;

    public UIWidget wStandByHero;


    public bool BattleState
    {
        get
        {
            return isBattleState;
        }
        set
        {
            isBattleState = value;


            // Exactly one face is active after each set.
            inBattleCard.gameObject.SetActive(isBattleState);
            readyBattleCard.gameObject.SetActive(!isBattleState);
        }
    }

    public void Init()
    {
        // The paths must match the prefab. Find returns null for a missing child, and GetComponent
        // on null then throws NullReferenceException.
        mPanel = transform.Find("Obj").GetComponent<UIPanel>();

        wBattleHero = transform.Find("Obj/BattleHero").GetComponent<UIWidget>();

        wStandByHero = transform.Find("Obj/StandbyHero").GetComponent<UIWidget>();


        //标签化对象
        inHeroHp = inBattleCard.Find("hp").GetComponent<UILabel>();
        inHeroImg = inBattleCard.Find("card").GetComponent<UITexture>();
        inHeroFrame = inBattleCard.Find("cardbg").GetComponent<UITexture>();
        inHeroElement = inBattleCard.Find("element").GetComponent<UISprite>();
        inHeroGrade = new GameObject[5];
        for (int i = 0; i < 5; i++)
        {
            // Star children must be named 1 to 5 under stars.
            inHeroGrade[i] = inBattleCard.Find("stars/" + (i + 1)).gameObject;
        }

        //等待英雄
        readStandScript = readyBattleCard.GetComponent<StandbyHero>();
        readyHeroImg = readyBattleCard.Find("card").GetComponent<UITexture>();
        readyHeroFrame = readyBattleCard.Find("cardbg").GetComponent<UISprite>();
        readyHeroElement = readyBattleCard.Find("element").GetComponent<UISprite>();
        readyHeroGrade = readyBattleCard.Find("Star/Num").GetComponent<UILabel>();

        Depth = 4;
    }
    /// <summary>
    /// 更新综合英雄 卡片及数据
    /// </summary>
    /// <param name="d">The red component.</param>
    public void UpdateHero(CardData d)
    {
        UpdateInBattleHero(d);
        UpdateReadyBattleHero(d);
    }

    public void UpdateInBattleHero(CardData d)
    {
        //部分数据用于计算，这里修改了血量的更新显示
        inHeroHp.text = d.Hp.ToString();
        BaseUI.UpdateCard(d.hero.card, inHeroImg, new Vector3(204, 204, 0));
        inHeroElement.spriteName = GetHeroElement(d.hero.five_element);
        BaseUI.UpdateCard(GetFrameByGrade1(d.hero.grade), inHeroFrame, new Vector3(312, 312, 0));
        for (int i = 0; i < 5; i++)
        {
            // Grade g shows the first g stars: grade 3 shows stars 1 to 3 and hides 4 and 5, and a
            // grade above 5 shows all five.
            inHeroGrade[i].SetActive(d.hero.grade > i);
        }
    }

    public void UpdateReadyBattleHero(CardData d)
    {
        readStandScript.UpdateCard(d.hero);
    }


    /// <summary>
    /// Grades 1 to 5 each map to a frame name; any other grade falls back to card_all.
    /// </summary>
    string GetFrameByGrade1(int grade)
    {
        if (grade == 1)
            return "card_white";
        if (grade == 2)
            return "card_green";
        if (grade == 3)
            return "card_blue";
        if (grade == 4)
            return "card_orange";
        if (grade == 5)
            return "card_purple";

        return "card_all";
    }

    /// <summary>
    /// Standby frame names for grades 1 to 5, with standby_red for any other grade.
    /// </summary>
    string GetFrameByGrade2(int grade)
    {
        if (grade == 1)
            return "standby_white";
        if (grade == 2)
            return "standby_green";
        if (grade == 3)
            return "standby_blue";
        if (grade == 4)
            return "standby_orange";
        if (grade == 5)
            return "standby_purple";

        return "standby_red";
    }
    //英雄五行
    string GetHeroElement(int element)
    {
        if (element == 1)
            return "herosys_79";
        if (element == 2)
            return "herosys_86";
        if (element == 3)
            return "herosys_87";
        if (element == 4)
            return "herosys_84";
        if (element == 5)
            return "herosys_85";
        return "herosys_90";

    }

    public void SetDepth()
    {
        // Raises the card above cards at 7 or at the resting depth of 4, since an NGUI panel with
        // a higher depth draws on top.
        mPanel.depth = 10;
    }

    public void SetThreadDepth()
    {
        mPanel.depth = 7;
    }

    public void ResetDepth()
    {
        mPanel.depth = Depth;
    }

}
