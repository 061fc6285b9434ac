using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the states for one card and switches among them. Only the type of a state is looked up, so
/// each state type should be added only once.
/// </summary>
public class StateMachine : StateBase
{
    private List<StateBase> m_states;
    private StateBase m_currentState;
    private StateBase m_defaultState;
    private StateBase m_goalState;
    private StateBase.State m_goalID;

    private StateMachine(CardControl control)
    {
        m_states = new List<StateBase>();
        m_currentState = null;
        m_defaultState = null;
        m_goalState = null;
        m_control = control;
    }

    public static StateMachine GetInstance(CardControl control)
    {
        StateMachine machine = new StateMachine(control);
        return machine;
    }

    public State GetState()
    {
        // Throws if no state has been entered yet, since m_currentState starts as null.
        return m_currentState.m_type;
    }

    public void AnimationEnd()
    {
        m_currentState.AnimationEnd();
    }

    public void Reset()
    {
        // Calls this machine's own Exit before it leaves the current state.
        Exit();
        if (m_currentState != null)
        {
            m_currentState.Exit();
        }
      
        // 默认状态
        m_currentState = m_defaultState;

        for (int i = 0; i < m_states.Count; ++i)
        {
            // Every state is re-initialised, not only the current one.
            m_states[i].Init();
        }

        if (m_currentState != null)
        {
            m_currentState.Enter();
        }

    }

    /// search goal state in state list
    public bool TransitionState(State goal)
    {
        // Returns the first state whose type matches, so a duplicate type is never reached.
        if (m_states.Count == 0)
        {
            return false;
        }

        for (int i = 0; i < m_states.Count; ++i)
        {
            if (m_states[i].m_type == goal)
            {
                m_goalState = m_states[i];
                return true;
            }
        }
        return false;
    }

    /// Called in main loop . check current state
    /// and update current state & change current state by input
    public virtual void UpdateMachine(float dt)
    {
        if (m_states.Count == 0)
        {
            return;
        }
        if (m_currentState == null)
        {
            m_currentState = m_defaultState;
        }

        if (m_currentState == null)
        {
            return;
        }

        // check current state con be created or destroy during update
        State newGoalID = m_currentState.m_type;

        // CheckTransitions may ask for a different state; the switch happens before UpdateMain, so
        // the new state gets its update in this same frame.
        m_goalID = m_currentState.CheckTransitions();
        if (m_goalID != newGoalID)
        {
            SetGoalID(m_goalID);

        }
        m_currentState.UpdateMain(dt);

    }

    /// Called To add subclasses of StateBase
    public virtual void AddState(StateBase state)
    {
        m_states.Add(state);
    }

    /// Called To add default state which is 
    /// stamping from all of the states when init state machine
    public virtual void SetDefaultState(StateBase state)
    {
        m_defaultState = state;
    }

    /// check from all of the states to find the goal state,
    /// then transposition.don't update new state
    /// in this function or you can get an error 
    public void SetGoalID(State goal)
    {
        // Setting the same state again does nothing, so Enter does not run twice.
        if (m_currentState.m_type == goal)
        {
            return;
        }

        m_goalID = goal;

        if (TransitionState(m_goalID))
        {
            m_currentState.Exit();
            m_currentState = m_goalState;
            Debug.Log("Enter： 进入成功");
            m_currentState.Enter();
        }
        else
        {
            // An unknown goal is only logged, and the current state stays as it is.
            Debug.Log("null" + m_goalID);
        }
    }
}
