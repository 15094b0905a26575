using UnityEngine;

/// <summary>
/// The stage panel of the world map: the stage picked on a land (SetData) with its name, text,
/// recommended fighting power, stamina cost and the stars the player has won there, the friends
/// who can help (FriendZhuZhanReturn), and buttons to enter the stage, to sweep it (once all its
/// stars are won: the result comes to IcMapSaoDangUI) and to close the panel.
/// </summary>
public class IcMapInfoUI : MonoBehaviour
{
    private const int MAX_STAR_COUNT = 3;
    private const string STAR_WON = "star";
    private const string STAR_LOST = "star_f";

    [SerializeField]
    private UILabel m_name;
    [SerializeField]
    private UILabel m_desc;
    [SerializeField]
    private UILabel m_recomFight;
    [SerializeField]
    private UILabel m_cost;
    [SerializeField]
    private UISprite[] m_stars = new UISprite[MAX_STAR_COUNT];
    [SerializeField]
    private GameObject m_enterButton;
    [SerializeField]
    private GameObject m_saoDangButton;
    [SerializeField]
    private GameObject m_closeButton;

    /// <summary>
    /// One row per friend who can help: a UILabel named "name" and one named "level".
    /// </summary>
    [SerializeField]
    private GameObject[] m_friendRows = new GameObject[3];

    private int m_mapId = 0;

    void Start()
    {
        if (m_enterButton != null)
        {
            UIEventListener.Get(m_enterButton).onClick = TriggerEnterButton;
        }
        if (m_saoDangButton != null)
        {
            UIEventListener.Get(m_saoDangButton).onClick = TriggerSaoDangButton;
        }
        if (m_closeButton != null)
        {
            UIEventListener.Get(m_closeButton).onClick = TriggerCloseButton;
        }
    }

    /// <summary>
    /// Shows the stage mapId.
    /// </summary>
    public void SetData(int mapId)
    {
        m_mapId = mapId;
        UpdateInfo();
    }

    /// <summary>
    /// Shows the current stage again (its stars may have changed).
    /// </summary>
    public void UpdateInfo()
    {
        IcMapSetting setting = CGameWorld.GetSceneManager().GetMapSetting(m_mapId);
        if (setting == null)
        {
            return;
        }
        if (m_name != null)
        {
            m_name.text = setting.GetName();
        }
        if (m_desc != null)
        {
            m_desc.text = setting.GetMapDesc();
        }
        if (m_recomFight != null)
        {
            m_recomFight.text = setting.recomFight.ToString();
        }
        if (m_cost != null)
        {
            m_cost.text = setting.exhaustion.ToString();
        }
        int iStar = CGameWorld.MainRole().GetGuanStar(m_mapId);
        for (int i = 0; i < MAX_STAR_COUNT && i < m_stars.Length; ++i)
        {
            if (m_stars[i] != null)
            {
                m_stars[i].spriteName = i < iStar ? STAR_WON : STAR_LOST;
            }
        }
        if (m_saoDangButton != null)
        {
            m_saoDangButton.SetActive(iStar >= MAX_STAR_COUNT);
        }
    }

    /// <summary>
    /// The friends who can help on this stage. Packet: sbyte count, then count x (int data id,
    /// string name, short level). Rows past the count are hidden; friends past the last row are
    /// read and not shown.
    /// </summary>
    public void FriendZhuZhanReturn(CG_CmdPacket pPacket)
    {
        int count = pPacket.ReadSByte();
        for (int i = 0; i < count; ++i)
        {
            pPacket.ReadInt();
            string name = pPacket.ReadString();
            int level = pPacket.ReadShort();
            if (i < m_friendRows.Length && m_friendRows[i] != null)
            {
                m_friendRows[i].SetActive(true);
                SetLabel(m_friendRows[i], "name", name);
                SetLabel(m_friendRows[i], "level", string.Format(Language.Get("FormatLvl"), level));
            }
        }
        for (int i = Mathf.Max(count, 0); i < m_friendRows.Length; ++i)
        {
            if (m_friendRows[i] != null)
            {
                m_friendRows[i].SetActive(false);
            }
        }
    }

    private static void SetLabel(GameObject row, string name, string text)
    {
        Transform t = row.transform.FindChild(name);
        UILabel label = t != null ? t.GetComponent<UILabel>() : null;
        if (label != null)
        {
            label.text = text;
        }
    }

    private void TriggerEnterButton(GameObject go)
    {
        ChangeToMap(CGameWorld.GetSceneManager().GetMapSetting(m_mapId));
    }

    /// <summary>
    /// Sweeps the stage once; the world map waits for the result (r2c_dungeon eQuickPlay).
    /// </summary>
    private void TriggerSaoDangButton(GameObject go)
    {
        if (CGameWorld.GetSceneManager().SendQuickFight(m_mapId, 1))
        {
            IcWorldMapUI worldMap = IcCommonUIManager.Instance.WorldMapUIManage;
            if (worldMap != null)
            {
                worldMap.BeginWait();
            }
        }
    }

    private void TriggerCloseButton(GameObject go)
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Enters the stage: online the server is asked for the map (the current fight data is kept
    /// first, for the settlement screen); offline the map is loaded here.
    /// </summary>
    public static void ChangeToMap(IcMapSetting mapSet)
    {
        if (mapSet == null)
        {
            return;
        }
        if (CGameWorld.IsGameOnline())
        {
            IcCommonUIManager.Instance.SaveOldFightData(false);
            CGameWorld.GetSceneManager().ChangeToMapServer(mapSet.id);
        }
        else
        {
            CGameWorld.GetSceneManager().ChangeToMap(mapSet.id, false, false);
        }
    }
}
