/*
 * Plays "jnsw", then on animation end reports SkillDeathEnd to ActiveSKillControl before setting
 * the card to Stop.
 */
using UnityEngine;

public class StateSkillDeath : StateBase
{
    public StateSkillDeath(CardControl control)
    {
        m_type = State.SkillDeath;
        m_control = control;
    }

    public override void Enter()
    {
        Debug.Log("技能死亡");
        GetCard().SetAnimatorState("jnsw");
    }

    public override void AnimationEnd()
    {
        Debug.Log("Skill动画结束");
        ActiveSKillControl._instance.SkillDeathEnd();
        GetCard().mState = StateBase.State.Stop;
    }
}
