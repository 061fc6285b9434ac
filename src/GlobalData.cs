/*
 * Keeps the program's shared state in static fields: configuration tables in Hashtables, lists of
 * typed records, and a few single values. Properties such as factionConfig read the entry stored
 * under the string key "1" of their table, so those tables must be filled before the properties
 * are read. SFSObjToArr turns a SmartFoxServer object whose keys each map to a typed array into an
 * array of per-index row objects. Start is empty, and the static fields are initialized whether or
 * not the component is placed in a scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Sfs2X.Entities.Data;
using Sfs2X;
using Sfs2X.Entities;

public class GlobalData : MonoBehaviour {
    //用户帮派
    public static UserFaction myUserFaction;
    /// <summary>
    /// Starts null, and nothing in this class sets it, so readers must handle null.
    /// </summary>
    public static Server curServer=null;
    public static List<string> noticeMsgList = new List<string>();
    //技能列表
    public static Hashtable SetSkilList = new Hashtable();
    public static Hashtable WxSkilList = new Hashtable();
    public static Hashtable CottageSkillList = new Hashtable();
    public static Hashtable ItemList = new Hashtable();
    public static Hashtable BuildingList = new Hashtable();
    public static Hashtable BuildingSpaceList = new Hashtable();
    public static Hashtable LevelList = new Hashtable();
    public static Hashtable HireList = new Hashtable();
    public static Hashtable BattleList = new Hashtable();
    public static Hashtable PvpList = new Hashtable();
    public static Hashtable starLevelList = new Hashtable();
    public static Hashtable equipmentList = new Hashtable();
    public static Hashtable equipStarLevelList = new Hashtable();
    public static Hashtable noticeList = new Hashtable();
    public static Hashtable slotMachineList = new Hashtable();
    public static Hashtable BirthList = new Hashtable();
    public static Hashtable missionList = new Hashtable();
    public static Hashtable giftList = new Hashtable();
    public static Hashtable luckyValueList = new Hashtable();
    public static Hashtable factionLevelList = new Hashtable();
    public static Hashtable factionConfigList = new Hashtable();
    public static Hashtable baiJiangConfigList = new Hashtable();
    public static Hashtable attributeChangeConfigList = new Hashtable();
    //异状记事
    public static Hashtable swornconfig = new Hashtable();
    public static Hashtable worldconfig = new Hashtable();
    public static Hashtable activeinfo = new Hashtable();
    public static Hashtable timinggiftList = new Hashtable();
    /// <summary>
    /// These lists start empty rather than null, so code can add to them or iterate over them
    /// before any data arrives.
    /// </summary>
    public static List<UserHero> UserHeroList = new List<UserHero>();

    public static List<UserCottage> UserCottageList = new List<UserCottage>();

    /// <summary>
    /// userInfo, ycls and myUserFaction have no initializers and therefore start null.
    /// </summary>
    public static UserInfo userInfo;

    public static List<UserBag> userBagList = new List<UserBag>();

    public static List<UserHire> userHireList = new List<UserHire>();

    public static List<UserPve> userPveList = new List<UserPve>();

    public static List<UserPvp> userPvpList = new List<UserPvp>();

    public static List<UserEquipment> userEquipmentList = new List<UserEquipment>();

    public static List<UserMsg> userMsgList = new List<UserMsg>();
    //图鉴
    public static List<UserTujian> userTujianList = new List<UserTujian>();

    public static List<PreferItem> ShopList = new List<PreferItem>();

	public static List<UserMission> userMissionList = new List<UserMission>();

    public static List<UserGift> userGiftList = new List<UserGift>();

    public static int friendsCount = 0;

    public static Hashtable csvTable = new Hashtable();

    public static List<PvePlot> PvePlotTable = new List<PvePlot>();

    public static List<Pve> PveTable = new List<Pve>();

    public static Hashtable viplevelList = new Hashtable();

    public static List<Pay> PaylList = new List<Pay>();

    public static List<BattleConfig> BattleConfigList = new List<BattleConfig>();

    public static List<PvpReward> pvpRewardList = new List<PvpReward>();

    public static List<Announcement> AnnouncementList = new List<Announcement>();

    public static List<BuyNum> BuyNumList = new List<BuyNum>();

    public static List<WorshipReward> WorshipRewardList = new List<WorshipReward>();

    public static UserYcls ycls;

    public static Hashtable totemList = new Hashtable();

    public static List<UserFactionTotem> userFactionTotemList = new List<UserFactionTotem>();

    public static Hashtable yclsList = new Hashtable();

    public static Hashtable privilegeList = new Hashtable();

    public static Hashtable gameConfigList = new Hashtable();

    public static Hashtable EnvoyList = new Hashtable();

    public static Hashtable CacheData = new Hashtable();

    public static Dictionary<string, string[]> localizationDict = new Dictionary<string, string[]>();

    public static int time_diff = 0;

    public static int sync_time = 0;

    /// <summary>
    /// Looks up the string key "1", not the integer 1. A Hashtable treats these as different keys,
    /// so an entry stored under 1 would give null. The as cast also returns null, instead of
    /// throwing, when the key is absent or holds another type.
    /// </summary>
    public static FactionConfig factionConfig
    {
        get
        {
            return factionConfigList["1"] as FactionConfig;
        }
    }

    /// <summary>
    /// Uses the same lookup pattern as factionConfig, against baiJiangConfigList. The four
    /// properties below repeat it for their own tables.
    /// </summary>
    public static BaiJiangConfig baiJiangConfig
    {
        get
        {
            return baiJiangConfigList["1"] as BaiJiangConfig;
        }
    }

    public static SwornConfig swornConfig
    {
        get
        {
            return swornconfig["1"] as SwornConfig;
        }
    }

    public static WorldConfig worldConfig
    {
        get
        {
            return worldconfig["1"] as WorldConfig;
        }
    }

    public static AttributeChangeConfig attributeChangeConfig
    {
        get
        {
            return attributeChangeConfigList["1"] as AttributeChangeConfig;
        }
    }

    public static TimingGift timingGift
    {
        get
        {
            return timinggiftList["1"] as TimingGift;
        }
    }


	/// <summary>
	/// Empty, because the class has no per-instance behaviour.
	/// </summary>
	void Start ()
    {
	
	}

    /// <summary>
    /// Converts a column-shaped object, where each key holds one typed array, into rows. For
    /// {id:[5,7], name:["a","b"]} it returns [{id:5,name:"a"},{id:7,name:"b"}]. A null input
    /// returns an empty array rather than null.
    /// </summary>
    public static ISFSArray SFSObjToArr(ISFSObject msg_array)
    {
        ISFSArray list = SFSArray.NewInstance();

        if (msg_array == null)
        {
            return list;
        }

        //获取列表主要内容字段值的个数，根据这个字段来确定循环次数
        int count = 0;
        // The row count comes from the first key, in GetKeys order, whose value is a supported
        // primitive array with at least one element. Zero-length arrays leave count at 0 and the
        // scan moves on, and keys of other types do not change it.
        foreach (string key in msg_array.GetKeys())
        {
            SFSDataType type = (SFSDataType)msg_array.GetData(key).Type;
            if (type == SFSDataType.INT_ARRAY)
            {
                count = msg_array.GetIntArray(key).Length;
            }
            else if (type == SFSDataType.UTF_STRING_ARRAY)
            {
                count = msg_array.GetUtfStringArray(key).Length;
            }
            else if (type == SFSDataType.FLOAT_ARRAY)
            {
                count = msg_array.GetFloatArray(key).Length;
            }
            else if (type == SFSDataType.DOUBLE_ARRAY)
            {
                count = msg_array.GetDoubleArray(key).Length;
            }
            else if (type == SFSDataType.SHORT_ARRAY)
            {
                count = msg_array.GetShortArray(key).Length;
            }
            else if (type == SFSDataType.LONG_ARRAY)
            {
                count = msg_array.GetLongArray(key).Length;
            }
            else if (type == SFSDataType.BOOL_ARRAY)
            {
                count = msg_array.GetBoolArray(key).Length;
            }


            // Breaking here fixes count to the length of that first non-empty array. If every
            // supported array is empty, or none exist, count stays 0 and the result is empty.
            if (count > 0)
            {
                break;
            }
        }

        // Every supported array must have at least count elements, because index i is read from
        // each one. A shorter array makes the array index throw.
        for (int i = 0; i < count; i++)
        {
            ISFSObject item = SFSObject.NewInstance();
            foreach (string key in msg_array.GetKeys())
            {
                // The type is read again for each key in each row. Values outside these seven
                // array types, such as single ints or nested objects, are left out of every row.
                SFSDataType type = (SFSDataType)msg_array.GetData(key).Type;
                if (type == SFSDataType.INT_ARRAY)
                {
                    item.PutInt(key, msg_array.GetIntArray(key)[i]);
                }
                else if (type == SFSDataType.UTF_STRING_ARRAY)
                {
                    item.PutUtfString(key, msg_array.GetUtfStringArray(key)[i]);
                }
                else if (type == SFSDataType.FLOAT_ARRAY)
                {
                    item.PutFloat(key, msg_array.GetFloatArray(key)[i]);
                }
                else if (type == SFSDataType.DOUBLE_ARRAY)
                {
                    item.PutDouble(key, msg_array.GetDoubleArray(key)[i]);
                }
                else if (type == SFSDataType.SHORT_ARRAY)
                {
                    item.PutShort(key, msg_array.GetShortArray(key)[i]);
                }
                else if (type == SFSDataType.LONG_ARRAY)
                {
                    item.PutLong(key, msg_array.GetLongArray(key)[i]);
                }
                else if (type == SFSDataType.BOOL_ARRAY)
                {
                    item.PutBool(key, msg_array.GetBoolArray(key)[i]);
                }
            }
            // Rows are appended in index order, so row i pairs the i-th element of each column.
            list.AddSFSObject(item);
        }

        return list;
    }
}
