/*
 * Exposes the first awakened UIManager through a static property and holds inspector-set UI
 * references; OpenSkillInfo opens the skill page by its Tags key and initializes it.
 */
using UnityEngine;

public class UIManager : MonoBehaviour
{	
    private static UIManager instance;
	
    public GameObject highGradeCardEffect;
    public Texture[] cardFrames;
    public UserInfoUI userinfoUI;
	public BottomFunctionsUI functionsUI;
	public PvpUinfoFunctionsUI PvpFunctionsUI;
	public LevelUpPage levelUpPage;
	public VipLevelUpPage vipLevelUpPage;
	

    public static UIManager Instance {
        get { return instance; }
    }

    void Awake ()
    {
        // Later copies never replace the first one.
        if (!instance) {
            instance = this;
        }
    }

    void OnDestroy ()
    {
        // Only the registered copy clears the slot.
        if (instance && instance == this) {
            instance = null;
        }
    }
	
	public static SkillUI OpenSkillInfo(int skill_id, UserHero selectedHero)
	{
		SkillUI skUI = BaseUI.OpenPage(Tags.skillUI, true) as SkillUI;
		skUI.Initialize(selectedHero, skill_id);
		
		return skUI;
	}
	
	
	public SocialPage socialPage;
}
