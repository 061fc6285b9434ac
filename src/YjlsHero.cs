/*
 * Holds one hero card. UpdateCard stores the server object, reads its hero id, value and exchange
 * count, and looks the hero up in the CSV table. UpdateHero then redraws the background, art,
 * name, element and stars from that entry.
 */
using UnityEngine;
using Sfs2X.Entities.Data;

public class YjlsHero : MonoBehaviour {

	public UITexture mCard;
	public UITexture mCardBg;
    public UISprite mFive_element;
    public Transform mStars;
    public UILabel mName;
    public bool mIsCrit;
    public int hero_id=0;
    public int hgd = 0;
    public int exchange_times = 0;
    public CsvData hero = null;
    public ISFSObject mData;
    public void UpdateCard(int i,ISFSObject dt)
    {
            mData = dt;
            hero_id = dt.GetInt("hero_id");
            hgd = dt.GetInt("value");
            exchange_times = dt.GetInt("exchange_times");
            hero = (CsvData)GlobalData.csvTable[hero_id.ToString()];
            UpdateHero();
    }
    public void UpdateHero()
    {
            Debug.Log("hero_id:" + hero_id);
            mCardBg.mainTexture = Resources.Load("Card/" + TileAnimation.GetQuality(hero)) as Texture;
            BaseUI.UpdateCard(hero.card, mCard, new Vector3(218,218,0));
            mName.text = hero.name;
            mFive_element.spriteName = BaseUI.getfive_element(hero.five_element);
		    Vector3 d=new Vector3(-20, 13,-100);
		    BaseUI.SetHeroStarLevel(hero.grade,mStars);
		    // Each missing star shifts the star row right by 13: grade 3 gives x = -20 + 2 × 13 =
		    // 6.
		    mStars.localPosition=new Vector3(d.x+(5-hero.grade)*d.y,d.z,0);
    }

}
