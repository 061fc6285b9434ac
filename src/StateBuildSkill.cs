/*
 * BuildSkill state: it records its type and control, and Enter does nothing.
 */
using UnityEngine;

public class StateBuildSkill : StateBase
{
    public StateBuildSkill(CardControl control)
    {
        this.m_type = State.BuildSkill;
        this.m_control = control;
    }

    public override void Enter()
    {
    }
}
