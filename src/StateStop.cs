/*
 * Resting state with empty entry, exit and update; injure, move and skill death end here.
 */
using UnityEngine;

public class StateStop : StateBase
{
    public StateStop(CardControl control)
    {
        m_type = State.Stop;
        m_control = control;
    }

    public override void Enter()
    {
    }

    public override void Exit()
    {
    }

    public override void UpdateMain(float dt)
    {
    }
}
