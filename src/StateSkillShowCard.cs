/*
 * Activates the card and plays "jnshowcard", and the end of that animation is reported to
 * ActiveSKillControl through ShowCardEnd.
 */
using UnityEngine;

public class StateSkillShowCard : StateBase
{
    public StateSkillShowCard(CardControl control)
    {
        m_type = State.SkillShowCard;
        m_control = control;
    }

    public override void Enter()
    {
        GetCard().gameObject.SetActive(true);
        GetCard().SetAnimatorState("jnshowcard");
    }

    public override void AnimationEnd()
    {
          ActiveSKillControl._instance.ShowCardEnd();
    }
}
