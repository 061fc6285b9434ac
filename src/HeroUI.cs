using UnityEngine;

/// <summary>
/// One slot of the battle roster (UpdateHeroInfo.HeroUIList): portrait, element, frame and level.
/// </summary>
public class HeroUI : MonoBehaviour
{
    public UISprite mSprite;
    public UISprite mSpriteAttri;
    public UISprite mSpriteBg;
    public UILabel mLevel;
    public UISprite mLevelBg;
    public GameObject mPlane;
}
