/*
 * Holds one numbered entry's requirement and skill id, and fetches its localized name and
 * description, keyed by the id, on each call.
 */
using UnityEngine;

public class stJunXianInfo
{
    public int iId;
    public int iNeedShengWang;
    string strName;
    public string GetName()
    {        
        // Looks up the text again on every call; the field only keeps the last result.
        strName = Language.Get(iId.ToString(), "junxianName");        
        return strName;
    }
    public int iSkillId;
    string strInfo;
    public string GetInfo()
    {
        strInfo = Language.Get(iId.ToString(), "junxianDesc");
        return strInfo;
    }
    ~stJunXianInfo()
    {
    }
}
