using UnityEngine;

/// <summary>
/// The forge's list of pieces (in makenewpanel): one entry (IcMakeItemInfo) for each piece the
/// chosen hero (LorviVanDataManager.SelectRole, else the fighting hero) wears, by part. An entry
/// picked becomes the piece the forge works on. It also closes the forge with its close button
/// (IcMakePanelManage's own close only takes the guide's tip away).
/// </summary>
public class IcMakeItemManage : LorviVanPanelInfoManager
{
    [SerializeField]
    private GameObject m_grid = null;
    /// <summary>
    /// An entry, copied for each piece.
    /// </summary>
    [SerializeField]
    private GameObject m_templateItem = null;
    [SerializeField]
    private GameObject m_closeButton = null;

    void Awake()
    {
        if (m_closeButton != null)
        {
            UIEventListener.Get(m_closeButton).onClick += OnClose;
        }
        IcCommonUIManager.Instance.OnItemSelected += OnSelectedItem;
    }

    void OnDestroy()
    {
        if (IcCommonUIManager.Instance != null)
        {
            IcCommonUIManager.Instance.OnItemSelected -= OnSelectedItem;
        }
    }

    void OnEnable()
    {
        UpdateMakeItem();
    }

    /// <summary>
    /// Draws the list again from the pieces the hero wears now (after the heroes were replaced,
    /// their pieces are new objects).
    /// </summary>
    public void UpdateMakeItem()
    {
        if (m_grid == null || m_templateItem == null)
        {
            return;
        }
        CUtil.DeleteAllChildren(m_grid);
        IcRole role = CGameWorld.GetUIDataManager().SelectRole;
        if (role == null)
        {
            role = CGameWorld.FightRole();
        }
        if (role == null || role.GetEquipBox() == null)
        {
            return;
        }
        for (int i = 0; i < (int)EEquipPart.EEP_ItemCount; ++i)
        {
            CIsObject piece = role.GetEquipBox().FindPetItemByPort((EEquipPart)i);
            if (piece == null)
            {
                continue;
            }
            GameObject go = CUtil.AddChild(m_grid, m_templateItem);
            // Named by part, so the grid keeps the part order and each entry has a path of its own.
            go.name = string.Format("part{0}", i);
            go.SetActive(true);
            IcMakeItemInfo entry = go.GetComponent<IcMakeItemInfo>();
            if (entry != null)
            {
                entry.InitData(piece);
            }
        }
        UIGrid grid = m_grid.GetComponent<UIGrid>();
        if (grid != null)
        {
            grid.Reposition();
        }
    }

    /// <summary>
    /// An entry was picked: its piece (worn by the hero the forge shows) is the one the forge
    /// works on from now.
    /// </summary>
    private void OnSelectedItem(GameObject go, object pObj)
    {
        CIsObject piece = pObj as CIsObject;
        IcMakePanelManage forge = IcCommonUIManager.Instance.MakePanelManage;
        if (piece == null || forge == null)
        {
            return;
        }
        CGameWorld.GetUIDataManager().SelectItem = piece;
        forge.RefreshPlayerItemInfo();
    }

    private void OnClose(GameObject go)
    {
        ClosePanel(LorviVanDefine.MAKE_NEW_PANEL);
    }
}
