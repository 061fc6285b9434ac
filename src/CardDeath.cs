/*
 * Plays one of three random death animations and keeps the card in Death. When AnimationEnd is
 * called, it sets the card to Standby, hides its GameObject and restores the panel alpha, rotation
 * and scale, so the object is back in its default pose.
 */
using System;
using UnityEngine;

public class CardDeath : CardState
{
    public CardDeath(Control parent) :  base(1)
    {
        m_type = (int)State.Death;
        m_parent = parent;
    }

    public override void Enter()
    {
        GetCard().SetDepth();
        // Range(1, 4) yields 1 to 3, giving SiWang1 through SiWang3.
        int rond = UnityEngine.Random.Range(1, 4);
        GetCard().SetAnimatorState("SiWang" + rond);
    }

    public override void Exit()
    {

    }

    public override void UpdateMain(float dt)
    {

    }

    public override int CheckTransitions()
    {
        return (int)State.Death;
    }

    public override void AnimationEnd()
    {
        GetCard().mState = (int)State.Standby;
        GetCard().gameObject.SetActive(false);
        GetCard().mPanel.alpha = 1;
        GetCard().Obj.transform.localRotation = Quaternion.Euler(Vector3.zero);
        GetCard().Obj.transform.localScale = Vector3.one;
    }
}
