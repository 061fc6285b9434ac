/*
 * Plays the "kath" animation and, once it ends with moveControl false, brings the next queued card
 * of the same side onto the field for the current round. It fills the card object held in
 * curDfdCardObj with the next data entry, places it at that side's slot, adds it to the hero list
 * and switches it to ShowCard. When no slot or data entry is left, it sets injureIsSuccess
 * instead.
 */
using System;
using UnityEngine;

public class StateChangeBig : StateBase
{
    public StateChangeBig(CardControl control)
    {
        m_type = State.ChangeBig;
        m_control = control;
    }

    public override void Enter()
    {
        GetCard().BattleState = false;
        GetCard().SetAnimatorState("kath");
    }

    public override void AnimationEnd()
    {
        if (!GetCard().moveControl)
        {
            if (GetCard().Data.is_Def)
            {
                // num is both the count of cards on the field and the index of the next data
                // entry. For example, two cards shown with four data entries gives num 2, so entry
                // 2 goes into slot 2.
                int num = MBattleMain._instance.defendHeroList[MBattleMain._instance.curRound].Count;

                // At most three cards occupy the field, and once every data entry is shown, the
                // step is reported finished instead.
                if (num < 3 && num != MBattleMain._instance.defendCardData[MBattleMain._instance.curRound].Count)
                {
                    MBattleMain._instance.curDfdCardObj.Data = MBattleMain._instance.defendCardData[MBattleMain._instance.curRound][num];
                    MBattleMain._instance.InitCardAction(MBattleMain._instance.curDfdCardObj, 3);
                    MBattleMain._instance.curDfdCardObj.transform.localPosition = MBattleMain._instance.dfdPos[MBattleMain._instance.curRound][num];
                    MBattleMain._instance.defendHeroList[MBattleMain._instance.curRound].Add(MBattleMain._instance.curDfdCardObj);
                    MBattleMain._instance.curDfdCardObj.mState = StateBase.State.ShowCard;
                }
                else
                {
                    MBattleMain._instance.injureIsSuccess = true;
                }
            }
            else
            {
                // The attacking side follows the same steps with its own lists and atkPos, also
                // filling the object held in curDfdCardObj.
                int num = MBattleMain._instance.attackHeroList[MBattleMain._instance.curRound].Count;

                if (num < 3 && num != MBattleMain._instance.attackCardData[MBattleMain._instance.curRound].Count)
                {
                    MBattleMain._instance.curDfdCardObj.Data = MBattleMain._instance.attackCardData[MBattleMain._instance.curRound][num];
                    MBattleMain._instance.InitCardAction(MBattleMain._instance.curDfdCardObj, 3);
                    MBattleMain._instance.curDfdCardObj.transform.localPosition = MBattleMain._instance.atkPos[MBattleMain._instance.curRound][num];
                    MBattleMain._instance.attackHeroList[MBattleMain._instance.curRound].Add(MBattleMain._instance.curDfdCardObj);
                    MBattleMain._instance.curDfdCardObj.mState = StateBase.State.ShowCard;
                }
                else
                {
                    MBattleMain._instance.injureIsSuccess = true;
                }
            }
        }
    }
}
