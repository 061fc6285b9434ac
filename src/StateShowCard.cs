/*
 * Shows the card at full alpha and plays "showcard"; when that ends with moveControl false,
 * injureIsSuccess marks the step finished.
 */
using UnityEngine;

public class StateShowCard : StateBase
{
    public StateShowCard(CardControl control)
    {
        m_type = State.ShowCard;
        m_control = control;
    }

    public override void Enter()
    {
        GetCard().gameObject.SetActive(true);
        GetCard().BattleState = false;
        GetCard().mPanel.alpha = 1;
        GetCard().SetAnimatorState("showcard");
    }

    public override void AnimationEnd()
    {
        if (!GetCard().moveControl)
        {
           MBattleMain._instance.injureIsSuccess = true;
        }
    }
}
