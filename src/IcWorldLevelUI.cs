/*
 * Represents one level node on the world map. UpdateInfo fills it from the map setting for a map
 * id, choosing a boss or normal frame, the icon, the name and the earned stars, while SetLockIcon
 * swaps in the lock frame and disables the collider. Clicking an enabled node opens the map info
 * panel for the stored map id. The collider acts as the lock switch, so a locked node becomes
 * clickable again only when UpdateInfo finds a map setting.
 */
using UnityEngine;

public class IcWorldLevelUI : MonoBehaviour {

    const int MAX_STAR_COUNT = 3;
    const string NORMAL_MAP_ICON = "frame_022";
    const string BOSS_MAP_ICON = "frame_021";
    const string LOCK_MAP_ICON = "bg_010";

    /// <summary>
    /// Cached in Awake and toggled by UpdateInfo and SetLockIcon; while it is disabled the node
    /// gets no OnClick.
    /// </summary>
    BoxCollider m_collider;

    [SerializeField]
    UILabel m_lvl = null;
    [SerializeField]
    UISprite m_icon = null;

    [SerializeField]
    UISprite m_selLeftBg = null;
    [SerializeField]
    UISprite m_selRightBg = null;

    int m_mapId;

    [SerializeField]
    UISprite m_mapBg = null;

    string SCORE_MAKE = "star";
    string SCORE_LOSE = "star_f";
    [SerializeField]
    UISprite[] starSet=new UISprite[MAX_STAR_COUNT];

    void Awake()
    {
        m_collider = GetComponent<BoxCollider>();
        // Registers the star and icon atlases with the UI data manager, each only if its sprite is
        // assigned.
        if(null != starSet[0])
        {
            CGameWorld.GetUIDataManager().SetAtlas(starSet[0].atlas);
        }
        if(null != m_icon)
        {
            CGameWorld.GetUIDataManager().SetAtlas(m_icon.atlas);
        }
    }

    string Lvl
    {
        set
        {
            if (m_lvl != null)
                m_lvl.text = value;
        }
    }
    string Icon
    {
        set
        {
            if (m_icon != null)
                m_icon.spriteName = value;
        }
    }
    Vector3 IconScale
    {
        set
        {
            if (m_icon != null)
                m_icon.cachedTransform.localScale = value;
        }
    }
    Vector3 IconPos
    {
        set
        {
            if (m_icon != null)
                m_icon.cachedTransform.localPosition = value;
        }
    }

    public bool SelLeftBgEnable
    {
        set
        {
            if (m_selLeftBg != null)
            {
                m_selLeftBg.enabled = value;
                // Resizes the sprite to its source size after toggling it.
                m_selLeftBg.MakePixelPerfect();
            }
            
        }
    }
    public bool SelRightBgEnable
    {
        set
        {
            if (m_selRightBg != null)
            {
                m_selRightBg.enabled = value;
                m_selRightBg.MakePixelPerfect();
            }
            
        }
    }

    public void UpdateInfo(int mapId, int index)
    {
        m_mapId = mapId;
        IcMapSetting mapSetting = CGameWorld.GetSceneManager().GetMapSetting(mapId);
        if(mapSetting != null)
        {
            if (m_collider != null)
            {
                m_collider.enabled = true;
            }

            if(m_mapBg != null)
            {
                // Every fifth index counting from 0 (0, 5, 10) gets the boss frame; both frames
                // use the same 80 by 80 icon scale.
                if(index % 5 == 0)
                {
                    MapBg = BOSS_MAP_ICON;
                    IconScale = new Vector3(80, 80, 1);
                    
                }
                else
                {
                    MapBg = NORMAL_MAP_ICON;
                    IconScale = new Vector3(80, 80, 1);
                }
                m_mapBg.MakePixelPerfect();
            }

            Icon = mapSetting.display;
            Lvl = mapSetting.trimName;

            SetStar(CGameWorld.MainRole().GetGuanStar((short)mapId));
        }
        else
        {
            // Without a setting only the stars reset, all to empty; frame, icon, name and collider
            // keep their previous state.
            SetStar(0);
        }
    }

    void ShowGrayInfo(bool bGray)
    {
        // Applies one gray flag to the icon and to each assigned star.
        CGameWorld.GetUIDataManager().SetSpritesAtlas(m_icon.gameObject, bGray);
        for (int iStar = 0; iStar < MAX_STAR_COUNT; iStar++)
        {
            if(starSet[iStar] != null)
            {
                CGameWorld.GetUIDataManager().SetSpritesAtlas(starSet[iStar].gameObject, bGray);
            }
        }
    }

    void SetStar(int score)
    {
        // Scores outside 0 to 3 are ignored; a score of 2 fills stars 0 and 1 and leaves star 2
        // empty.
        if(score < 0 || score > MAX_STAR_COUNT)
        {
            return;
        }
        for(int iStar = 0; iStar<score; iStar++)
        {
            if (starSet[iStar] != null)
            {
                starSet[iStar].spriteName = SCORE_MAKE;
            }
        }

        for (int iStar = score; iStar < MAX_STAR_COUNT; iStar++)
        {
            if (starSet[iStar] != null)
            {
                starSet[iStar].spriteName = SCORE_LOSE;
            }
        }
    }

    void OnClick()
    {
        if (IcCommonUIManager.Instance.WorldMapUIManage.MapInfoUI != null)
        {
            IcCommonUIManager.Instance.WorldMapUIManage.MapInfoUI.gameObject.SetActive(true);
            // The info panel is shown before SetData is called, and then the new-player guide is
            // advanced.
            IcCommonUIManager.Instance.WorldMapUIManage.MapInfoUI.SetData(m_mapId);

            IcNewGuideManagerUI.Instance.HandleGuild();
        }

        if(IcCommonUIManager.Instance.WorldMapUIManage.WorldLandUI != null)
        {
            // Effects on the land view are cleared after each click.
            IcCommonUIManager.Instance.WorldMapUIManage.WorldLandUI.DestroyEffect();
        }
    }

    string MapBg
    {
        set
        {
            if(m_mapBg != null)
            {
                m_mapBg.spriteName = value;
            }
        }
    }

    /// <summary>
    ///  锁关卡的图标设置
    /// </summary>
    public void SetLockIcon()
    {
        MapBg = LOCK_MAP_ICON;

        if(m_collider != null)
        {
            m_collider.enabled = false;
        }
    }

}
