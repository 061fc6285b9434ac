/*
 * Holding card state: Enter plays the Stop animation, and CheckTransitions always returns Stop, so
 * the card stays until its mState is changed elsewhere.
 */
using UnityEngine;

public class CardStop : CardState
{
	public CardStop(Control parent) :  base(1)
    {
        m_type = (int)State.Stop;
        m_parent = parent;
    }

    public override void Enter()
    {
		GetCard().SetAnimatorState("Stop");
    }

    public override void Exit()
    {

    }

    public override void UpdateMain(float dt)
    {
    }

    public override int CheckTransitions()
    {
		return (int)State.Stop;
    }
}
