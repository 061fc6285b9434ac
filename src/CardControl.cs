/*
 * Wraps one card's action object in a state machine. The constructor registers fifteen states with
 * Standby as the default. UpdateMain then drives the machine each frame, or resets it to Standby
 * while no card is attached.
 */
using UnityEngine;

public class CardControl : StateControl
{
    public StateMachine m_machine;

    public CardControl(MCardAction d = null)
    {
        if (d != null)
            SetCard(d);

        // Each state below is built with this control, so they all act on the card held in m_card.
        m_machine = StateMachine.GetInstance(this);

        StateStandby idleState = new StateStandby(this);
        m_machine.AddState(idleState);
        m_machine.AddState(new StateStop(this));
        m_machine.AddState(new StateAttack(this));
        m_machine.AddState(new StateInjure(this));
        m_machine.AddState(new StateMove(this));
        m_machine.AddState(new StateDeath(this));
        m_machine.AddState(new StateBuildSkill(this));
        m_machine.AddState(new StateSkill(this));
        m_machine.AddState(new StateChangeBig(this));
        m_machine.AddState(new StateShowBlood(this));
        m_machine.AddState(new StateShowCard(this));
        m_machine.AddState(new StateSkillMove(this));
        m_machine.AddState(new StateSkillChangeBig(this));
        m_machine.AddState(new StateSkillDeath(this));
        m_machine.AddState(new StateSkillShowCard(this));
        // Reset exits any current state, runs Init on every registered state and enters the
        // default state, so the default must be set before Reset is called.
        m_machine.SetDefaultState(idleState);
        m_machine.Reset();
    }

    /// Central function to update new state
    public virtual void UpdateMain(float dt)
    {

        // With no card attached, the machine is reset every frame instead of updated, so Standby
        // is re-entered each time.
        if (m_card == null) 
        {
            m_machine.Reset();
            return;
        }
        
        m_machine.UpdateMachine(dt);
    }

    public void SetCard(MCardAction data)
    {
        m_card = data;
    }
}
