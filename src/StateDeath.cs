/*
 * Plays the "siwang" animation and, when it ends, takes the dead card off its side for the current
 * round. The card is hidden and dropped from the hero list, and its data from the card data list.
 * Every remaining card is then sent to Move toward the slot for its new index so the line closes
 * up. If no card remains, injureIsSuccess is set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StateDeath : StateBase
{
    public StateDeath(CardControl control)
    {
        m_type = State.Death;
        m_control = control;
    }

    public override void Enter()
    {
        GetCard().SetAnimatorState("siwang");
    }

    public override void AnimationEnd()
    {
        if (GetCard().Data.is_Def)
        {
            GetCard().gameObject.SetActive(false);
            int round = MBattleMain._instance.curRound;
            // Only a card still listed for this round is removed; otherwise it is just hidden and
            // nothing is signalled.
            if (MBattleMain._instance.defendHeroList[round].Contains(GetCard()))
            {
                MBattleMain._instance.defendHeroList[round].Remove(GetCard());
                // Removing the data entry too keeps the data index in step with the hero list,
                // which StateChangeBig and StateMove use to pick the next card to bring in.
                MBattleMain._instance.defendCardData[round].Remove(GetCard().Data);
                if (MBattleMain._instance.defendHeroList[round].Count > 0)
                {
                    for (int i = 0; i < MBattleMain._instance.defendHeroList[round].Count; i++)
                    {
                        // Example: if the card at index 0 of three dies, the cards at 1 and 2
                        // become indices 0 and 1 and move to dfdPos slots 0 and 1. isTreadMove
                        // marks this as a close-up move for StateMove.
                        MBattleMain._instance.defendHeroList[round][i].targetObjPosition = MBattleMain._instance.dfdPos[round][i];
                        MBattleMain._instance.defendHeroList[round][i].IsAction = true;
                        MBattleMain._instance.defendHeroList[round][i].isTreadMove = true;
                        MBattleMain._instance.defendHeroList[round][i].mState = StateBase.State.Move;
                    }
                }
                else
                {
                    MBattleMain._instance.injureIsSuccess = true;
                }
            }
        }
        else
        {
            GetCard().gameObject.SetActive(false);
            int round = MBattleMain._instance.curRound;

            if (MBattleMain._instance.attackHeroList[round].Contains(GetCard()))
            {
                // Attacking side mirrors the defending steps with attackHeroList, attackCardData
                // and atkPos.
                MBattleMain._instance.attackHeroList[round].Remove(GetCard());

                MBattleMain._instance.attackCardData[round].Remove(GetCard().Data);

                if (MBattleMain._instance.attackHeroList[round].Count > 0)
                {
                    for (int i = 0; i < MBattleMain._instance.attackHeroList[round].Count; i++)
                    {
                        MBattleMain._instance.attackHeroList[round][i].targetObjPosition = MBattleMain._instance.atkPos[round][i];
                        MBattleMain._instance.attackHeroList[round][i].IsAction = true;
                        MBattleMain._instance.attackHeroList[round][i].isTreadMove = true;
                        MBattleMain._instance.attackHeroList[round][i].mState = StateBase.State.Move;
                    }
                }
                else
                {
                    MBattleMain._instance.injureIsSuccess = true;
                }
            }
        }
    }
}
