/*
 * Configures one group battle with three level brackets, each paired with a map setting, and a
 * daily time window.
 */
using UnityEngine;
using System;

public class stTuanZhanInfo
{
    public Int32 iId = 0;
    public String name;
    public bool bPk = false;
    public Int32 iMaxRole = 0;
    public Int32 iBeginTime = 0;
    public Int32 iEndTime = 0;
    public Int32[] iBrithX = new Int32[2];
    public Int32[] iBrithY = new Int32[2];
    public Int32[] iMinLvl = new Int32[3];
    public Int32[] iMaxLvl = new Int32[3];
    public IcMapSetting[] mapSetting = new IcMapSetting[3];

    public Int32 GetIndex(Int32 iMyLvl)
    {
        // Returns the first bracket that contains the level, or -1. With mins {1,30,60}, maxes
        // {29,59,99} and level 45, the result is 1.
        for (Int32 i = 0; i < 3; ++i)
        {
            if (iMyLvl >= iMinLvl[i] && iMyLvl <= iMaxLvl[i])
            {
                return i;
            }
        }
        return -1;
    }

    public bool CheckInTime()
    {
        DateTime now = DateTime.Now;
        // Encodes the local time as hhmm, for example 20:30 becomes 2030, and compares it
        // inclusively.
        int num = now.Hour * 100 + now.Minute;
        if (num >= this.iBeginTime && num <= this.iEndTime)
        {
            return true;
        }
        return false;
    }
};
