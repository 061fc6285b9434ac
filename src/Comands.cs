/*
 * Gathers string literals into named public static fields of one class, so other code can refer to
 * a field such as Comands.Battle instead of retyping the literal. There are no methods or
 * behaviour. Each value is fixed only by its initializer, and code reading a field gets whatever
 * string the field holds at that moment.
 */
using System;

/// <summary>
/// Every field is public static and neither const nor readonly, so an assignment anywhere in the
/// program changes the string for all later readers.
/// </summary>
public class Comands
{
    public static String  payorder = "payorder";

    /// <summary>
    /// Unlike most values here, this one and the Ycls group keep capital letters. An ordinary
    /// string comparison is case sensitive, so the literal must match exactly as written.
    /// </summary>
    public static String BattleBoss = "BattleBoss";
    public static String buyworldbosstimes = "buyworldbosstimes";
    public static String getworldboss = "getworldboss";
    /// <summary>
    /// From here the field name and its value part ways: MeleeActivity holds getmelee and
    /// MeleeBattle reverses the words to battlemelee, so search for the value, not the name, when
    /// matching strings.
    /// </summary>
    public static String MeleeActivity = "getmelee";
    public static String MeleeRank = "getmeleerank";
    public static String MeleeBattle = "battlemelee";
    //异状记事
    public static String YjlsPage = "getsworn";
    public static String changesworn = "changesworn";
    public static String exchangesworn = "exchangesworn";
    public static String battlesworn = "battlesworn";
    public static String buysworntimes = "buysworntimes";
    public static String zrlook = "zrlook";

    public static String cdkey = "cdkey";
    public static String lookplayerinfo = "lookplayerinfo";

    public static String Ycls = "Ycls";
    public static String YclsRank = "YclsRank";
    public static String YclsBuff = "YclsBuff";
    public static String YclsBattle = "YclsBattle";

    public static String chatmsg = "chatmsg";
    public static String factionchatmsg = "factionchatmsg";

    public static String getfactionbattlelist = "getfactionbattlelist";
    public static String refreshfactionbattlelist = "refreshfactionbattlelist";

    public static String onlogin = "onlogin";

    public static String register = "register";
    public static String load = "load";
    public static String rename = "rename";
    public static String choose = "choose";
    public static String buy_pve_reward = "buy_pve_reward";
    public static String Turnplate = "Turnplate";
    public static String Battle = "Battle";
    public static String inherit = "inherit";
    /// <summary>
    /// The value is the short form uhs, so a text search for updateHeroSpace finds only this field.
    /// </summary>
    public static String updateHeroSpace = "uhs";
    public static String upgradeBuilding = "upgrade_building";
    public static String collectBuildingRes = "collect_building_res";
    //山庄装备技能上锁开锁
    public static String lockUnlockSzSkill = "lock_unlock_sz_skill";
    //设置山庄兴趣收集
    public static String switchBuildingSkill = "switch_building_skill";
    /// <summary>
    /// The value ends in 2, as the value of hire below does, and dropping the suffix gives a
    /// different string.
    /// </summary>
    public static String produceRes = "produceres2";

    public static String loadRobFrag = "load_rob_frag";

    public static String hire = "hire2";

    public static String hireBatch = "hire_batch";

    /// <summary>
    /// hireTest and dHire map to hire_test and d_hire, and hireBatch above maps to hire_batch; all
    /// differ from the hire2 held by hire.
    /// </summary>
    public static String hireTest = "hire_test";
    public static String dHire = "d_hire";
    public static String doujiu = "doujiu";
    public static String updateEquip = "updateequip";
    public static String transPosition = "transposition";
    public static String intensifyHero = "intensifyhero";
    public static String intensifyEquip = "intensifyequip";
    public static String resetValue = "resetvalue";
    public static String apns = "apns";

    public static String putintobag = "putintobag";

    public static String tujian = "tujian";

    public static String missionList = "missionlist";
    //优惠道具
    public static String preferentialItem = "preferential_item";

    public static String getMissionAward = "getmissionaward";
    public static String getGiftAward = "getgiftaward";

    public static String sell = "sell";
    public static String buyitem = "buy_item";
    public static String useItem = "use_item";

    /// <summary>
    /// validateRecharge holds validatepurchase, a different word from its name.
    /// </summary>
    public static String validateRecharge = "validatepurchase";

    public static String crashlog = "crashlog";

    public static String factionList = "factionlist";
    public static String createFaction = "createfaction";
    public static String getFaction = "getfaction";

    /// <summary>
    /// The value shortens the name to getfmemberlist, and factionJoinCondition below likewise
    /// stores the truncated factionjoincondi.
    /// </summary>
    public static String getFactionMemberList = "getfmemberlist";
    public static String accessSilver = "accesssilver";
    public static String factionOperation = "factionop";
    public static String leaveFaction = "leavefaction";
    public static String factionMsg = "factionmsg";
    public static String factionMsgList = "factionmsglist";
    public static String factionMsgOperation = "factionmsgop";
    public static String factionJoinCondition = "factionjoincondi";

    public static String targetfaction = "targetfaction";
    public static String targetfactionplayer = "targetfactionplayer";
    public static String battlefaction = "battlefaction";
    /// <summary>
    /// Several values here are abbreviations, such as ufn and fl, while totemList keeps a
    /// spelled-out totemlist.
    /// </summary>
    public static String updateFactionNotice = "ufn";
    public static String totemList = "totemlist";
    public static String fuling = "fl";

    public static String addfriend = "addfriend";
    public static String findfriend = "findfriend";
    public static String matchingfriend = "matchingfriend";
    public static String feedbackfriend = "feedbackfriend";
    public static String deletefriend = "deletefriend";
    public static String getfriend = "getfriend";
    public static String stealfriend = "stealfriend";

    /// <summary>
    /// This group stores underscore-separated values such as get_free_item under field names
    /// without underscores, so neither spelling can be derived from the other.
    /// </summary>
    public static String getfreeitem = "get_free_item";
    public static String getfreefrag = "get_free_frag";
    public static String getfreevipbag = "get_free_vipbag";
    public static String buyvipbag = "buy_vip_bag";

    public static String auction = "auction";
    public static String getauction = "get_auction";
    public static String slotmachine = "slotmachine";
    public static String birth = "birth";
    public static String get_birth = "get_birth";
    public static String reset_birth = "reset_birth";
    public static String getusermsg = "get_user_msg";
    public static String getworship = "getworship";
    public static String getworshiptop = "getworshiptop";
    public static String worshipbattle = "worshipbattle";

    public static String processing = "processing";
    public static String opentiminggift = "opentiminggift";
    public static String gettiminggift = "gettiminggift";

    public static String check = "check";

    public static String baiJiang = "baijiang";

    public static String attriChange = "attrichange";

    public static String heroEquipFragCompound = "hefc";

    public static String gethopehero = "gethopehero";

    public static String sethopehero = "sethopehero";

    /// <summary>
    /// stars_resolve keeps the underscore in both its name and its value, so here the field name
    /// and the literal coincide.
    /// </summary>
    public static String stars_resolve = "stars_resolve";

}
