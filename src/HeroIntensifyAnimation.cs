/*
 * Animates the experience bar after a hero is intensified. OnCardMoveFinish shows the card info,
 * sets the starting fill and computes the first target; OnCardMoveFinish1 then starts the lerp in
 * Update. Each full bar in Update spawns a star effect and empties the bar, and while plusExp
 * remains it calls UptateAfterPlusExpCardInfo for the next level. beIntensifyHero.level rises one
 * step per bar and is set to finalLevel when the lerp ends or the object is disabled.
 */
using UnityEngine;

public class HeroIntensifyAnimation : MonoBehaviour
{
    public GameObject CardInfoObj;
    public UISlider expSlider;
    public int plusExp;
    public int beforeIntensifyLevel;
    public int beforeIntensifyExp;
    public int finalLevel;

    public UserHero beIntensifyHero;

    public UILabel afterLv;
    public UILabel afterAp;
    public UILabel afterDp;
    public UILabel curLv;
    public UILabel plusExpLabel;
    public GameObject starEffectObj;

    private bool startLerp;
    private float endValue;
    /// <summary>
    /// Each frame covers lerpSpeed * deltaTime of the remaining gap, e.g. 7.5 at 60 fps closes
    /// 12.5% per frame.
    /// </summary>
    public float lerpSpeed = 7.5f;

    void OnEnable()
    {
        CardInfoObj.SetActive(false);
        startLerp = false;
    }

    void OnDisable()
    {
        startLerp = false;

        if (beIntensifyHero != null)
        {
            //退出动画界面后也要把 最终等级赋给强化英雄
            beIntensifyHero.level = finalLevel;
        }
    }

    void Update()
    {
        if (startLerp)
        {
            expSlider.value = Mathf.Lerp(expSlider.value, endValue, lerpSpeed * Time.deltaTime);
            // Being within 0.01 of the target counts as arrived.
            if (Mathf.Abs(expSlider.value - endValue) <= 0.01f)
            {
                // A target of exactly 1 marks a level-up bar: the effect plays and the bar
                // restarts from 0.
                if (endValue == 1f)
                {
                    GameObject obj = Instantiate(starEffectObj) as GameObject;
                    obj.transform.parent = expSlider.transform;
                    obj.transform.localPosition = new Vector3(220, 0, 0);
                    obj.transform.localEulerAngles = Vector3.zero;
                    obj.transform.localScale = Vector3.one;
                    UISpriteAnimation starAnim = obj.GetComponent<UISpriteAnimation>();
                    starAnim.isDestroy = true;
                    starAnim.Reset();
                    expSlider.value = 0;
                }

                if (plusExp > 0)
                {
                    // The hero's level was already raised, so this is the level after the one just
                    // reached. Leftover experience starts from an empty bar, so beforeExp is 0.
                    int nextLevel = beIntensifyHero.level + 1;
                    UptateAfterPlusExpCardInfo(nextLevel, plusExp, 0);
                }
                else
                {
                    startLerp = false;
                    //退出动画界面后也要把 最终等级赋给强化英雄
                    beIntensifyHero.level = finalLevel;
                }
            }
        }
    }

    public void OnCardMoveFinish()
    {
        CardInfoObj.SetActive(true);

        int nextLevel = beforeIntensifyLevel + 1;
        // The first step compares old plus gained experience against the next level's requirement.
        int endExp = plusExp + beforeIntensifyExp;
        StarLevel starLevelData = null;
        // At or past max_level the max level's row is used. Keys are grade_level, e.g. grade 3
        // level 10 gives "3_10".
        if (nextLevel < beIntensifyHero.hero.max_level)
        {
            starLevelData = (StarLevel)GlobalData.starLevelList[beIntensifyHero.hero.grade + "_" + nextLevel];
        }
        else
        {
            starLevelData = (StarLevel)GlobalData.starLevelList[beIntensifyHero.hero.grade + "_" + beIntensifyHero.hero.max_level];
        }
        // Starting fill is old experience over the requirement, e.g. 30 of 120 gives 0.25.
        expSlider.value = beforeIntensifyExp * 1.0f / starLevelData.require_exp * 1.0f;

        plusExpLabel.text = "+" + plusExp;
        UptateAfterPlusExpCardInfo(nextLevel, endExp, beforeIntensifyExp);
    }

    public void OnCardMoveFinish1()
    {
        startLerp = true;
    }

    private void UptateAfterPlusExpCardInfo(int nextLevel, int curExp, int beforeExp)
    {
        StarLevel starLevelData = null;
        if (nextLevel < beIntensifyHero.hero.max_level)
        {
            starLevelData = (StarLevel)GlobalData.starLevelList[beIntensifyHero.hero.grade + "_" + nextLevel];
        }
        else
        {
            starLevelData = (StarLevel)GlobalData.starLevelList[beIntensifyHero.hero.grade + "_" + beIntensifyHero.hero.max_level];
        }

        int ap = 0;
        int dp = 0;
        int type = 0;
        
        // Hero type 0 gives stat type 1, types 1, 2 and 4 give 2, and any other type leaves 0.
        if(beIntensifyHero.type == 0)
        {
            type = 1;
        }
        else if(beIntensifyHero.type == 1 || beIntensifyHero.type == 2||beIntensifyHero.type==4)
        {
            type = 2;
        }

        //表示可以强化到下一级
        if (curExp >= starLevelData.require_exp)
        {
            // The level is raised before the stats are recomputed, so ap and dp show the new
            // level.
            endValue = 1f;

            afterLv.text = nextLevel.ToString();

            beIntensifyHero.level = nextLevel;
            //取0,1的数值都是英雄原型的数值
            Helper.GetUserHeroProperties(ref ap,ref dp,beIntensifyHero,type,GlobalData.userInfo.cur_line_up);
            afterAp.text = ap.ToString();
            afterDp.text = dp.ToString();
            curLv.text ="Lv" +  (nextLevel - 1).ToString();
            // Leftover is what remains after filling this bar, e.g. plusExp 150 with beforeExp 30
            // and require 120 uses 90 and leaves 60.
            plusExp = plusExp - (starLevelData.require_exp - beforeExp);
        }
        else
        {
            // The bar only partly fills and the level stays. Setting plusExp to 0 makes Update
            // stop after this bar, e.g. 0 + 60 of 200 gives 0.3.
            endValue = (beforeExp + plusExp) * 1.0f / starLevelData.require_exp * 1.0f;
            afterLv.text = (nextLevel - 1).ToString();
            Helper.GetUserHeroProperties(ref ap, ref dp, beIntensifyHero,type, GlobalData.userInfo.cur_line_up);
            afterAp.text = ap.ToString();
            afterDp.text = dp.ToString();
            curLv.text = "Lv"+(nextLevel-1).ToString();
            plusExp = 0;
        }
    }

    
}
