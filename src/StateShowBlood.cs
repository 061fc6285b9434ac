/*
 * On entry, applies damage to the card unless isSneak is set, then an extra hit while the target
 * has hasXuanwuBuff charges, and finishes at once through AnimationEnd.
 */
using UnityEngine;

public class StateShowBlood : StateBase
{
    public StateShowBlood(CardControl control)
    {
        m_type = State.ShowBlood;
        m_control = control;
    }

    public override void Enter()
    {
        if (!GetCard().isSneak)
        {
            MBattleMain._instance.SubtractHP(GetCard());
        }

        if (GetCard().mCardControl.Target.hasXuanwuBuff >0 && GetCard().Data.Hp>0)
        {
            // The extra hit is curDps times XuanwuSkill, capped at Hp minus 1 so it stays below
            // current Hp. For example, Hp 50 and a value of 80 becomes 49. Each entry uses one
            // charge.
            int xuanwuNum =(int) (GetCard().curDps * MBattleMain._instance.XuanwuSkill);
            if (xuanwuNum >= GetCard().Data.Hp)
            {
                xuanwuNum =GetCard().Data.Hp-1;;
            }
            MBattleMain._instance.SubtractHP(GetCard(), xuanwuNum, 0.5f);
            GetCard().mCardControl.Target.hasXuanwuBuff--;
        }

        GetCard().AnimationEnd();
    }

    public override void AnimationEnd()
    {

    }
}
