/*
 * Plays the experience-bar animation after equipment is strengthened. OnCardMoveFinish shows the
 * info card, sets the bar to its starting fill and works out the first target. Update then eases
 * the slider toward endValue each frame. Each time the bar fills it plays a star effect, empties
 * the bar and asks UptateAfterPlusExpCardInfo for the next level while plusExp remains. plusExp is
 * the shared count of experience still to spend, and beIntensifyHero.level rises one level per
 * full bar until it is set to finalLevel when the run ends or the object is disabled.
 */
using UnityEngine;

public class EquipIntensifyAnimation : MonoBehaviour
{
    /// <summary>
    /// Scaled by Time.deltaTime; at 60 fps, 7.5 moves the slider about 12.5% of the remaining gap
    /// each frame.
    /// </summary>
    public float lerpSpeed = 7.5f;
    public GameObject CardInfoObj;
    public UISlider expSlider;
    /// <summary>
    /// 吞噬获得的经验
    /// </summary>
    public int plusExp;
    /// <summary>
    /// 强化前化的等级
    /// </summary>
    public int beforeIntensifyLevel;
    /// <summary>
    /// 强化前的经验
    /// </summary>
    public int beforeIntensifyExp;
    /// <summary>
    /// 最终等级
    /// </summary>
    public int finalLevel;
    /// <summary>
    /// 被强化的装备
    /// </summary>
    public UserEquipment beIntensifyHero;
    public UILabel afterLv;
    public UILabel afterAp;
    public UILabel afterDp;
    public UILabel curLv;
    /// <summary>
    /// 增加的经验
    /// </summary>
    public UILabel plusExpLabel;
    /// <summary>
    /// 星星特效
    /// </summary>
    public GameObject starEffectObj;

    /// <summary>
    /// 开启进度条动画
    /// </summary>
    private bool startLerp;

    /// <summary>
    /// 进度条值
    /// </summary>
    private float endValue;

    private void OnEnable()
    {
        // The card stays hidden until OnCardMoveFinish runs after the card has moved.
        CardInfoObj.SetActive(false);
        startLerp = false;
    }

    private void OnDisable()
    {
        startLerp = false;
        // Leaves the equipment at finalLevel even if the bar was disabled before it finished.
        beIntensifyHero.level = finalLevel;
    }

    // Update is called once per frame
    void Update()
    {
        if (startLerp)
        {            
            // Lerp with a per-frame fraction comes ever closer to endValue without landing on it,
            // hence the 0.01 tolerance below.
            expSlider.value = Mathf.Lerp(expSlider.value, endValue, lerpSpeed * Time.deltaTime);
            if (Mathf.Abs(expSlider.value - endValue) <= 0.01f)
            {
                // endValue is 1 only when the last step crossed a level boundary.
                if (endValue == 1)
                {
                    var obj = Instantiate(starEffectObj) as GameObject;
                    obj.transform.parent = expSlider.transform;
                    obj.transform.localPosition = new Vector3(187, 0, 0);
                    obj.transform.localEulerAngles = Vector3.zero;
                    obj.transform.localScale = Vector3.one;
                    var animation = obj.GetComponent<UISpriteAnimation>();
                    animation.isDestroy = true;
                    animation.Reset();
                    // The bar starts empty for the next level.
                    expSlider.value = 0;
                }
                if (plusExp > 0) //下次加载满时，不停地设定卡牌增益信息，
                {
                    int nextLevel = beIntensifyHero.level + 1;

                    // Later rounds pass 0 as prior experience, because all leftover experience is
                    // already held in plusExp.
                    UptateAfterPlusExpCardInfo(nextLevel, plusExp, 0);
                }
                else
                {
                    startLerp = false;
                    // No experience is left, so the animation stops and the level settles.
                    beIntensifyHero.level = finalLevel;
                }
            }
        }
    }
    /// <summary>
    /// 卡牌移动完时
    /// </summary>
    public void OnCardMoveFinish()
    {
        CardInfoObj.SetActive(true);
        startLerp = true;
        // Table keys are "star_level_level", e.g. star 3 and next level 5 give "3_5"; at or past
        // max_level the max_level row is used instead.
        int nextLevel = beforeIntensifyLevel + 1;
        int curExp = plusExp + beforeIntensifyExp;
        EquipStarLevel equipStarLevel = null;
        if (nextLevel < beIntensifyHero.equipment.max_level)
        {
            equipStarLevel = (EquipStarLevel)GlobalData.equipStarLevelList[beIntensifyHero.equipment.star_level + "_" + nextLevel];
        }
        else
        {
            equipStarLevel = (EquipStarLevel)GlobalData.equipStarLevelList[beIntensifyHero.equipment.star_level + "_" + beIntensifyHero.equipment.max_level];
        }
        // The starting fill is the prior experience over the next level's requirement, e.g. 30 /
        // 120 = 0.25.
        expSlider.value = beforeIntensifyExp * 1.0f / equipStarLevel.require_exp * 1f;
        plusExpLabel.text = "+" + plusExp;

        UptateAfterPlusExpCardInfo(nextLevel, curExp, beforeIntensifyExp);
    }
    /// <summary>
    /// 根据增加的经验更新卡牌属性
    /// </summary>
    /// <param name="nextLevel"></param>
    /// <param name="curExp"></param>
    private void UptateAfterPlusExpCardInfo(int nextLevel, int curExp, int beforeExp)
    {
        EquipStarLevel equipStarLevel = null;
        if (nextLevel < beIntensifyHero.equipment.max_level)
        {
            equipStarLevel = (EquipStarLevel)GlobalData.equipStarLevelList[beIntensifyHero.equipment.star_level + "_" + nextLevel];
        }
        else
        {
            equipStarLevel = (EquipStarLevel)GlobalData.equipStarLevelList[beIntensifyHero.equipment.star_level + "_" + beIntensifyHero.equipment.max_level];
        }
        int attack = 0;
        int defence = 0;
        // Level-up case: with require_exp 120, beforeExp 30 and plusExp 200, curExp 230 ≥ 120, so
        // the level rises and plusExp becomes 200 − (120 − 30) = 110 for the next round.
        if (curExp >= equipStarLevel.require_exp)
        {
            endValue = 1;
            afterLv.text = nextLevel.ToString() ;
            // The level is raised before GetUserEquipmentProperties runs, so the shown attack and
            // defence belong to the new level.
            beIntensifyHero.level = nextLevel;
            Helper.GetUserEquipmentProperties(ref attack,ref defence, beIntensifyHero);
            afterAp.text = (attack).ToString();
            afterDp.text = (defence).ToString();

            curLv.text = "Lv" + (nextLevel-1);
            plusExp -= equipStarLevel.require_exp -beforeExp;
        }
        else
        {
            // Partial fill: (0 + 110) / 150 ≈ 0.73; plusExp is zeroed, so Update stops once the
            // bar arrives.
            endValue = (beforeExp + plusExp) * 1f / equipStarLevel.require_exp * 1f;
            afterLv.text = (nextLevel-1).ToString();
            Helper.GetUserEquipmentProperties(ref attack, ref defence, beIntensifyHero);
            afterAp.text = (attack).ToString();
            afterDp.text = (defence).ToString(); ;
            curLv.text = "Lv" + (nextLevel - 1);
            plusExp = 0;
        }      
    }
}
