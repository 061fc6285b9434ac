/*
 * Runs a 3x3 card battle between an attacking and a defending side, one row at a time. Start sets
 * up the heroes and calls Attacking, which runs only one phase per call for the current row
 * S_Round. The phase is chosen by the flags isActiveSkill, isElementRestrain, isPassiveSkill,
 * isSneak and isActiveAttack, in that order of priority. A phase either ends at once through
 * ClearSneakLock or InitRoundData, or builds an ActionQueue list that MCardAction.AnimationEnd
 * steps through and closes by setting roundlock. Update waits until roundlock and injureIsSuccess
 * are both set, then calls InitRound for the next phase.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//英雄战斗类
public class MBattleMain : RhythmConfig //注意这里继承了RhythmConfig
{
    /// <summary>
    /// Used as the exclusive upper bound of the integer rolls in the sneak phase, so
    /// Random.Range(0, 10) &gt; 4 passes for 5 of its 10 values, a 50% chance.
    /// </summary>
    public const int attackVigour = 10;
    public const int passiveSkillVigour = 15;

    /// <summary>
    /// Multiplies the rise speed of floating HP numbers in LivesRisk.
    /// </summary>
    public static float PlaySpeed = 1f;

    public const int maxRow = 3;
    public const int maxCol = 3;
    /// <summary>
    /// Horizontal gap left between an attacker and its target when it moves in to strike; the sneak
    /// attack shortens it to 100 when the attacking side opens the row.
    /// </summary>
    public const float spaceingX = 150;

    /// <summary>
    /// 当前DPS
    /// </summary>
    CodeData curDps = new CodeData(0);

    public int CurDps
    {
        get { return curDps.Num; }
        set { curDps.Num = value; }
    }

    CodeData sneakDps = new CodeData(0);

    public int SneakDps
    {
        get { return sneakDps.Num; }
        set { sneakDps.Num = value; }
    }


    CodeData ownVigour = new CodeData(0);

    /// <summary>
    /// Caps writes at 100 and mirrors the value into the slider as a 0..1 fraction and into the
    /// label as a percent; for example 130 stores 100, sets the bar to 1.0 and shows "100%". Only
    /// the upper bound is capped, and vigourBar and vigourLabel must be assigned before the first
    /// write, which Initialize makes.
    /// </summary>
    public int OwnVigour
    {
        get { return ownVigour.Num; }
        set
        {
            int toVigour = value;
            if (toVigour > 100)
            {
                toVigour = 100;
            }
            ownVigour.Num = toVigour;
            vigourBar.value = toVigour * 0.01f;
            vigourLabel.text = toVigour + "%";
        }
    }

    public CodeData enemyVigour = new CodeData(0);

    public int EnemyVigour
    {
        get { return enemyVigour.Num; }
        set { enemyVigour.Num = value; }
    }

    /// <summary>
    /// 主动技能监控器
    /// </summary>
    public ActiveSKillControl activeSkillControl;
    /// <summary>
    /// 克制属性监控器
    /// </summary>
    public RestrainControl restrainControl;
    /// <summary>
    /// 被动技能管理器
    /// </summary>
    public SkillManager skillManager;


    public UISlider vigourBar;
    public UILabel vigourLabel;

    public static MBattleMain _instance;

    public int curRound;

    /// <summary>
    /// Local positions of the three slots in each row, indexed [row][slot]; Awake fills them and
    /// the active attack uses them to slide surviving cards forward.
    /// </summary>
    public List<Vector3>[] atkPos;
    public List<Vector3>[] dfdPos;

    /// <summary>
    /// 攻击列表 分三组 [0-1-2]
    /// </summary>
    public List<MCardAction>[] attackHeroList = new List<MCardAction>[3];

    /// <summary>
    /// 防御列表 分三组 [0-1-2]
    /// </summary>
    public List<MCardAction>[] defendHeroList = new List<MCardAction>[3];

    /// <summary>
    /// 攻击方是否先攻
    /// </summary>
    public bool[] sente = new bool[3];

    /// <summary>
    /// When true this phase takes priority over all others and runs activeSkillControl.ExcuteSkill
    /// on every Attacking call.
    /// </summary>
    public bool isActiveSkill = false;

    /// <summary>
    /// Set after a passive skill triggers, so the following Attacking call tries the second card's
    /// follow-up.
    /// </summary>
    public bool isSneak = false;

    public bool isSneakSkill = false;
    public List<ActionQueue> sneakSkillAction;
    public int sneakSkillIndex = 0;

    /// <summary>
    /// While true, AnimationEnd advances sneakAttackAction instead of activeAttackAction.
    /// </summary>
    public bool isSneakAttack = false;
    public List<ActionQueue> sneakAttackAction;
    public int sneakAttackIndex = 0;

    public bool isElementRestrain;

    public bool isPassiveSkill;

    /// <summary>
    /// Stays true until the last queued action of the main attack ends, so the following Attacking
    /// call finds every phase flag clear and ends the row.
    /// </summary>
    public bool isActiveAttack;
    public List<ActionQueue> activeAttackAction;
    public int activeAttackIndex = 0;

    public MCardAction curAtkCardObj;
    public MCardAction curDfdCardObj;


    /// <summary>
    /// Index of the row currently fighting, 0..2; InitRoundData advances it and ResetRound wraps
    /// it.
    /// </summary>
    public int S_Round;
    /// <summary>
    /// Together with injureIsSuccess this gates Update: both must be true for the next phase to
    /// start, and Update clears both before calling InitRound.
    /// </summary>
    public bool roundlock = false;
    Transform mCard;

    public bool injureIsSuccess;

    /// <summary>
    /// Looks up the nine attacker cards named "a{row},{slot}" and the nine defender cards
    /// "d{row},{slot}" under the Card child, so those children must exist. The Count guard always
    /// passes on the fresh lists, so the slots are appended in order 0,1,2. Attack slots sit at
    /// negative x and defend slots mirror them at positive x. Rows lie near y 268, 32.7 and -194,
    /// and each later slot is placed farther out and slightly lower.
    /// </summary>
    private void Awake()
    {
        _instance = this;
        mCard = transform.Find("Card");
        for (int i = 0; i < 3; i++)
        {
            attackHeroList[i] = new List<MCardAction>();
            defendHeroList[i] = new List<MCardAction>();
            for (int j = 0; j < 3; j++)
            {
                if (attackHeroList[i].Count <= j)
                {
                    attackHeroList[i].Add(mCard.Find("a" + i + "," + j).GetComponent<MCardAction>());
                }

                if (defendHeroList[i].Count <= j)
                {
                    defendHeroList[i].Add(mCard.Find("d" + i + "," + j).GetComponent<MCardAction>());
                }
            }
        }

        atkPos = new List<Vector3>[3];

        atkPos[0] = new List<Vector3>();
        atkPos[0].Add(new Vector3(-100, 268));
        atkPos[0].Add(new Vector3(-220.7f, 260));
        atkPos[0].Add(new Vector3(-277, 234));

        atkPos[1] = new List<Vector3>();
        atkPos[1].Add(new Vector3(-100, 32.7f));
        atkPos[1].Add(new Vector3(-220.7f, 25f));
        atkPos[1].Add(new Vector3(-277, -1.4f));

        atkPos[2] = new List<Vector3>();
        atkPos[2].Add(new Vector3(-100, -194));
        atkPos[2].Add(new Vector3(-220.7f, -201.5f));
        atkPos[2].Add(new Vector3(-277, -228));


        dfdPos = new List<Vector3>[3];

        dfdPos[0] = new List<Vector3>();
        dfdPos[0].Add(new Vector3(103, 268));
        dfdPos[0].Add(new Vector3(221f, 260));
        dfdPos[0].Add(new Vector3(272, 234));

        dfdPos[1] = new List<Vector3>();
        dfdPos[1].Add(new Vector3(103, 32.7f));
        dfdPos[1].Add(new Vector3(221f, 25f));
        dfdPos[1].Add(new Vector3(272, -1.4f));

        dfdPos[2] = new List<Vector3>();
        dfdPos[2].Add(new Vector3(103, -194));
        dfdPos[2].Add(new Vector3(221, -201.5f));
        dfdPos[2].Add(new Vector3(272, -228));
    }

    void Start()
    {
        // Initialize must run before InitRound because it sets the phase flags, the first-move
        // table and the card data that Attacking reads.
        Initialize();
        InitRound();
    }

    void Update()
    {
        // Polls once per frame; clearing both flags before InitRound keeps one completion from
        // starting two phases.
        if (roundlock && injureIsSuccess)
        {
            roundlock = false;
            injureIsSuccess = false;
            InitRound();
        }
    }

    private void Initialize()
    {
        InitConfig();
        OwnVigour = 0;
        // Rows 0 and 2 start with the attacking side moving first, row 1 with the defender.
        sente[0] = true;
        sente[1] = false;
        sente[2] = true;


        // -1 matches no row, so the first Attacking call always sets up who moves first.
        curRound = -1;
        isActiveSkill = false;
        isElementRestrain = true;
        isPassiveSkill = true;
        isActiveAttack = true;
        roundlock = false;
        S_Round = 0;
        InitHero(attackCardData, attackHeroList);
        InitHero(defendCardData, defendHeroList);
    }

    void InitHero(List<CardData>[] listData, List<MCardAction>[] tempArray)
    {
        // Expects both arrays to be 3x3. A null data slot hides its card; filled slots are reset
        // with depth 4, slot 0 is put into battle state, and slot 2 is then lowered to depth 3.
        for (int i = 0; i < 3; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                Debug.Log("i = " + i + " j = " + j);
                if (listData[i][j] == null)
                {
                    tempArray[i][j].gameObject.SetActive(false);
                    continue;
                }
                InitCardAction(tempArray[i][j], 4, j == 0);
                tempArray[i][j].Data = listData[i][j];
                if (j == 2)
                {
                    tempArray[i][j].Depth = 3;
                    tempArray[i][j].ResetDepth();
                }
            }
        }
    }

    public void InitCardAction(MCardAction mCardAction, int depth, bool isBattle = false)
    {
        // Activates the card and clears its per-battle marks (first move, sneak, Xuanwu buff
        // count) before applying the depth.
        mCardAction.gameObject.SetActive(true);
        mCardAction.BattleState = isBattle;
        mCardAction.isSente = false;
        mCardAction.isSneak = false;
        mCardAction.hasXuanwuBuff = 0;
        mCardAction.Depth = depth;
        mCardAction.ResetDepth();
    }

    public void InitRound()
    {
        Attacking();
    }

    /// <summary>
    /// 超过索引表示重新开始
    /// </summary>
    private void ResetRound()
    {
        // Wraps S_Round to 0 once it reaches maxRow, so rows cycle 0,1,2,0.
        if (S_Round >= maxRow)
        {
            S_Round = 0;
        }
    }


    /// <summary>
    /// 检测战斗是否已经完成
    /// </summary>
    /// <returns></returns>
    bool CheckBattleIsEnd()
    {
        // The battle continues while any row still has cards on both sides; if only row 1 has
        // attackers and defenders left, this still returns false.
        for (int i = 0; i < 3; i++)
        {
            if (defendHeroList[i].Count > 0 && attackHeroList[i].Count > 0)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// 判断胜负
    /// </summary>
    void JudgeResult()
    {
        // Compares the summed HP of every card left in each side's lists; 1200 against 900
        // announces an attacker win, and equal sums a draw.
        int atkHP = GetLastHp(attackHeroList);
        int dfdHP = GetLastHp(defendHeroList);

        if (atkHP > dfdHP)
        {
            UIToast.Create("攻击方胜利");
            Debug.Log("攻击方胜利");
        }
        else if (atkHP < dfdHP)
        {
            Debug.Log("防御方胜利");
            UIToast.Create("防御方胜利");
        }
        else
        {
            Debug.Log("平局");
            UIToast.Create("平局");
        }
    }

    int GetLastHp(List<MCardAction>[] list)
    {
        // Sums Data.Hp over every row and slot still present in the lists.
        int tempHp = 0;
        for (int i = 0; i < list.Length; i++)
        {
            for (int j = 0; j < list[i].Count; j++)
            {
                tempHp += list[i][j].Data.Hp;
            }
        }
        return tempHp;
    }

    /// <summary>
    /// Per-call working set for Attacking: the side that opens the current row fills the attacker
    /// role here, so the phases below need no side checks.
    /// </summary>
    private bool tempHasRepeat;
    private bool isAtkSente;

    List<MCardAction> tempAtkCardActionList;
    List<MCardAction> tempDfdCardActionList;
    List<CardData> tempAtkCardDataList;
    List<Vector3> tempPosList;

    Vector3 tempSneakMoveVec;

    /// <summary>
    /// 开始攻击 1.属性相克 2.主动技能  3. 被动技能
    /// </summary>
    void Attacking()
    {
        Debug.Log("当前回合: " + S_Round);
        // A finished battle clears roundlock, so Update stops stepping, and shows the result.
        if (CheckBattleIsEnd())
        {
            roundlock = false;
            Debug.Log("战斗结束,进入结算");
            JudgeResult();
            return;
        }

        // An empty side in the current row skips straight to the next row.
        if (defendHeroList[S_Round].Count <= 0 || attackHeroList[S_Round].Count <= 0)
        {
            Debug.Log("小回合结束");
            InitRoundData();
            return;
        }

        // Runs when S_Round differs from the last row handled: it takes this row's first-move flag
        // and flips the stored one, so the next visit lets the other side open. Only the opening
        // side gets moveControl, which makes its cards the ones that advance the action queues in
        // AnimationEnd.
        if (curRound != S_Round)
        {
            curRound = S_Round;
            isAtkSente = sente[S_Round];
            sente[S_Round] = !isAtkSente;

            attackHeroList[S_Round][0].isSente = true;
            defendHeroList[S_Round][0].isSente = true;

            for (int i = 0; i < attackHeroList[S_Round].Count; i++)
            {
                attackHeroList[S_Round][i].moveControl = isAtkSente;
            }

            for (int i = 0; i < defendHeroList[S_Round].Count; i++)
            {
                defendHeroList[S_Round][i].moveControl = !isAtkSente;
            }
        }

        // When the defender opens, its card list, repeat-hero flag, card data and slot positions
        // play the attacker role.
        if (isAtkSente)
        {
            tempAtkCardActionList = attackHeroList[S_Round];
            tempDfdCardActionList = defendHeroList[S_Round];
            tempHasRepeat = attackHasRepeatHero;
            tempAtkCardDataList = attackCardData[S_Round];
            tempPosList = atkPos[S_Round];
        }
        else
        {
            tempAtkCardActionList = defendHeroList[S_Round];
            tempDfdCardActionList = attackHeroList[S_Round];
            tempHasRepeat = defendHasRepeatHero;
            tempAtkCardDataList = defendCardData[S_Round];
            tempPosList = dfdPos[S_Round];
        }

        if (isActiveSkill)
        {
            Debug.Log("isActiveSkill");
            activeSkillControl.ExcuteSkill();
        }
        else if (isElementRestrain)
        {
            // Cleared before Init so the next Attacking call moves on to the passive skill.
            isElementRestrain = false;
            restrainControl.Init();
        }
        else if (isPassiveSkill)
        {
            isPassiveSkill = false;
            // Triggers the front card's passive with probability param1 of its skill entry; 0.3
            // gives a 30% chance. Success arms the sneak phase, and failure skips it and unlocks
            // the next phase at once.
            int skillId = tempAtkCardActionList[0].Data.skill_id;
            if (Random.Range(0f, 1f) < wxSkillList[skillId].param1)
            {
                Debug.Log("PassiveSkill");
                skillManager.Init(tempAtkCardActionList[0], tempDfdCardActionList[0], tempHasRepeat);
                isSneak = true;
            }
            else
            {
                isSneak = false;
                ClearSneakLock();
            }
        }
        else if (isSneak)
        {
            Debug.Log("isSneak");
            isSneak = false;
            // The sneak phase needs a second card behind the front one. Two 50% rolls split it:
            // half the time nothing happens, a quarter of the time the second card tries its own
            // passive, and a quarter of the time it makes a sneak attack.
            if (tempAtkCardActionList.Count > 1)
            {
                if (Random.Range(0, attackVigour) > 4)
                {
                    if (Random.Range(0, attackVigour) > 4)
                    {
                        isSneakAttack = false;
                        int skillId = tempAtkCardActionList[1].Data.skill_id;
                        if (Random.Range(0f, 1f) < wxSkillList[skillId].param1)
                        {
                            Debug.Log("SneakPassiveSkill");
                            skillManager.Init(tempAtkCardActionList[1], tempDfdCardActionList[0], tempHasRepeat);
                        }
                        else
                        {
                            ClearSneakLock();
                        }
                    }
                    else
                    {
                        Debug.Log("sneakAttack");
                        sneakAttackIndex = 0;
                        isSneakAttack = true;
                        List<ActionQueue> tempList = new List<ActionQueue>();
                        tempAtkCardActionList[1].mCardControl.Target = tempDfdCardActionList[0];
                        // The sneak attack deals half the second card's HP, capped at the target's
                        // HP; 800 HP against a 300 HP target gives 400, capped to 300. Both cards
                        // store the amount in curDps for the later damage steps.
                        int atkHp = tempAtkCardActionList[1].Data.Hp / 2;
                        int dfdHp = tempDfdCardActionList[0].Data.Hp;

                        //的伤害
                        int Msg = atkHp < dfdHp ? atkHp : dfdHp;

                        tempDfdCardActionList[0].curDps = Msg;
                        tempAtkCardActionList[1].curDps = Msg;

                        tempAtkCardActionList[1].isSneak = true;

                        // Stops 100 units short of the target when the attacking side opens, and
                        // 150 past it otherwise; a target at x 103 gives x 3.
                        if (isAtkSente)
                        {
                            tempSneakMoveVec = new Vector3(tempDfdCardActionList[0].transform.localPosition.x - spaceingX + 50, tempDfdCardActionList[0].transform.localPosition.y);
                        }
                        else
                        {
                            tempSneakMoveVec = new Vector3(tempDfdCardActionList[0].transform.localPosition.x + spaceingX, tempDfdCardActionList[0].transform.localPosition.y);
                        }

                        // The queue is move in, strike, then return to the start position captured
                        // now, plus a blood display when the target carries a Xuanwu buff. Only
                        // the first entry runs here; AnimationEnd runs the rest in order.
                        tempList.Add(ActionQueue.GetInstance(tempAtkCardActionList[1], StateBase.State.Move, tempSneakMoveVec));
                        tempList.Add(ActionQueue.GetInstance(tempAtkCardActionList[1], StateBase.State.Attack, Vector3.zero));
                        tempList.Add(ActionQueue.GetInstance(tempAtkCardActionList[1], StateBase.State.Move, tempAtkCardActionList[1].transform.localPosition));


                        if (tempDfdCardActionList[0].hasXuanwuBuff > 0)
                        {
                            tempList.Add(ActionQueue.GetInstance(tempAtkCardActionList[1], StateBase.State.ShowBlood, Vector3.zero));
                        }
                        sneakAttackAction = tempList;
                        sneakAttackAction[sneakAttackIndex].Excute();
                    }
                }
                else
                {
                    ClearSneakLock();
                }
            }
            else
            {
                ClearSneakLock();
            }
        }
        else if (isActiveAttack)
        {
            Debug.Log("isActiveAttack");
            activeAttackIndex = 0;
            List<ActionQueue> tempList = new List<ActionQueue>();
            curAtkCardObj = tempAtkCardActionList[0];
            tempAtkCardActionList[0].mCardControl.Target = tempDfdCardActionList[0];
            // Front cards trade blows for the smaller of their two HPs; 500 against 700 gives 500
            // to both.
            int atkHp = tempAtkCardActionList[0].Data.Hp;
            int dfdHp = tempDfdCardActionList[0].Data.Hp;

            //的伤害
            int Msg = atkHp < dfdHp ? atkHp : dfdHp;

            tempDfdCardActionList[0].curDps = Msg;
            tempAtkCardActionList[0].curDps = Msg;

            // Approach point 150 units from the target on the opener's side; a target at x 103
            // gives x -47.
            if (isAtkSente)
            {
                tempSneakMoveVec = new Vector3(tempDfdCardActionList[0].transform.localPosition.x - spaceingX, tempDfdCardActionList[0].transform.localPosition.y);
            }
            else
            {
                tempSneakMoveVec = new Vector3(tempDfdCardActionList[0].transform.localPosition.x + spaceingX, tempDfdCardActionList[0].transform.localPosition.y);
            }

            tempList.Add(ActionQueue.GetInstance(tempAtkCardActionList[0], StateBase.State.Move, tempSneakMoveVec));
            tempList.Add(ActionQueue.GetInstance(tempAtkCardActionList[0], StateBase.State.Attack, Vector3.zero));
            tempList.Add(ActionQueue.GetInstance(tempAtkCardActionList[0], StateBase.State.ShowBlood, Vector3.zero));

            // When the attacker's HP does not exceed the defender's, the trade's damage equals the
            // attacker's whole HP. Instead of walking back, the queue then slides cards 1..n into
            // slots 0..n-1 and enlarges the new front card. If the side's data list is longer than
            // its card list, it also plays ShowCard on the fallen slot.
            if (tempAtkCardActionList[0].Data.Hp <= tempDfdCardActionList[0].Data.Hp)
            {
                if (tempAtkCardActionList.Count > 1)
                {
                    List<MCardAction> tempList1 = new List<MCardAction>();
                    List<Vector3> posList = new List<Vector3>();
                    for (int i = 1; i < tempAtkCardActionList.Count; i++)
                    {
                        tempList1.Add(tempAtkCardActionList[i]);
                        posList.Add(tempPosList[i - 1]);
                    }
                    tempList.Add(ActionQueue.GetInstance(tempList1, StateBase.State.Move, posList));

                    tempList.Add(ActionQueue.GetInstance(tempAtkCardActionList[1], StateBase.State.ChangeBig, Vector3.zero));
                }

                if (tempAtkCardDataList.Count > tempAtkCardActionList.Count)
                {
                    tempList.Add(ActionQueue.GetInstance(tempAtkCardActionList[0], StateBase.State.ShowCard, Vector3.zero));
                }
            }
            else
            {
                tempList.Add(ActionQueue.GetInstance(tempAtkCardActionList[0], StateBase.State.Move, tempAtkCardActionList[0].transform.localPosition));
            }

            activeAttackAction = tempList;
            activeAttackAction[activeAttackIndex].Excute();
        }
        else if (isSneak == false && isActiveAttack == false && isActiveSkill == false)
        {
            // Reached once every phase flag is clear; ends the row.
            Debug.Log(isSneak);
            Debug.Log(isActiveAttack);
            Debug.Log("InitRoundData");
            InitRoundData();
        }
        Debug.Log("isSneakAttack = " + isSneakAttack);
    }

    public void InitRoundData()
    {
        // Moves to the next row, re-arms the three per-row phases and sets both Update gates, so
        // the next row starts on the following frame.
        S_Round++;
        ResetRound();
        isPassiveSkill = true;
        isElementRestrain = true;
        isActiveAttack = true;
        roundlock = true;
        injureIsSuccess = true;
    }

    public void ClearSneakLock()
    {
        // Ends a sneak step with nothing queued and sets both gates so Update runs the next phase.
        isSneakAttack = false;
        isSneakSkill = false;
        roundlock = true;
        injureIsSuccess = true;
    }

    /// <summary>
    /// 是否死亡
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    public bool GetIsDead(MCardAction obj)
    {
        // A card counts as dead when its pending damage reaches its HP; 300 HP with curDps 300 is
        // dead.
        return obj.Data.Hp <= obj.curDps;
    }

    /// <summary>
    /// 元素对战
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    public bool RestrainShowHP(MCardAction obj)
    {
        // Damage is the card's own HP times RestrainConfig, truncated; 1000 HP at 0.2 deals 200. A
        // result of 0 makes SubtractHP fall back to curDps.
        int tempDps = (int)(obj.Data.Hp * RestrainConfig);
        return SubtractHP(obj, tempDps);
    }

    /// <summary>
    /// 技能伤害 百分比
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="dpsPersent"></param>
    /// <returns></returns>
    public bool SubtractSkillHP(MCardAction obj, float dpsPersent)
    {
        // Takes a share of the current HP, truncated: 1000 HP at 0.25 loses 250 and shows 750.
        // Returns whether HP reached zero or less.
        int tempDps = (int)(obj.Data.Hp * dpsPersent);
        int toHp = obj.Data.Hp - tempDps;
        obj.Data.Hp = toHp;
        obj.inHeroHp.text = toHp + "";
        StartCoroutine(showHP(obj.gameObject, -tempDps, false));
        return toHp <= 0;
    }

    /// <summary>
    /// 伤害
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="hertDps"></param>
    /// <returns></returns>
    public bool SubtractHP(MCardAction obj, int hertDps = 0, float time = 0)
    {
        // A zero hertDps means the card's curDps is used; the sign is dropped, so negative input
        // also counts as damage. The label updates at once, while the floating number waits for
        // time.
        int showHeart = hertDps == 0 ? obj.curDps : hertDps;
        showHeart = showHeart > 0 ? showHeart : -showHeart;
        int toHp = obj.Data.Hp - showHeart;
        obj.Data.Hp = toHp;
        obj.inHeroHp.text = toHp + "";
        StartCoroutine(showHP(obj.gameObject, -showHeart, false, time));
        return toHp <= 0;
    }

    /// <summary>
    /// 增加英雄血量
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="addHpVal"></param>
    /// <returns></returns>
    public void AddHp(MCardAction obj, int addHpVal = 0, float time = 0)
    {
        // The sign is dropped so the value always heals.
        addHpVal = addHpVal > 0 ? addHpVal : -addHpVal;
        int toHp = obj.Data.Hp + addHpVal;
        obj.Data.Hp = toHp;
        obj.inHeroHp.text = toHp + "";
        StartCoroutine(showHP(obj.gameObject, addHpVal, true, time));
    }

    public IEnumerator showHP(GameObject obj, int dps, bool isAdd, float time = 0)
    {
        // Short delays wait about a frame; longer ones go through the frame-scaled WaitForSeconds
        // before the number is shown.
        if (time <= framerate)
        {
            CommAnimation.WaitForFixedUpdate();
        }
        else
        {
            yield return WaitForSeconds(time);
        }
        ControlFight.Log("dps" + dps);
        if (isAdd)
        {
            yield return StartCoroutine(AddHpShow(obj, dps, -10f));
        }
        else
        {
            yield return StartCoroutine(HpShow(obj, dps, -10f));
        }
    }

    /// <summary>
    /// 飘血效果 增血
    /// </summary>
    /// <returns></returns>
    public IEnumerator AddHpShow(GameObject obj, int dps, float z, bool Isbool = true)
    {
        // Places the label under the Card child at the target's local position; the cards are
        // direct children of Card, so they share that space. With Isbool it zooms before floating,
        // otherwise it starts floating and the caller waits one framerate.
        UILabel _hp = ((GameObject)Instantiate(Resources.Load("Battle/Prefabs/Hp/addhp"))).GetComponent<UILabel>();
        _hp.depth = 35;
        _hp.transform.parent = mCard.transform;
        _hp.transform.localScale = Vector3.one;
        _hp.text = "+" + dps;
        _hp.transform.localPosition = new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y, z);
        if (Isbool)
        {
            yield return StartCoroutine(ZoomEffect(_hp.gameObject));
            StartCoroutine(LivesRisk(_hp));
        }
        else
        {
            StartCoroutine(LivesRisk(_hp));
            yield return WaitForSeconds(framerate);
        }
    }

    /// <summary>
    /// 飘血效果 减少血量
    /// </summary>
    /// <returns></returns>
    public IEnumerator HpShow(GameObject obj, int dps, float z, bool Isbool = true)
    {
        // Same steps as AddHpShow with the damage prefab, drawn at a higher depth.
        UILabel _hp = ((GameObject)Instantiate(Resources.Load("Battle/Prefabs/Hp/jshp"))).GetComponent<UILabel>();
        _hp.depth = 99;
        _hp.transform.parent = mCard.transform;
        _hp.transform.localScale = Vector3.one;
        _hp.text = dps + "";
        _hp.transform.localPosition = new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y, z);
        if (Isbool)
        {
            yield return StartCoroutine(ZoomEffect(_hp.gameObject));
            StartCoroutine(LivesRisk(_hp));
        }
        else
        {
            StartCoroutine(LivesRisk(_hp));
            yield return WaitForSeconds(framerate);
        }
    }

    public IEnumerator LivesRisk(UILabel _hp)
    {
        // Floats the label 100 units up by PlaySpeed*2*deltaTime/framerate per frame. That is 2
        // units a frame at normal speed when a frame lasts framerate, so it arrives and is
        // destroyed about 50 frames later.
        Vector3 v3 = new Vector3(_hp.transform.localPosition.x, _hp.transform.localPosition.y + 100f, 0f);

        while (true)
        {
            if (Mathf.Approximately((_hp.transform.localPosition - v3).magnitude, 0))
            {
                DestroyObject(_hp.gameObject);
                break;
            }
            _hp.transform.localPosition = Vector2.MoveTowards(_hp.transform.localPosition, v3, PlaySpeed * 2f * Time.deltaTime / CardConfig.framerate);
            yield return new WaitForSeconds(0);
        }
    }

    public IEnumerator ZoomEffect(GameObject obj)
    {
        Vector3 v3 = obj.transform.localScale * 0.3f;
        Vector3 Scale = Vector3.one;
        // Grows the scale by 30% twice, then shrinks it by 30% of the result: 1 goes to 1.3, 1.69,
        // then 1.183. z is held at 1.
        for (int i = 0; i < 3; i++)
        {
            if (i < 2)
            {
                Scale = obj.transform.localScale * 0.3f;
            }
            else
            {
                Scale = -(obj.transform.localScale * 0.3f);
            }
            obj.transform.localScale = new Vector3(obj.transform.localScale.x + Scale.x, obj.transform.localScale.y + Scale.y, 1f);
            yield return WaitForSeconds(0.05f);
        }
    }

    public GameObject PlayParticle(string path)
    {
        return PlayParticle(path, Vector3.zero);
    }

    /// <summary>
    /// 播放子弹特效
    /// </summary>
    public GameObject PlayParticle(string path, Vector3 v3)
    {
        // The instantiated object belongs to the caller, who removes it, for example with
        // DeleteObj.
        GameObject tempParticle = ((GameObject)Instantiate(Resources.Load(path))) as GameObject;
        tempParticle.transform.parent = mCard;
        tempParticle.transform.localPosition = v3;
        tempParticle.gameObject.SetActive(true);
        return tempParticle;
    }

    /// <summary>
    /// 删除对象
    /// </summary>
    /// <param name="obj"></param>
    public void DeleteObj(GameObject obj)
    {
        Destroy(obj);
    }

    public static WaitForSeconds WaitForSeconds(float seconds)
    {
        float time = seconds;
        // Adjusts waits only when frames run longer than framerate. If deltaTime is above 0.02 the
        // ratio is 1 and seconds stay unchanged; otherwise seconds scale by framerate/deltaTime.
        // With framerate 0.01 and deltaTime 0.016, a 1 s wait becomes 0.625 s.
        if (Time.deltaTime > framerate)
        {
            time = seconds * (framerate / (Time.deltaTime > 0.02f ? framerate : Time.deltaTime));
        }
        return new WaitForSeconds(time);
    }
}
