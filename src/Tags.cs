/*
 * Holds the string keys that name UI pages and panels. UIManager passes Tags.skillUI to
 * BaseUI.OpenPage. Every member is a public static string with no behavior. The string value, not
 * the field name, is what reaches the consumer, and several values differ from their field names
 * in case or wording.
 */
using UnityEngine;

/// <summary>
/// Fields are neither const nor readonly, so an assignment anywhere changes the key for every later
/// reader; instances carry no state of their own.
/// </summary>
public class Tags {
	
	/// <summary>
	/// wglc 目标等  文件夹
	/// </summary>
    public static string wglc = "wglc";
	/// <summary>
	/// ycls 天书
	/// </summary>
	public static string ycls = "ycls";

	public static string activity = "Activity";
	
	public static string cdkey="Cdkey";//依次为元宝兑换界面
	public static string FeatsExchange = "FeatsExchange";//战功兑换界面
	public static string lookplayerinfo = "LookPlayerInfo";
    public static string SysTemTest = "SysTemTest";


	public static string factionchat = "FactionChat";
	public static string chatwindow = "ChatWindow";
	public static string centerPanel = "CenterPanel";
	public static string meetOtherPlayers = "MeetOtherPlayers";
	public static string gameController = "GameController";
	
	public static string Announcement = "Announcement";
	public static string mainPage = "MainPage";
	public static string skillUI = "SkillUI";
	public static string inheritPage = "InheritPage";
	public static string heroBagPage = "HeroBagPage";
	public static string tipBox = "TipBox";
	public static string szPage = "SzPage";
	/// <summary>
	/// Two numbered hero detail keys; no unnumbered heroDetailPage key exists in this class.
	/// </summary>
	public static string heroDetailPage2 = "HeroDetailPage2";
	public static string heroDetailPage3 = "HeroDetailPage3";
	public static string szDetailPage = "SzDetailPage";
	public static string pveUI = "PveUI";
	public static string pveItemUI = "PveItemUI";
	public static string lackOfFoodUI = "LackOfFoodUI";
	public static string pvpAttackItemUI = "PvpAttackItemUI";
	public static string pvpPlunderItemUI = "PvpPlunderItemUI";
	public static string pvpExchangeItemUI = "PvpExchangeItemUI";
	public static string szSkillUI = "SzSkillUI";
	public static string pvpUI = "PvpUI";
	public static string pvpTopUI = "PvpTopUI";
	public static string szInfoUI = "SzInfoUI";
	public static string robFragsPage = "RobFragsPage";
	public static string hireTestPage = "HireTestPage";
	public static string victoryUI = "VictoryUI";
	public static string addFriendUI = "AddFriendUI";
	/// <summary>
	/// Unlike most values, this one starts lowercase, matching the field name exactly.
	/// </summary>
	public static string dHirePage = "dHirePage";
	public static string heroLineUpUI = "HeroLineUpUI";
	/// <summary>
	/// The three equipment keys differ only by a trailing digit, so a one-character slip names a
	/// different page.
	/// </summary>
	public static string equipUI3 = "EquipUI3";
	public static string equipUI2 = "EquipUI2";
	public static string equipUI = "EquipUI";
	public static string heroBagInheritUI = "HeroBagInheritUI";
	public static string heroBagLineUpUI = "HeroBagLineUpUI";
	public static string heroUpgradeResult = "HeroUpgradeResult";
	public static string TurnPlateUI = "TurnPlateUI";
	public static string heroBagEquipUI = "HeroBagEquipUI";
	public static string szSkillDetail = "SzSkillDetail";
	public static string adjustLineUpUI = "AdjustLineUpUI";
	public static string heroBagIntensifyUI = "HeroBagIntensifyUI";
	public static string heroBagIntensifyEquip = "HeroBagIntensifyEquip";
	public static string playerInfoPage = "PlayerInfoPage";
	public static string background = "Background";
	public static string uiMsgPage = "UIMsgPage";
	public static string tuJianPage = "TuJianPage";
	public static string shop = "Shop";
	public static string buyInput = "BuyInput";
	public static string friendsPage = "FriendsPage";
	public static string missionPage = "MissionPage";
	/// <summary>
	/// The value adds Hire beyond the field name; UIManager's highGradeCardEffect field is a
	/// separate GameObject, unrelated to this string.
	/// </summary>
	public static string highGradeCardEffect = "HighGradeCardHireEffect";
	public static string pay = "Pay";
	/// <summary>
	/// Starts lowercase like dHirePage, so a capitalized lookup would not match.
	/// </summary>
	public static string zhenRongPage = "zhenRongPage";
	public static string vipPage = "VipPage";
	public static string levelUp = "LevelUp";
	public static string giftPage = "GiftPage";

    public static string eventPage = "EventPage";

	public static string viplevelupPage = "VipLevelUpPage";
	public static string mainUIPanel = "MainUIPanel";
	public static string receiveItemUI = "ReceiveItemUI";
	/// <summary>
	/// The value drops the UI suffix that the field name carries.
	/// </summary>
	public static string intensifyByItemUI = "IntensifyByItem";
	public static string equipmentUpgradeResult = "EquipmentUpgradeResult";
	public static string factionconversion = "FactionConversion";
	public static string factionPage = "FactionPage";
	public static string factionMemberPage = "FactionMemberPage";
	public static string factionTotemPage = "FactionTotemPage";
	/// <summary>
	/// The field name says Page but the value ends in UI.
	/// </summary>
	public static string heroBagFuLingPage = "HeroBagFuLingUI";
	public static string faction_fight_h = "Faction_fight_h";
	public static string faction_fight_g = "Faction_fight_g";

	public static string system_option = "SystemOption";
	/// <summary>
	/// The value is just CompoundHero, without the Page suffix.
	/// </summary>
	public static string compoundHeroPage = "CompoundHero";
	public static string heroBagAttributeChange = "HeroBagAttributeChange";
	public static string MeleePage = "MeleePage";
	public static string YjlsPage = "YjlsPage";

	/// <summary>
	/// Distinct from the activity key above, whose value is Activity without the Page suffix.
	/// </summary>
	public static string ActivityPage = "ActivityPage";
	public static string WorldBossPage="WorldBossPage";

	public static string WorldBossMain="WorldBossMain";

	public static string SmeltHero="SmeltHero";
	
	public static string HireBuild="HireBuild";

	/// <summary>
	/// UIManager has a socialPage field of type SocialPage; this string matches that type name.
	/// </summary>
	public static string SocialPage="SocialPage";




}
