/*
 * Display part shared by battle cards. It fills in the picture and backgrounds from card data,
 * maps a grade to a frame sprite name, and can move the card to the last sibling slot and later
 * return it to the slot saved in Awake.
 */
using UnityEngine;
using System.Collections.Generic;

public class CardUI : MonoBehaviour {

	public bool Is_Def;
	public GameObject Obj;
	public UILabel Hp;
	public UITexture Hero;
	public UISprite Sx;
	public UITexture Bg;
	public UISprite SjBg;
	public UILabel PlayerName;
	public UILabel[] HeroNum;

	public GameObject HeadBg;

	public UISprite[] mStars;

	public Transform mBattleHero;

	public StandbyHero mStandbyHero;

	public UIPanel mPanel;

	public int Depth;

	List<int> ListDepth;

	void Awake () {
		Depth = transform.GetSiblingIndex();
	}

	/// <summary>
	/// Grades 1 to 5 map to white, green, blue, purple and orange; any other value gives card_all.
	/// </summary>
	public static string GetQuality ( int type ) {
		if ( type == 1 ) {
			return "card_white";
		} else if ( type == 2 ) {
			return "card_green";
		} else if ( type == 3 ) {
			return "card_blue";
		} else if ( type == 4 ) {
			return "card_purple";
		} else if ( type == 5 ) {
			return "card_orange";
		} else {
			return "card_all";
		}
	}

	public void UpdateInfo ( int init_potency , CardAction d  ) {
		UpdateInfo( init_potency , d.Data );
	}
	public void UpdateInfo ( int init_potency , CardData d  ) {

		Debug.Log("UpdateInfo:" + d.hero.card);
		// The picture is set at 204 by 204.
		BaseUI.UpdateCard( d.hero.card , Hero, new Vector3 ( 204, 204 , 0 ) );

		Bg.gameObject.SetActive( true );
		if ( SjBg != null )
			SjBg.gameObject.SetActive( true );
	}

	public void SetDepth() {
		transform.SetAsLastSibling();
	}

	public void ResetDepth () {
		transform.SetSiblingIndex( Depth );
	}
}
