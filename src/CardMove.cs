/*
 * Moves a card toward targetObjPosition each update and decides what follows on arrival. Enter and
 * UpdateMain both call the card's own Move. CheckTransitions stays in Move until the local
 * position matches the target. On arrival it goes to Attack when the target differs from
 * StartObjPosition; otherwise it ends the action and returns to Standby.
 */
using UnityEngine;

public class CardMove : CardState
{
    public CardMove(Control parent) :  base(1)
    {
        m_type = (int)State.Move;
        m_parent = parent;
    }

    public override void Enter()
    {
        GetCard().SetDepth();
        GetCard().SetAnimatorState("Stop");
        Move();
    }

    public override void Exit()
    {
    }

    public override void UpdateMain(float dt)
    {
        Debug.Log(GetCard().name + ":Move");
        Move();     
    }

    public override int CheckTransitions()
    {
        CardAIControl aicontrol = GetCard().mCardAIControl;
        // Without a target list on m_control, the card drops straight to Standby.
        if (GetCard().m_control.targetObj != null)
        {
            if (Mathf.Approximately((GetCard().transform.localPosition - GetCard().targetObjPosition).magnitude, 0))
            {
                if (GetCard().targetObjPosition != GetCard().StartObjPosition)
                {
                    // The first target is put into Def before the attacker switches to Attack.
                    GetCard().m_control.targetObj[0].mState = (int)State.Def;
                    return (int)State.Attack;
                }
                ActionEnd();
                return (int)State.Standby;
            }
            else
            {
                return (int)State.Move;
            }
        }
        
        return (int)State.Standby;
    }

    void Move()
    {
        GetCard().Move();
    }

    void ActionEnd()
    {
        Debug.Log("ActionEnd");
        GetCard().IsAction = false;
        // Only the first rival card is checked; if it still has an action pending, it is sent into
        // Move to take its turn.
        if (GetRivalCard()[0].IsAction)
        {
            GetRivalCard()[0].mState = (int)State.Move;
        }
        GetCard().ResetDepth();
    }
}
