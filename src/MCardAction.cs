/*
 * Animates one battle card: while IsAction is set, Update ticks its CardControl, and
 * SetAnimatorState plays named animator states at a depth chosen per animation. AnimationEnd stops
 * the animator and, for cards on the side that opened the row, runs the next entry of
 * MBattleMain's sneak or active attack queue, setting roundlock once the queue is done. QueueIndex
 * holds a pair of indices built through Init.
 */
using UnityEngine;

public class MCardAction : CardBase
{
    /// <summary>
    /// Animator state names passed to SetAnimatorState; Stop and Standby keep the depth, and the
    /// hit states use the thread depth.
    /// </summary>
    public const string Stop = "stop";
    public const string Standby = "Standby";
    public const string GongJi = "ptgj1";
    public const string GongJi_Def = "ptgj2";
    public const string GongJiSiWang = "gjsw1";
    public const string GongJiSiWang_Def = "gjsw2";
    public const string Shouji = "shouji1";
    public const string Shouji_Def = "shouji2";
    public const string SiWang = "siwang";

    public const string SkillSiWang = "jnsw";
    public const string SkillShowCard = "jnshowcard";
    public const string SkillChangeBig = "jnkath";
    public const string Skill = "";

    public const string ChangeBig = "kath";
    public const string ShowCard = "showcard";
    public bool isTreadMove = false;

    public CardControl mCardControl;

    public Animator mAnimator;

    public bool isSente = false;

    public bool moveControl;
    public int curDps = 0;

    public int hasXuanwuBuff = 0;

    public GameObject fantan;

    private CardData CardData;
    public CardData Data
    {
        get { return CardData; }
        set
        {
            // Setting Data also refreshes the card through UpdateHero.
            CardData = value;
            UpdateHero(CardData);
        }
    }

    public StateBase.State mState
    {
        get
        {
            return mCardControl.m_machine.GetState();
        }
        set
        {
            // Records the requested state before giving it to the state machine as its goal; the
            // getter reads the machine's current state.
            recordState = value;
            mCardControl.m_machine.SetGoalID(value);
        }
    }

    void Awake()
    {
        // Init runs before CardControl is built, and IsAction lets Update tick it from the first
        // frame.
        Init();
        mCardControl = new CardControl(this);
        IsAction = true;
    }

    void Update()
    {
        if (IsAction)
        {
            mCardControl.UpdateMain(0);
        }
    }

    public void SetAnimatorState(string aniname)
    {
        // Stop is ignored on a disabled animator; the zero-length CrossFade switches state at
        // once.
        if (aniname == Stop && mAnimator.enabled == false) return;
        SetPlayAniDepth(aniname);
        mAnimator.enabled = true;
        mAnimator.speed = 1f;
        Debug.Log("动画: " + aniname + "  " + mAnimator.enabled);
        mAnimator.CrossFade(aniname, 0, 0, 0);
        mAnimator.enabled = true;
    }

    public void SetPlayAniDepth(string aniname)
    {
        if (aniname == Stop || aniname == Standby) return;
        if (aniname == Shouji || aniname == Shouji_Def)
        {
            SetThreadDepth();
        }
        else
            SetDepth();
    }

    public void AnimationEnd()
    {
        ResetDepth();
        mAnimator.enabled = false;
        // Clearing IsAction pauses the Update ticks. The sneak queue takes priority over the
        // active attack queue: a four-entry queue starts at index 0 in Attacking, runs entries
        // 1..3 here, and at index 4 sets roundlock and clears its flag.
        IsAction = false;
        mCardControl.m_machine.AnimationEnd();

        if (moveControl == false) return;
        if (MBattleMain._instance.isSneakAttack)
        {
            MBattleMain._instance.sneakAttackIndex++;
            Debug.Log("sneakAttackIndex " + MBattleMain._instance.sneakAttackIndex);
            if (MBattleMain._instance.sneakAttackIndex >= MBattleMain._instance.sneakAttackAction.Count)
            {
                MBattleMain._instance.roundlock = true;
                MBattleMain._instance.isSneakAttack = false;
            }
            else
            {
                MBattleMain._instance.sneakAttackAction[MBattleMain._instance.sneakAttackIndex].Excute();
            }
        }
        else if (MBattleMain._instance.isActiveAttack)
        {
            MBattleMain._instance.activeAttackIndex++;
            if (MBattleMain._instance.activeAttackIndex >= MBattleMain._instance.activeAttackAction.Count)
            {
                MBattleMain._instance.roundlock = true;
                MBattleMain._instance.isActiveAttack = false;
            }
            else
            {
                MBattleMain._instance.activeAttackAction[MBattleMain._instance.activeAttackIndex].Excute();
            }
        }
    }

    public void SkillAnimationEnd()
    {
        // Same reset as AnimationEnd, without touching any queue.
        ResetDepth();
        Debug.Log("受到技能效果的动画结束:" + gameObject.name);
        mAnimator.enabled = false;
        IsAction = false;
        mCardControl.m_machine.AnimationEnd();
    }

    public void ShowCardSetGameObject()
    {
        gameObject.SetActive(true);
        // Leaves battle state and makes the standby sprite nearly transparent.
        BattleState = false;
        wStandByHero.alpha = 0.028f;
    }

    public void KathSetGameObject()
    {
        BattleState = true;
    }

    public void SiwangSetGameObject()
    {
    }

    public void ShowCardSetAlpha()
    {
        mPanel.alpha = 0.99f;
    }

    public void JnswSetAlpha()
    {
        Debug.Log("JnswSetAlpha");
        mPanel.alpha = 0.01f;
    }

    public void CheckIsXuanwuSkill()
    {
        // Shows the fantan object when the card carries a Xuanwu buff.
        if (hasXuanwuBuff > 0)
        {
            fantan.SetActive(true);
        }
    }

    public Vector3 StartObjPosition;

    public Vector3 targetObjPosition;

    public StateBase.State recordState;

    public bool IsAction = false;

    public bool isSneak;
}
public class QueueIndex
{
    public int i;
    public int j;
    public QueueIndex instance;

    /// <summary>
    /// The private constructor makes Init the only way to create one.
    /// </summary>
    private QueueIndex(int i, int j)
    {
        this.i = i;
        this.j = j;
    }

    public static QueueIndex Init(int i, int j)
    {
        return new QueueIndex(i, j);
    }
}
