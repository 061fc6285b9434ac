/*
 * Hero portrait cell. UpdateHero sets the grade frame, the portrait and, when that sprite exists,
 * the five-element sprite. It shows the level label only for a positive level, and does nothing
 * when the hero root or the data is missing.
 */
using UnityEngine;

public class Victory_HERO : MonoBehaviour {

    public Transform Hero;
    public UILabel Common_Level;
    public UISprite Hero_Kuang;
    public UISprite Hero_Five_element;
    public UISprite Hero_Icon;
         
    public void UpdateHero(CsvData csv, int lv, bool IsUpdateStar=true)
    {
        if (Hero == null || csv == null)
        {
            return;
        }
        
        if (Hero_Five_element!=null)
        {
            Hero_Five_element.spriteName = Helper.GetHeroFiveElement(csv.five_element);
        }

        Hero_Kuang.spriteName = "card_frame_" + csv.grade;
        Hero_Icon.spriteName = csv.portrait;

        if (Common_Level != null)
        {
            if (lv > 0)
            {
                Common_Level.gameObject.SetActive(true);
                // Level 12 shows as Lv:12.
                Common_Level.text = "Lv:" + lv + string.Empty;
            }
            else
            {
                Common_Level.gameObject.SetActive(false);
            }     
        }

    }
}
