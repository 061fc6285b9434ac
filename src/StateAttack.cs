/*
 * State for a card's attack. On Enter it picks one of four animations, depending on whether the
 * card dies in this exchange and whether it is a defender, and puts the target into Injure.
 * AnimationEnd grants 10 vigour, whichever side attacked. If the attacker died, it also stops and
 * hides the card and removes it and its data from the current round's lane.
 */
using UnityEngine;

public class StateAttack : StateBase
{
    private bool isDead;
    public StateAttack(CardControl control)
    {
        this.m_type = State.Attack;
        this.m_control = control;
    }

    public override void Enter()
    {
        isDead = false;
        // During a sneak attack GetIsDead is not consulted, so the attacker never dies.
        if (!MBattleMain._instance.isSneakAttack)
            isDead = MBattleMain._instance.GetIsDead(GetCard());
        if (isDead)
        {
            if (!GetCard().Data.is_Def)
            {
                GetCard().SetAnimatorState("gjsw1");
            }
            else
            {
                GetCard().SetAnimatorState("gjsw2");
            }
        }
        else
        {
            if (!GetCard().Data.is_Def)
            {
                GetCard().SetAnimatorState("ptgj1");
            }
            else
            {
                GetCard().SetAnimatorState("ptgj2");
            }

        }
        // The target enters Injure as the attack starts, not when the attack animation ends.
        GetCard().mCardControl.Target.mState = State.Injure;//受伤
    }



    public override void Exit()
    {
    }

    public override void UpdateMain(float dt)
    {
    }

    public override void AnimationEnd()
    {
        MBattleMain._instance.OwnVigour += 10;

        if (isDead)
        {
            GetCard().mState = State.Stop;



            int curRound = MBattleMain._instance.curRound;
            GetCard().gameObject.SetActive(false);
            // Defenders are removed from the defend lists and attackers from the attack lists,
            // both at index curRound.
            if (!GetCard().Data.is_Def)
            {
                // The Contains check skips a card that is no longer in the lane, so it is not
                // removed twice.
                if (MBattleMain._instance.attackHeroList[curRound].Contains(GetCard()))
                {
                    MBattleMain._instance.attackHeroList[curRound].Remove(GetCard());
                    MBattleMain._instance.attackCardData[curRound].Remove(GetCard().Data);
                }

            }
            else
            {
                if (MBattleMain._instance.defendHeroList[curRound].Contains(GetCard()))
                {
                    MBattleMain._instance.defendHeroList[curRound].Remove(GetCard());
                    MBattleMain._instance.defendCardData[curRound].Remove(GetCard().Data);
                }
            }

        }
    }
}
