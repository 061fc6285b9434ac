/*
 * Skill-phase move that raises the card's depth and steps it toward targetObjPosition as StateMove
 * does. On arrival it calls SetDepth and SkillAnimationEnd on the card, and its own AnimationEnd
 * reports SkillMoveEnd to ActiveSKillControl.
 */
using UnityEngine;

public class StateSkillMove : StateBase
{
    public bool isFirst = true;
    public StateSkillMove(CardControl control)
    {
        m_type = State.SkillMove;
        m_control = control;
    }

    public override void Enter()
    {
        GetCard().Depth = 4;
    }

    public override void Exit()
    {
    }

    public override void UpdateMain(float dt)
    {
        if (Move())
        {
            GetCard().SetDepth();
            // Arrival does not change state here, so this repeats each frame until the card is
            // moved out of SkillMove.
            GetCard().SkillAnimationEnd();
        }
    }

    public override void AnimationEnd()
    {
        ActiveSKillControl._instance.SkillMoveEnd();
    }

    /// <summary>
    /// 移动当前
    /// </summary>
    /// <returns></returns>
    private bool Move()
    {
        if (GetCard().transform.localPosition.x == GetCard().targetObjPosition.x && GetCard().transform.localPosition.y == GetCard().targetObjPosition.y)
        {
            return true;
        }
        else
        {
            // Same step size as StateMove: 30 units per 0.02 s of frame time.
            GetCard().transform.localPosition = Vector2.MoveTowards(GetCard().transform.localPosition, GetCard().targetObjPosition, 30 * (Time.deltaTime / 0.02f));
            return false;
        }

    }

}
