/*
 * Drives one battle card on screen. Its CardAIControl owns a state machine that runs every frame
 * while IsAction is set, and the states use SetAnimatorState, Move and targetObjPosition.
 * Animation events call AnimationEnd, which restores the card's sibling order and passes the event
 * to the current state.
 */
using UnityEngine;

public class CardAction : CardUI {

	public CardAIControl mCardAIControl;

	public Control m_control;

	public Animator mAnimator;
	public const string Stop = "Stop";
	public const string Standby = "Standby";
	public const string GongJi = "GongJi";
	
	public const string YuanChengGongJi = "YuanChengGongJi";
	public const string FanZhuanGongJi = "FanZhuanGongJi";
	public const string SiWang = "SiWang";
	public const string Shouji = "Shouji";

	public const string Skill = "Skill";

	CardData CardData;

	/// <summary>
	/// Setting Data also redraws the card from its hp.
	/// </summary>
	public CardData Data {
		set {
			CardData = value;
			UpdateInfo( CardData.Hp , CardData );
		}
		get {
			return CardData;
		}
	}

	public Vector3 StartObjPosition;

	public Vector3 targetObjPosition;

	/// <summary>
	/// Setting this requests a switch to the state with that id; reading it returns the current
	/// state's id.
	/// </summary>
	public int mState {
		set {
			mCardAIControl.m_machine.SetGoalID( value );
		}
		get {
			return mCardAIControl.m_machine.GetState();
		}
	}

	public bool IsAction;

	public CardState.State mStateInfo = CardState.State.Standby;

	void Awake() {
		mCardAIControl = new CardAIControl( this );
		StartObjPosition = transform.localPosition;
	}

	void Update () {
		if ( IsAction ) {
			mCardAIControl.UpdateMain( 0 );
		}
	}

	public void SetAnimatorState ( string aniname ) {

		if ( mAnimator == null ) {
			mAnimator = transform.GetComponent<Animator> ();
		}

		if ( mAnimator == null || ( aniname == Stop && mAnimator.enabled == false ) ) {
			return;
		}

		SetPlayAniDepth ( aniname );
		Debug.Log("Obj" + Obj.transform.parent.name + "name" + aniname );
		// Speed follows BattleMain.PlaySpeed. CrossFade with a zero duration at normalized time 0
		// jumps straight to the start of the clip on layer 0.
		mAnimator.speed = 1f * BattleMain.PlaySpeed;

		Debug.Log(" mAnimator.speed" + mAnimator.speed );
		mAnimator.CrossFade (aniname, 0, 0 , 0);
	}

	public void SetPlayAniDepth ( string aniname ) {
		if ( aniname == Stop || aniname == Standby )
			return;
		SetDepth();
	}

	public void Move () {
		// The step size is CardConfig.Speed scaled by this frame's share of CardConfig.framerate,
		// so the speed of travel does not depend on the frame rate.
		transform.localPosition = Vector2.MoveTowards( transform.localPosition , targetObjPosition , CardConfig.Speed *( Time.deltaTime / CardConfig.framerate ) );
	}

	public void AnimationEnd () {
		Debug.Log("End");
		ResetDepth();
		mCardAIControl.m_machine.AnimationEnd();
	}
}
