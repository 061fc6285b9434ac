/*
 * Shows a waiting hero's card: a picture loaded from Resources under Card/, a new material copy on
 * each call, a frame and star label taken from the grade, and an element icon.
 */
using UnityEngine;

public class StandbyHero : MonoBehaviour {

	public UITexture mCard;

	public UISprite mCardBg;

	public UILabel mStarNum;

	public UISprite mElement;

	public Material mMaterial;

	public void UpdateCard ( CsvData hero ){

		mCard.mainTexture = Resources.Load ( "Card/" + hero.card ) as Texture;
		mCard.material = Instantiate( mMaterial ) as Material;

		mCardBg.spriteName = GetQuality( hero.grade );

		mStarNum.text = hero.grade + string.Empty;

		mElement.spriteName = Helper.GetHeroFiveElement ( hero.five_element );
	}

	/// <summary>
	/// Grades 1 to 5 map to the white through orange standby frames; other values give standby_all.
	/// </summary>
	public static string GetQuality ( int type ) {
		if ( type == 1 ) {
			return "standby_white";
		} else if ( type == 2 ) {
			return "standby_green";
		} else if ( type == 3 ) {
			return "standby_blue";
		} else if ( type == 4 ) {
			return "standby_purple";
		} else if ( type == 5 ) {
			return "standby_orange";
		} else {
			return "standby_all";
		}
	}
}
