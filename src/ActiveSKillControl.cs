/*
 * Runs five paid active skills. A button click charges vigour on MBattleMain and records the skill
 * number. ExcuteSkill then shows that skill's animation, whose playEnd delegate runs Skill1 to
 * Skill5 against MBattleMain's hero lanes. Skills that only change HP or buffs release the battle
 * lock at once through ClearLock. Skill3 can kill front cards, which starts a chain of counted
 * callbacks: SkillDeathEnd, SkillMoveEnd, SkillChangeBigEnd, then ShowCardEnd. Each stage counts
 * down the animations the previous stage started, and at zero either starts the next stage or
 * calls ClearLock. Counters and record lists are reset only by Init, on each accepted press.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class ActiveSKillControl : MonoBehaviour
{
    /// <summary>
    /// Set in Awake so callbacks can reach this component; if several instances wake, the last one
    /// is kept.
    /// </summary>
    public static ActiveSKillControl _instance;
    /// <summary>
    /// Both arrays need at least five entries, and entry k-1 belongs to skill k. Each button's
    /// GameObject name must be its skill number.
    /// </summary>
    public GameObject[] skillButtons;
    public UISkillAnimation[] skillAnimation;

    private int keyDownSkillIndex;

    private int deathCount;//死亡数量统计
    private int moveCount;//移动数量统计
    private int changeBigCount;//改变主站位数量统计
    private int showCardCount;//改变主站位数量统计

    /// <summary>
    /// Lanes whose front defender Skill3 marked as dead, in lane order.
    /// </summary>
    private List<int> recordDeadIndex;//保存死亡站位的Index
    /// <summary>
    /// Parallel to recordCardIndex: the card object removed from a lane and that lane's index, kept
    /// so SkillChangeBigEnd can reuse the object.
    /// </summary>
    private List<MCardAction> recordCardAction;  //保存动作的Index
    private List<int> recordCardIndex;//保存更换站位的Index
    private List<QueueIndex> recordList;

    void Awake()
    {
        _instance = this;
    }

    void Start()
    {
        // Binds the end of animation i to skill i+1.
        skillAnimation[0].playEnd = new UISkillAnimation.VoidDelegate(Skill1);
        skillAnimation[1].playEnd = new UISkillAnimation.VoidDelegate(Skill2);
        skillAnimation[2].playEnd = new UISkillAnimation.VoidDelegate(Skill3);
        skillAnimation[3].playEnd = new UISkillAnimation.VoidDelegate(Skill4);
        skillAnimation[4].playEnd = new UISkillAnimation.VoidDelegate(Skill5);
    }

    void OnEnable()
    {
        // All five buttons share one handler, which tells them apart by GameObject name.
        UIEventListener.Get(skillButtons[0]).onClick += SkillButtonsEven;
        UIEventListener.Get(skillButtons[1]).onClick += SkillButtonsEven;
        UIEventListener.Get(skillButtons[2]).onClick += SkillButtonsEven;
        UIEventListener.Get(skillButtons[3]).onClick += SkillButtonsEven;
        UIEventListener.Get(skillButtons[4]).onClick += SkillButtonsEven;
    }

    void Init()
    {
        keyDownSkillIndex = 0;

        deathCount = 0;
        moveCount = 0;
        changeBigCount = 0;
        showCardCount = 0;

        recordDeadIndex = new List<int>();
        recordCardAction = new List<MCardAction>();
        recordCardIndex = new List<int>();

    }
    //技能按钮
    void SkillButtonsEven(GameObject sender)
    {
        // The name is parsed as a 1-based skill number; int.Parse throws FormatException on a
        // non-numeric name.
        int mean = int.Parse(sender.name);

        // Rejects the click when vigour is below that skill's cost or a skill is already running.
        // With OwnVigour 30 and a cost of 50, it returns and nothing is charged.
        if (MBattleMain._instance.OwnVigour < MBattleMain._instance.VigourExpend[mean - 1]
            || MBattleMain._instance.isActiveSkill)
        {
            return;

        }

        // Runs only after the checks pass, so a rejected click leaves the running skill's counters
        // untouched.
        Init();

        MBattleMain._instance.OwnVigour -= MBattleMain._instance.VigourExpend[mean - 1];

        keyDownSkillIndex = mean;

        // Stays true until ClearLock, which blocks further presses while the skill plays out.
        MBattleMain._instance.isActiveSkill = true;
    }

    public void ExcuteSkill()
    {
		skillAnimation[keyDownSkillIndex-1].gameObject.SetActive(true);
    }

    void Skill1()
    {
        Debug.Log("青龙技能");

        // Damages every defender in every lane by QinglongSkill.
        for (int i = 0; i < MBattleMain._instance.defendHeroList.Length; i++)
        {
            for (int j = 0; j < MBattleMain._instance.defendHeroList[i].Count; j++)
            {
                MBattleMain._instance.SubtractSkillHP(MBattleMain._instance.defendHeroList[i][j],
                    MBattleMain._instance.QinglongSkill);
            }
        }
        ClearLock();
    }

    void Skill2()
    {
        Debug.Log("白虎技能");

        // Heals every attacker in every lane by the fixed BaihuSkill amount.
        for (int i = 0; i < MBattleMain._instance.attackHeroList.Length; i++)
        {
            for (int j = 0; j < MBattleMain._instance.attackHeroList[i].Count; j++)
            {
                MBattleMain._instance.AddHp(MBattleMain._instance.attackHeroList[i][j],
                    MBattleMain._instance.BaihuSkill, 0);
            }

        }
        ClearLock();
    }

    void Skill3()
    {
        Debug.Log("朱雀技能");

        MBattleMain mean = MBattleMain._instance;

        for (int i = 0; i < mean.defendHeroList.Length; i++)
        {
            #region 扣伤害 并且 记录死亡数量 (单体)AOE
            // Only the front card (index 0) of each non-empty lane is hit; a true result from
            // SubtractHP is treated as a death.
            if (mean.defendHeroList[i].Count > 0)
            {
                //扣血及死亡记录;
                bool mean2 = MBattleMain._instance.SubtractHP(mean.defendHeroList[i][0], 
                    MBattleMain._instance.ZhuqueSkill, 0);

                if (mean2)
                {
                    ///mean.defendHeroList[i][0] 即为MCard对象
                    recordDeadIndex.Add(i);
                    deathCount++;

                    Debug.Log("死亡记录. : " + deathCount + "; " + i);

                    //死亡状态
                    mean.defendHeroList[i][0].mState = StateBase.State.SkillDeath;
                }
            }
            #endregion

        }

        // With no deaths the lock is released now; otherwise it stays until the death animations
        // call back.
        if (deathCount == 0)
        {
            Debug.Log("无死亡");
            ClearLock();
        }

    }

    void Skill4()
    {
        Debug.Log("玄武技能");

        MBattleMain mean = MBattleMain._instance;

        for (int i = 0; i < mean.attackHeroList.Length; i++)
        {
            if (mean.attackHeroList[i].Count > 0)
            {
                // Only the front attacker of each lane gets the buff.
                mean.attackHeroList[i][0].hasXuanwuBuff = 2;
            }
        }
        ClearLock();
    }

    void Skill5()
    {
        Debug.Log("忠义技能");

        for (int i = 0; i < MBattleMain._instance.attackHeroList.Length; i++)
        {
            for (int j = 0; j < MBattleMain._instance.attackHeroList[i].Count; j++)
            {
                // The heal scales with each card's own Hp and is truncated to int; for example, Hp
                // 1000 with a factor of 0.25 heals 250.
                int mean = (int)(MBattleMain._instance.attackHeroList[i][j].Data.Hp * MBattleMain._instance.ZhongyiSkill);

                MBattleMain._instance.AddHp(MBattleMain._instance.attackHeroList[i][j],
                    mean, 0);
            }
        }
        ClearLock();
    }

    void ClearLock()
    {
        MBattleMain._instance.isActiveSkill = false;
        MBattleMain._instance.roundlock = true;
        MBattleMain._instance.injureIsSuccess = true;
    }

    /// <summary>
    /// Called once per SkillDeath animation; it acts only after the last one, when deathCount
    /// reaches zero or below.
    /// </summary>
    public void SkillDeathEnd()
    {
        Debug.Log("死亡回调: " + deathCount);
        deathCount--;
        MBattleMain mean = MBattleMain._instance;


        //全部死亡动作播放完毕后 

        if (deathCount <= 0)
        {
            bool mean2 = true;
            for (int i = 0; i < recordDeadIndex.Count; i++)
            {
                int mean3 = recordDeadIndex[i];

                //确认死亡
                if (mean.defendHeroList[mean3][0].Data.Hp <= 0)
                {

                    //移除数据
                    MCardAction mean4 = RemoveCardData(mean3);

                    //保存以便添加一个新的数据
                    recordCardAction.Add(mean4);
                    recordCardIndex.Add(mean3);


                    //然后进行移动
                    for (int j = 0; j < mean.defendHeroList[mean3].Count; j++)
                    {
                        mean2 = false;
                        SetMoveState(mean.defendHeroList[mean3][j], mean.dfdPos[mean3][j]);
                    }

                }


            }

            if (mean2)
                ClearLock();
        }



    }

    public void SkillMoveEnd()
    {
        Debug.Log("移动回调: " + moveCount);
        moveCount--;

        // After the last move, the new front card of each recorded lane that is not in battle view
        // is switched to SkillChangeBig and counted.
        if (moveCount <= 0)
        {
            bool mean = true;
            MBattleMain mean2 = MBattleMain._instance;

            for (int i = 0; i < recordDeadIndex.Count; i++)
            {
                //没有死亡的第一排死亡之后后面的人进入
                if (mean2.defendHeroList[recordDeadIndex[i]].Count > 0 &&
                    mean2.defendHeroList[recordDeadIndex[i]][0].BattleState == false)
                {
                    mean = false;

                    changeBigCount++;

                    mean2.defendHeroList[recordDeadIndex[i]][0].mState
                        = StateBase.State.SkillChangeBig;
                }

            }

            if(mean)
            ClearLock();



        }
    }

    public void SkillChangeBigEnd()
    {
        Debug.Log("主动技能结束统计: " + changeBigCount);

        changeBigCount--;

        if (changeBigCount <= 0)
        {
            bool mean = true;

            for (int i = 0; i < recordCardAction.Count; i++)
            {

                int mean2 = recordCardIndex[i];

                //对方站位不满足
                if (MBattleMain._instance.defendCardData[mean2].Count
                    > MBattleMain._instance.defendHeroList[mean2].Count)
                {
                    mean = false;

                    MBattleMain._instance.defendHeroList[mean2].Add(recordCardAction[i]);

                    SetNewCard(recordCardAction[i], mean2);
                }

            }
            if (mean)
                ClearLock();

        }
    }

    /// <summary>
    /// Last stage of the Skill3 chain: the lock is released after every shown card reports back.
    /// </summary>
    public void ShowCardEnd()
    {
        Debug.Log("ShowCardEnd: " + changeBigCount);
        showCardCount--;
        if (showCardCount <= 0)
            ClearLock();
    }




    void SetMoveState(MCardAction mCardAction, Vector3 vec)
    {
        // Each call adds one pending move that SkillMoveEnd later counts down.
        moveCount++;

        mCardAction.targetObjPosition = vec;

        mCardAction.IsAction = true;

        mCardAction.mState = StateBase.State.SkillMove;

    }

    /// <summary>
    /// Reads the lane's third data entry and third position, so the lane needs at least three of
    /// each.
    /// </summary>
    void SetNewCard(MCardAction mCardAction, int index)
    {
        showCardCount++;
        Debug.Log("设置新卡: " + index);

        //主站UI加载
        MBattleMain._instance.InitCardAction(mCardAction, 3, false);

        //设置数据
        mCardAction.Data = MBattleMain._instance.defendCardData[index][2];

        //显示 设置大小 并设置坐标
        mCardAction.transform.localPosition = MBattleMain._instance.dfdPos[index][2];

        mCardAction.mState = StateBase.State.SkillShowCard;



    }
    /// <summary>
    /// 移除 第0位 和 第0卡片
    /// </summary>
    /// <param name="i"></param>
    MCardAction RemoveCardData(int i)
    {
        // The lane must be non-empty. The card is removed by reference and the data by its first
        // entry, so both lists shift forward by one.
        MCardAction mean = MBattleMain._instance.defendHeroList[i][0];

        MBattleMain._instance.defendHeroList[i].Remove(mean);
        MBattleMain._instance.defendCardData[i].Remove(
            MBattleMain._instance.defendCardData[i][0]);

        return mean;
    }
}
