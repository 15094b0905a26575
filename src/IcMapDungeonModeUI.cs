/*
 * Shows one difficulty entry of a dungeon, with the difficulty set in the inspector as m_index. It
 * shows the remaining-challenge text and a 0–3 star rating from the main role's records for that
 * map setting. It switches between the open and closed objects depending on whether the next-lower
 * difficulty has at least one star. Indices outside normal+1 to hard are never switched.
 */
using UnityEngine;
public class IcMapDungeonModeUI : MonoBehaviour {

    [SerializeField]
    private UILabel m_tiaoZhanCount;

    private int m_dungeonId;

    private const string FULL_STAR = "icon_001";

    private const string EMPTY_STAR = "icon_002";
    
    [SerializeField]
    private GameObject m_modeOpenObj;

    [SerializeField]
    private GameObject m_modeCloseObj;

    [SerializeField]
    private UISprite[] m_stars = new UISprite[3];

    /// <summary>
    /// Used as the eDungeonDifficulty for this entry; with -1 no setting is found and the open and
    /// closed objects are left as they are.
    /// </summary>
    [SerializeField]
    private int m_index = -1;
	// Use this for initialization
	void Start () 
    {
        m_dungeonId = IcCommonUIManager.Instance.DungeonId;
        UpdateModeInfo();
        if (iSExistPreviousMap())
        {
            SetOpen(true);
        }
        else
        {
            SetOpen(false);
        }
	}

    private string TiaoZhanCount
    {
        set
        {
            if (m_tiaoZhanCount != null)
            {
                m_tiaoZhanCount.text = value;
            }
        }

    }
    
    private void UpdateModeInfo()
    {
        int map_mode_score = 0;
        IcMapSetting setting = CGameWorld.GetSceneManager().GetMapSetting(m_dungeonId, (eDungeonDifficulty)m_index);
		if (setting != null)
		{
			// A limitNum of 0 shows the no-limit text instead of the count.
			if (setting.limitNum == 0)
			{
				TiaoZhanCount = Language.Get("Dungeon_NoneLimit");
			}
			else
			{
				// The text is filled with the role's count for this setting's id and the setting's
				// limitNum.
				TiaoZhanCount = string.Format(Language.Get("Dungeon_TiaoZhanCount"), CGameWorld.MainRole().GetGuanNum((short)setting.id), setting.limitNum);
			}

			map_mode_score = CGameWorld.MainRole().GetGuanStar((short)setting.id);
			UpdateStar(map_mode_score);
		}
		   
    }

    void UpdateStar(int score)
    {
        // A score outside 0 to 3 leaves the star sprites unchanged; for example, 1 gives one full
        // star and two empty ones.
        if (score < 0 || score > 3)
        {
            return;
        }

        for (int i = 0; i < score; i++)
        {
            m_stars[i].spriteName = FULL_STAR;
        }
        for (int j = score; j < 3; j++)
        {
            m_stars[j].spriteName = EMPTY_STAR;
        }
    }

    bool iSExistPreviousMap()
    {
        // Only difficulties above normal and up to hard have a lower difficulty to check; any
        // other index returns false.
        if (m_index < (int)eDungeonDifficulty.normal+1 || m_index > (int)eDungeonDifficulty.hard)
        {
            return false;
        }
        IcMapSetting previousSetting = CGameWorld.GetSceneManager().GetMapSetting(m_dungeonId, (eDungeonDifficulty)((int)m_index - 1));
        if (previousSetting != null)
        {
            // A single star on the lower difficulty is enough to open this one.
            int pre_map_mode_score = CGameWorld.MainRole().GetGuanStar((short)previousSetting.id);
            if (pre_map_mode_score > 0)
            {
                return true;
            }
        }
        return false;
    }

    void SetOpen(bool isOpen)
    {
        // Same range as iSExistPreviousMap, so the normal entry never switches its open and closed
        // objects.
        if (m_index < (int)eDungeonDifficulty.normal + 1 || m_index > (int)eDungeonDifficulty.hard)
        {
            return;
        }
        if (m_modeOpenObj != null && m_modeCloseObj != null)
        {
            m_modeOpenObj.SetActive(isOpen);
            m_modeCloseObj.SetActive(!isOpen);
        }
    }
}
