/*
 * Plays "jnkath" on entry and, when the animation ends, reports SkillChangeBigEnd to
 * ActiveSKillControl, leaving the card's state unchanged here.
 */
using UnityEngine;

public class StateSkillChangeBig : StateBase
{
    public StateSkillChangeBig(CardControl control)
    {
        m_type = State.SkillChangeBig;
        m_control = control;
    }

    public override void Enter()
    {
        Debug.Log("SkillChangeBig");
        GetCard().SetAnimatorState("jnkath");
    }

    public override void AnimationEnd()
    {
       
        Debug.Log("变大结束:" + GetCard().gameObject.name);

        ActiveSKillControl._instance.SkillChangeBigEnd();
    }
}
