/*
 * Groups one or more card actions under one target state and applies them together when Excute is
 * called. The constructors are private, so the two GetInstance overloads are the only way to build
 * one. Excute walks the cards in list order and flags every card after the first as isTreadMove.
 * It copies a target position only for the Move state, raises each card's depth, and assigns the
 * state last.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActionQueue
{
    /// <summary>
    /// Parallel to mCardAction: entry i is card i's target. It is read only for Move, so a Move
    /// queue needs at least as many positions as actions.
    /// </summary>
    private List<Vector3> movePosition;
    private List<MCardAction> mCardAction;
    private StateBase.State state;

    /// <summary>
    /// 仅右侧动作时用这个构造函数
    /// </summary>
    /// <param name="mCardAction">Card action.</param>
    /// <param name="state">State.</param>
    /// <param name="movePosition">Move position.</param>
    private ActionQueue(MCardAction mCardAction, StateBase.State state, Vector3 movePosition)
    {
        this.movePosition = new List<Vector3>();
        this.mCardAction = new List<MCardAction>();

        this.mCardAction.Add(mCardAction);
        this.movePosition.Add(movePosition);
        this.state = state;
    }

    /// <summary>
    /// 仅右侧动作 和 左右交换动作 使用这个构造函数
    /// </summary>
    /// <param name="mCardAction">Card action.</param>
    /// <param name="state">State.</param>
    /// <param name="movePosition">Move position.</param>
    private ActionQueue(List<MCardAction> mCardAction, StateBase.State state, List<Vector3> movePosition)
    {
        // Stores the caller's lists themselves, not copies, so later changes the caller makes to
        // them show up in Excute.
        this.mCardAction = mCardAction;
        this.movePosition = movePosition;
        this.state = state;
    }

    /// <summary>
    /// When movePosition is omitted it is default(Vector3), the zero vector, which matters only for
    /// the Move state.
    /// </summary>
    public static ActionQueue GetInstance(MCardAction mCardAction, StateBase.State state, Vector3 movePosition = default(Vector3))
    {
        return new ActionQueue(mCardAction, state, movePosition);
    }

    public static ActionQueue GetInstance(List<MCardAction> mCardAction, StateBase.State state, List<Vector3> movePosition)
    {
        return new ActionQueue(mCardAction, state, movePosition);
    }

    /// <summary>
    /// 执行动作
    /// </summary>
    public void Excute()
    {
        for (int i = 0; i < mCardAction.Count; i++)
        {
            // Three queued cards get false, true, true: only the first card is not a follower.
            mCardAction[i].isTreadMove = (i > 0);
            mCardAction[i].IsAction = true;
            if (state == StateBase.State.Move)
            {
                mCardAction[i].targetObjPosition = movePosition[i];
            }

            Debug.Log("执行动作: " + state);
            mCardAction[i].SetDepth();
            mCardAction[i].mState = state;
        }
    }
}
