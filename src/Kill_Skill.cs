/*
 * Plays the kill-skill animation between an attacking and a defending card and sends its end
 * events back to BattleMain's current card.
 */
using UnityEngine;

public class Kill_Skill : MonoBehaviour {

	public Animator mAnimator;

	public CardUI mAtk;

	public CardUI mDef;

	public GameObject mSprite;

	public void SetAnimatorState ( string aniname ) {
		if ( !mAnimator.enabled  ) {
			return;
		}
		mAnimator.speed = 1f * BattleMain.PlaySpeed;
		Debug.Log(" mAnimator.speed" + mAnimator.speed );
		mAnimator.CrossFade (aniname, 0, 0 , 0);
	}

	public void AnimationEnd () {
		BattleMain.Instance.currentObj.AnimationEnd();
	}

	/// <summary>
	/// Stop is played before the Animator is disabled, because SetAnimatorState returns early once
	/// it is off. After that, the current card stops acting and both cards are hidden.
	/// </summary>
	public void AnimationEnd2 () {
		mSprite.gameObject.SetActive( false );
		SetAnimatorState( "Stop" );
		mAnimator.enabled = false;
		Debug.LogWarning("IsAction" +  BattleMain.Instance.currentObj.name);
		BattleMain.Instance.currentObj.IsAction = false;
		Debug.LogWarning("IsAction" + BattleMain.Instance.currentObj.IsAction);
		BattleMain.Instance.AddJLock();
		mAtk.gameObject.SetActive( false );
		mDef.gameObject.SetActive( false );
	}
}
