/*
 * Plays a card's hit reaction in the Def state and applies the damage in AnimationEnd. There, dps
 * is added to Hp and the change is shown. A card whose Hp falls to zero or below hides its HP bar
 * and goes to Death instead of Standby.
 */
using UnityEngine;

public class CardShouJi : CardState
{
    public CardShouJi(Control parent) :  base(1)
    {
        m_type = (int)State.Def;
        m_parent = parent;
    }

    public override void Enter()
    {
        GetCard().SetDepth();
        GetCard().SetAnimatorState("Shouji");
    }

    public override void Exit()
    {
        Debug.Log(GetCard().name + ":ExitShouJi");
    }

    public override void UpdateMain(float dt)
    {

    }

    public override int CheckTransitions()
    {
        return (int)State.Def;
    }

    public override void AnimationEnd()
    {
        Debug.Log("Shouji:" + GetCard().Data.id + ",,," + ((State)GetCard().mState));
        GetCard().mState = (int)State.Standby;
        // dps is added, not subtracted. For example, Hp 200 with dps -50 gives 150; with dps -250
        // it gives -50, and the card dies.
        int HP = GetCard().Data.Hp + GetCard().Data.dps;
        GetCard().Data.Hp = HP;
        BattleMain.Instance.ShowHP(GetCard(), GetCard().Data.dps, 0);
        Debug.Log("Hp" + HP);
        if (HP <= 0)
        {
            GetCard().Hp.gameObject.SetActive(false);
            GetCard().mState = (int)State.Death;
        }
        GetCard().ResetDepth();
        BattleMain.Instance.AddJLock();
    }
}
