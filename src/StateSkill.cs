/*
 * Does nothing on entry, and each animation end adds 15 to OwnVigour on the battle instance.
 */
using UnityEngine;

public class StateSkill : StateBase
{
    public StateSkill(CardControl control)
    {
        m_type = State.Skill;
        m_control = control;
    }
    public override void Enter()
    {
    }

    public override void AnimationEnd()
    {
        MBattleMain._instance.OwnVigour+=15;
    }
}
