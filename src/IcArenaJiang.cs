/*
 * Shows one of the player's formation heroes. It rebuilds the slot from a single template copy,
 * binds the role with level display off, and writes the role's name and level.
 */
using UnityEngine;

public class IcArenaJiang : MonoBehaviour
{
    [SerializeField]
    private GameObject m_slot;
    [SerializeField]
    private GameObject m_templateSlot;
    [SerializeField]
    private UILabel m_name;
    [SerializeField]
    private UILabel m_level;

    public void UpdateInfo(CBaseCreature pRole)
    {
        CUtil.DeleteAllChildren(m_slot);
        IcSlot temp = CUtil.AddChild(m_slot, m_templateSlot).GetComponent<IcSlot>();

        if (null != temp)
        {
            temp.ServedObj = pRole;
        }
        temp.IsShowLvl = false;

        m_name.text = pRole.GetName();
        m_level.text = string.Format(Language.Get("LvlFormat"), pRole.GetAttr((int)pb.Role_Attr_Type.EAT_Level));
    }
}
