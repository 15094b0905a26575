/*
 * Describes one map's configuration: type and subtype, linked dungeon, a bit mask of state
 * attributes, scene paths, rewards and entry limits. GetName and GetMapDesc look up localized text
 * by id on every call. Only when that text differs from the last value seen do they rebuild
 * derived views: a trimmed name and the description split into parts. trimName and SplitDesc
 * return those cached views, so they stay null until the matching getter has run. The Is*
 * predicates classify the map from mapType, subType and the stateAttr bits.
 */
using System;
using System.Collections.Generic;

public class IcMapSetting
{
    public int id = 0;
    private string name = null;
    private string oldName = null;
    private string mTrimName = null;
    public eMapType mapType;
    public eMapTypeSub subType;
    public int dungeonId = 0;
    public eDungeonDifficulty dungeonDifficulty;
    public Int64 stateAttr;
    public string display;
    public int weather = 0;
    public string path = null; //场景文件存放的路径
    public string streamedPath = null; //实际场景文件需要streamed的文件
    public string fileName = null;
    public string sceneMusic;	//场景音乐类型
    public int[] m_awardItemId = new int[4];
    /// <summary>
    /// Three star reward slots; as an array of class references, every element starts null until
    /// filled elsewhere.
    /// </summary>
    public stStarEvent[] m_pStarEvent = new stStarEvent[3];		//通关星奖励
    public int intoLvl = 0;
    public int recomFight = 0;
    public int exhaustion = 0;
    public int limitTime = 0;
    public int limitNum = 0;
    public int m_awardExp = 0;
    public int m_awardMoney = 0;
    public int randomTypeId = 0;    //随机类型
    public int randomCount = 0;

    public string specialTaksDesc;
    private string mapDesc = null;
    private string oldMapDesc = null;
    public bool bAccount = false;
    public int bornPointX;
    public int bornPointY;
    public float bornRotation;
    ~IcMapSetting()
    {
    }

    public string GetName()
    {
        name = Language.Get(id.ToString(), "mapName");

        // The null check makes the first call rebuild. If the lookup itself yields null, oldName
        // stays null, so later calls repeat the rebuild.
        if (oldName == null || oldName != name)
        {
            mTrimName = null;
            if (!string.IsNullOrEmpty(name))
            {
                mTrimName = name;

                // Cuts at the first of these characters (an ASCII or full-width opening bracket,
                // or either of two space characters). For example, "Forest (Hard)" hits the space
                // at index 6, giving "Forest". A name starting with one of them trims to an empty
                // string.
                char[] chars = { '(', '（', ' ', ' ' };
                int i = name.IndexOfAny(chars);
                if (i >= 0)
                {
                    mTrimName = name.Remove(i);
                }
            }

            oldName = name;
        }
        return name;
    }

    /// <summary>
    /// Reflects only the most recent GetName call; it is null before that call or when the name was
    /// empty.
    /// </summary>
    public string trimName { get { return mTrimName; } }

    public string GetMapDesc()
    {
        mapDesc = Language.Get(id.ToString(), "mapDesc");

        if (oldMapDesc == null || oldMapDesc != mapDesc)
        {
            // Cleared first so an empty description leaves SplitDesc null rather than holding
            // parts of an older text.
            mSplitDesc = null;
            if (!string.IsNullOrEmpty(mapDesc))
            {
                char[] chars = { '@' };
                // Example: "Line one@Line two" becomes two parts; text with no '@' becomes a
                // one-element array.
                mSplitDesc = mapDesc.Split(chars);
            }

            oldMapDesc = mapDesc;
        }

        return mapDesc;
    }
    string[] mSplitDesc;
    public string[] SplitDesc { get { return mSplitDesc; } }

    /************************************** 调用业务逻辑 ********************************************/
    //////////////////////////////////////////////////////////////////////////
    // 判断地图属性
    public bool IsStateAttr(Int64 v)
    {
        // True when any bit of v is also set in stateAttr. Example: v = 4 and stateAttr = 6 give 4
        // & 6 = 4, so the result is true.
        Int64 v1 = v & stateAttr;
        return v1 != 0;
    }
    // 跟据等级动态调整数值
    public bool IsDynamicLvl()
    {
        // Bit value 4 of stateAttr marks level-scaled values, and it counts only on plain
        // dungeon-type maps.
        if (this.IsStateAttr(4) &&
           mapType == eMapType.eMapType_dungeon)
        {
            return true;
        }
        return false;
    }
    // 原征副本
    public bool IsYuanZhengMap()
    {
        if (mapType == eMapType.eMapType_dungeon &&
            subType == eMapTypeSub.eMapTypeSub_YuanZheng)
        {
            return true;
        }
        return false;
    }
    public bool IsDungeonMap()
    {
        if (mapType == eMapType.eMapType_dungeon && subType == eMapTypeSub.eMapTypeSub_Normal)
        {
            return true;
        }

        return false;
    }
    // 试练场
    public bool IsShiLianMap()
    {
        if (mapType == eMapType.eMapType_dungeon &&
            subType == eMapTypeSub.eMapTypeSub_ShiLian)
        {
            return true;
        }
        return false;
    }
    // 魔王宝箱
    public bool IsMoWangBoxMap()
    {
        if (mapType == eMapType.eMapType_dungeon &&
            subType == eMapTypeSub.eMapTypeSub_Box)
        {
            return true;
        }
        return false;
    }
    public bool IsGuildMap()
    {
        if (mapType == eMapType.eMapType_dungeon &&
            subType == eMapTypeSub.eMapTypeSub_Guild)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// 技能展示
    /// </summary>
    /// <returns></returns>
    public bool IsSkillShowMap()
    {
        if (mapType == eMapType.eMapType_dungeon &&
            subType == eMapTypeSub.eMapTypeSub_SkillShow)
        {
            return true;
        }
        return false;
    }
    //是否為支線任務地圖
    public bool IsTaskMap()
    {
        // Unlike the other predicates, this one checks the team dungeon map type.
        if ((mapType == eMapType.eMapType_dungeon_team) && (subType == eMapTypeSub.eMapTypeSub_FuMuo))
        {
            return true;
        }
        return false;
    }
    public bool IsChallengeMap()
    {
        if (mapType == eMapType.eMapType_dungeon &&
            subType == eMapTypeSub.eMapTypeSub_Challenge)
        {
            return true;
        }
        return false;
    }
    public int dynamicLvlDiff;


}
