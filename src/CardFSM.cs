/*
 * Small finite-state machine for battle cards. Control links a CardAction to its rival cards.
 * CardAIControl builds a CardMachine, registers eight states with itself as their parent, makes
 * standby the default and resets the machine. Each UpdateMachine call asks the current state for a
 * goal id through CheckTransitions, switches when that id differs from the state's m_type, and
 * then updates the state.
 */
using UnityEngine;
using System.Collections.Generic;



public class AIControl : Control{
	
	protected AIControl ( CardAction obj = null ) {
		m_type=(int)Control.ActionType.CONTROLTYPE_AI;
	}

	public virtual void UpdatePerceptions(float dt){
	}

	public virtual void UpdateMain(float dt){

	}
}

public class CardAIControl : AIControl {

	public CardMachine m_machine;

	public CardAIControl( CardAction d = null ) : base ( null ) {
		if ( d != null ) {
			// SetCard links both ways: the control points at the card and the card's m_control
			// points back.
			SetCard ( d );
			Debug.Log("CardAIControl:" + d.name );
		}
		d.mCardAIControl = this;
		m_machine = new CardMachine( 1, this );

		CardStandby atkCard = new CardStandby( this );
		m_machine.AddState( atkCard );
		m_machine.AddState( new CardStop( this ) );
		m_machine.AddState( new CardAttack( this ) );
		m_machine.AddState( new CardShouJi( this ) );
		m_machine.AddState( new CardMove( this ) );
		m_machine.AddState( new CardDeath( this ) );
		m_machine.AddState( new CardKillSkill( this ) );
		m_machine.AddState( new CardSkill( this ) );
		// Reset inits every state and enters standby, so a current state exists before any
		// SetGoalID call.
		m_machine.SetDefaultState ( atkCard );
		m_machine.Reset();
	
	}

	public virtual void UpdateMain (float dt) {
		// Without a card, the machine is reset each frame instead of being updated.
		if(m_card == null) {
			m_machine.Reset();
			return;
		}

		m_machine.UpdateMachine( dt );
	}

	public virtual void UpdatePerceptions ( float dt) {
		
	}

	public virtual  void Init () {
	}

}

public class CardMachine : CardState {
	/// <summary>
	/// The base receives a null parent, so m_parent is assigned afterwards from the argument.
	/// </summary>
	public CardMachine ( int type = 1, Control parent = null ) : base ( 1 , null ) {
		m_states = new List<CardState>();
		m_currentState = null;
		m_defaultState = null;
		m_goalState = null;
		m_parent=parent;
	}
	
	public virtual void UpdateMachine (float dt) {
		if ( m_states.Count == 0 ) {
			return;
		}
		if ( m_currentState == null ) {
			m_currentState = m_defaultState;
		}
		
		if ( m_currentState == null ) {
			return;
		}
		int currentID = m_currentState.m_type;
		// The base CheckTransitions returns 0, which is the value of State.Stop.
		m_goalID = m_currentState.CheckTransitions();
		if ( m_goalID != currentID ) {
			SetGoalID ( m_goalID );
		}
		
		m_currentState.UpdateMain ( dt );
	}
	
	public virtual void AddState (CardState state) {
		m_states.Add ( state );
	}
	
	public virtual void SetDefaultState (CardState state) {
		m_defaultState = state;
	}
	
	/// <summary>
	/// Needs a current state, which Reset or a first UpdateMachine supplies. An unknown id is only
	/// logged; otherwise the old state exits, the card's mStateInfo takes the id as a State, and
	/// the new state enters.
	/// </summary>
	public void SetGoalID(int goal) {
		int currentID = m_currentState.m_type;
		if ( currentID == goal ) {
			return;
		}
		m_goalID = goal;
		if ( TransitionState ( m_goalID ) ) {
			Debug.Log("SetGoalID:m_goalState" + m_goalState);
			m_currentState.Exit();
			m_currentState = m_goalState;
			GetCard().mStateInfo = (State)m_goalID;
			m_currentState.Enter();
		}
		else {
			Debug.Log("null" + m_goalID);
		}
	}
	
	/// <summary>
	/// Finds the first state whose m_type equals goal, stores it in m_goalState and returns true,
	/// or returns false when none matches.
	/// </summary>
	public bool TransitionState(int goal) {
		if ( m_states.Count == 0 ) {
			return false;
		}
		for (int i = 0; i < (int)m_states.Count; i++)
		{
			if ( m_states[ i ].m_type == goal ) {
				m_goalState = m_states[ i ];
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Calls Exit on the machine and then on the current state, and runs every state's Init before
	/// the default state enters.
	/// </summary>
	public void Reset() {
		Exit();
		if ( m_currentState != null ) {
			m_currentState.Exit();
		}
		
		m_currentState = m_defaultState;
		for ( int i = 0 ; i < m_states.Count ; i ++ ) {
			m_states[ i ].Init();
		}
		
		if ( m_currentState != null ) {
			m_currentState.Enter();
		}
	}
	
	public void AnimationEnd () {
		m_currentState.AnimationEnd();
	}
	
	public int GetState () {
		return m_currentState.m_type;
	}
	
	private List<CardState> m_states;
	
	private CardState m_currentState;
	
	private CardState m_defaultState;
	
	private CardState m_goalState;
	
	private int m_goalID;
	
}

public class CardState {
	public enum Type {
		FSM_MACH_NONE =0 ,
		FSM_MACH_MAINCARD,
		FSM_MACH_COUNT
	}
	
	/// <summary>
	/// Numbered in order from Stop = 0 to Kill_Skill = 7; Attack, Def and KillSkill are second
	/// names for the same values.
	/// </summary>
	public enum State {
		Stop,
		Standby,
		Move,
		GongJi,
		ShouJi,
		Death,
		Skill,
		Kill_Skill,
		Attack = GongJi, Def = ShouJi, KillSkill = Kill_Skill, // the names the card states use
	}
	
	protected CardState(int type = 1 ,Control parent = null) {
		m_type  = type;
		m_parent = parent;
	}
	
	public virtual void Enter() {
	}
	
	public virtual void Exit() {
	}
	
	public virtual void UpdateMain ( float dt ) {
		
	}
	
	public virtual void Init (){
		
	}
	
	public virtual void AnimationEnd () {}
	
	
	public virtual int CheckTransitions(){
		return 0;
	}
	
	public CardAction GetCard () {
		return m_parent.m_card;
	}
	
	public List<CardAction> GetRivalCard () {
		return m_parent.targetObj;
	}
	
	public  CardAIControl GetdAIControl () {
		return (CardAIControl)(m_parent);
	}
	
	public Control m_parent;
	
	public int m_type;
}

/// <summary>
/// Base class for card controllers: it holds the card it drives and the rival cards that states
/// read through GetRivalCard.
/// </summary>
public class Control {
	public CardAction m_card;

	List<CardAction> target;

	public List<CardAction> targetObj {
		set {
			target = value;
		}
		get {
			return target;
		}
	}
	
	public enum ActionType{
		CONTROLTYPE_NONE=0,
		CONTROLTYPE_HUMAN,
		CONTROLTYPE_AI,
	}
	
	protected int m_type;

	public virtual void UpdateMain(float dt) {
		
	}

	public virtual void Init() {
		
	}
	
	public void SetCard ( CardAction data ) {
		m_card = data;
		m_card.m_control = this;
	}
	
	protected Control () {
		m_card=null;
		m_type=(int)Control.ActionType.CONTROLTYPE_NONE;
	}
	
	protected Control ( CardAction data ) {
		m_card=data;
		m_type=(int)Control.ActionType.CONTROLTYPE_NONE;
	}
}
