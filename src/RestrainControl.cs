/*
 * Shows the five-element counter effect between the first attacking and first defending hero of
 * the current round. Init looks up their relation in the restrain table. With no relation, it
 * clears the round lock at once. Otherwise it shows both element sprites, turns mZhong toward the
 * countered side, asks MBattleMain to show that side's HP and plays the xiangke animation.
 * ClearLock hides the panel and sets roundlock and injureIsSuccess on MBattleMain.
 */
using UnityEngine;

public class RestrainControl : MonoBehaviour
{
    public const string FiveElementSpriteName = "word_";
    public const string XiangKe = "xiangke";

    public UISprite[] mSprite;
    public Transform mZhong;
    public Animator mAnimator;

    private int restrainResult;

    //克制结果,0：无关系，1：负方被克，2，正方被克
    private int[,] restrain = {
                        {0,1,0,2,0,2},
                        {2,0,0,0,1,2},
                        {0,0,0,1,2,2},
                        {1,0,2,0,0,2},
                        {0,2,1,0,0,2},
                        {1,1,1,1,1,0} };

    public void Init()
    {
        int attackCardType = MBattleMain._instance.attackHeroList[MBattleMain._instance.curRound][0].Data.hero.five_element;
        int defendCardType = MBattleMain._instance.defendHeroList[MBattleMain._instance.curRound][0].Data.hero.five_element;

        // Elements 1 to 6 map to indices 0 to 5. For example, attacker 1 (gold) against defender 4
        // (fire) reads row 0, column 3, which is 2, so the attacker is countered. Element 6
        // counters every other element from either side and is neutral against itself.
        restrainResult = restrain[attackCardType-1, defendCardType-1];
        if(restrainResult == 0)
        {
            // No counter means no animation, so the lock is released here instead of in
            // AnimationEnd.
            ClearLock();
            return;
        }
        gameObject.SetActive(true);

        mSprite[0].spriteName = FiveElementSpriteName + RestrainType(attackCardType);
        mSprite[1].spriteName = FiveElementSpriteName + RestrainType(defendCardType);

        if (restrainResult == 1)
        {
            //防守方
            mZhong.transform.localRotation = Quaternion.Euler(Vector3.zero);
            MBattleMain._instance.RestrainShowHP(MBattleMain._instance.defendHeroList[MBattleMain._instance.curRound][0]);
        }else
        {
            //进攻方
            mZhong.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 180));
            MBattleMain._instance.RestrainShowHP(MBattleMain._instance.attackHeroList[MBattleMain._instance.curRound][0]);
        }
        mAnimator.enabled = true;
        mAnimator.speed = CardConfig.animationSpeed;
        mAnimator.CrossFade(XiangKe, 0);
    }

    public string RestrainType(int type)
    {
        if(type == 1)
            return "gold";
        if (type == 2)
            return "wood";
        if (type == 3)
            return "water";
        if (type == 4)
            return "fire";
        if (type == 5)
            return "earth";
        if (type == 6)
            return "all";
        return "no"; 
    }

    public void AnimationEnd()
    {
        ClearLock();
    }

    public void ClearLock()
    {
        gameObject.SetActive(false);
        MBattleMain._instance.roundlock = true;
        MBattleMain._instance.injureIsSuccess = true;
    }
}
