/*
 * Idle default state whose entry, exit and update do nothing, so a card here waits until its state
 * is changed.
 */
using UnityEngine;

public class StateStandby : StateBase
{
    public StateStandby(CardControl control)
    {
        m_type = State.Standby;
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
