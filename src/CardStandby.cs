/*
 * Idle card state: Enter plays the Standby animation, and CheckTransitions always returns Standby,
 * so leaving it relies on mState being set elsewhere.
 */
using UnityEngine;

public class CardStandby : CardState
{
    public CardStandby(Control parent) :  base(1)
    {
        m_type = (int)State.Standby;
        m_parent = parent;
    }

    public override void Enter()
    {
		GetCard().SetAnimatorState("Standby");
    }

    public override void Exit()
    {

    }

    public override void UpdateMain(float dt)
    {
    }

    public override int CheckTransitions()
    {
		return (int)State.Standby;
    }
}
