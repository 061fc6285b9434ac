using UnityEngine;

/// <summary>
/// Base for card FSM states. Each state knows its own State value and the CardControl of the card
/// it drives.
/// </summary>
public class StateBase
{

    public enum Type

    {
        FSM_MACH_NONE,
        FSM_MACH_MAINCARD,
        FSM_MACH_COUNT
    }


    /// <summary>
    /// Values from SkillDeath onward are the skill chain. ActiveSKillControl waits on them through
    /// SkillDeathEnd, SkillMoveEnd, SkillChangeBigEnd and ShowCardEnd.
    /// </summary>
    public enum State
    {
        /// <summary>
        /// 停
        /// </summary>
        Stop,
        /// <summary>
        /// 待机
        /// </summary>
        Standby,

        /// <summary>
        /// 移动
        /// </summary>
        Move,
        /// <summary>
        /// 攻击
        /// </summary>
        Attack,
        /// <summary>
        /// 受伤
        /// </summary>
        Injure,
        /// <summary>
        /// 死亡
        /// </summary>
        Death,
        /// <summary>
        /// 技能
        /// </summary>
        Skill,
        /// <summary>
        /// 技能状态
        /// </summary>
        BuildSkill,
        /// <summary>
        /// 队列移动
        /// </summary>
        MoveQueue,
        /// <summary>
        /// 冒血
        /// </summary>
        ShowBlood,
        /// <summary>
        /// 更换站位
        /// </summary>
        ChangeBig,
        /// <summary>
        /// 更换站位 显示 新Card
        /// </summary>
        ShowCard,

        /// <summary>
        /// 回合站位移动
        /// </summary>
        RoundMove,

        /// <summary>
        /// 技能死亡
        /// </summary>
        SkillDeath,

        /// <summary>
        /// 技能移动
        /// </summary>
        SkillMove,

        /// <summary>
        /// 技能更换站位
        /// </summary>
        SkillChangeBig,

        /// <summary>
        /// 技能更换 新的Card
        /// </summary>
        SkillShowCard,

    }

    public State m_type;
    public CardControl m_control;

    public virtual void UpdateMain(float dt)
    {

    }
    /// <summary>
    /// 进入状态
    /// </summary>
    public virtual void Enter()
    {
    }

    public virtual void Running()
    {
    }

    /// <summary>
    /// 退出状态
    /// </summary>
    public virtual void Exit()
    {
    }

    /// <summary>
    /// By default a state never asks for a transition by itself.
    /// </summary>
    public virtual State CheckTransitions()
    {
        return m_type;
    }

    /// <summary>
    /// 初始化状态
    /// </summary>
    public virtual void Init()
    {
    }

    /// <summary>
    /// 动画播放完成回调
    /// </summary>
    public virtual void AnimationEnd()
    {

    }
    /// <summary>
    /// 获取卡片对象
    /// </summary>
    public MCardAction GetCard()
    {

        // The card is reached through the control, so m_control must be set by the constructor of
        // each subclass.
        return m_control.m_card;
    }
}
