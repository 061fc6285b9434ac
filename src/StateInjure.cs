/*
 * Plays a hit animation chosen by side, then applies damage through SubtractHP when that animation
 * ends.
 */
using UnityEngine;

public class StateInjure : StateBase
{
    public StateInjure(CardControl control)
    {
        m_type = State.Injure;
        m_control = control;
    }

    public override void Enter()
    {
        if (!GetCard().Data.is_Def)
        {
            GetCard().SetAnimatorState("shouji2");
        }
        else
        {
            GetCard().SetAnimatorState("shouji1");
        }
    }

    public override void Exit()
    {
    }

    public override void UpdateMain(float dt)
    {
    }

    public override void AnimationEnd()
    {
        // A true result sends the card to Death and records it as curDfdCardObj; otherwise the
        // card stops and injureIsSuccess marks the step finished.
        if (MBattleMain._instance.SubtractHP(GetCard()))
        {
            MBattleMain._instance.curDfdCardObj = GetCard();
            GetCard().mState = StateBase.State.Death;
        }
        else
        {
            GetCard().mState = StateBase.State.Stop;
            MBattleMain._instance.injureIsSuccess = true;
        }
    }
}
