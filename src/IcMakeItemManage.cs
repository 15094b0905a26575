using UnityEngine;

/// <summary>
/// The forge's list of pieces (in makenewpanel): one entry (IcMakeItemInfo) for each piece the
/// chosen hero (LorviVanDataManager.SelectRole, else the fighting hero) wears, by part.
/// </summary>
public class IcMakeItemManage : MonoBehaviour
{
    [SerializeField]
    private GameObject m_grid = null;
    /// <summary>
    /// An entry, copied for each piece.
    /// </summary>
    [SerializeField]
    private GameObject m_templateItem = null;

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
}
