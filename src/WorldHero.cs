/*
 * Draws a hero card from its config row: element icon, quality frame, portrait and star count.
 */
using UnityEngine;

public class WorldHero : MonoBehaviour
{

    public UISprite mElement;
    public UITexture mFrame;
    public UITexture mPortrait;
    public UITexture mBg;
    public UISprite[] mStar;


    public void UpdateHero(CsvData hero)
    {
        mElement.spriteName = BaseUI.getfive_element(hero.five_element);

        mFrame.mainTexture = Resources.Load("Card/" + TileAnimation.GetQuality(hero)) as Texture;
        mPortrait.mainTexture = Resources.Load("Card/" + hero.card) as Texture;

        // Exactly five stars are handled, so mStar needs at least five entries; grade 3 lights
        // stars 0 to 2 and hides stars 3 and 4.
        for (int i = 0; i < 5; i++)
		{
			if (i < hero.grade)
			{
				mStar[i].gameObject.SetActive(true);
			}
			else
			{
                mStar[i].gameObject.SetActive(false);
			}
            
		}
    }


}
