/*
 * Builds the VIP level gift list and scrolls it to the first unclaimed level. Start registers this
 * instance as IcCommonUIManager.ViplibaoManager, and OnDestroy clears it. UpdateVipLvlPkg rebuilds
 * the rows, and UpdateVipItem refreshes one row by index.
 */
using UnityEngine;

public class IcViplibaoManager : MonoBehaviour
{
    [SerializeField]
    GameObject m_vipItems;
    [SerializeField]
    GameObject m_vipItemTemplate;
    IcVipLibaoItem[] m_vipItemsList = null;

	void Start () {
        IcCommonUIManager.Instance.ViplibaoManager = this;
	}
	
	void Update () {
	
	}

    public void OnDestroy()
    {
        IcCommonUIManager.Instance.ViplibaoManager = null;
    }

    public void UpdateVipLvlPkg()
    {
        ClearVipPkg();

        if (null == m_vipItemTemplate || null == m_vipItems)
        {
            return;
        }

        CItemManager itemManager = CGameWorld.GetItemManager();

        int count = itemManager.GetVipLvlPkgCount();

        // The array is sized from GetVipLvlPkgCount only on the first call and is reused on later
        // calls.
        if (null == m_vipItemsList)
        {
            m_vipItemsList = new IcVipLibaoItem[count];
        }
        // Rows are made for levels 1 through 8, each stored at its level index.
        for (int i = 1; i < 9; ++i)
        {
            GameObject pItem = NGUITools.AddChild(m_vipItems, m_vipItemTemplate);
            IcVipLibaoItem vipPkg = pItem.GetComponent<IcVipLibaoItem>();
            if (vipPkg == null)
            {
                IcLog.LogError("IcVipLibaoItem component can not be found in the template.");
                return;
            }
            vipPkg.UpdateData(i);
            m_vipItemsList[i] = vipPkg;
        }

        UIGrid grid = m_vipItems.GetComponent<UIGrid>();
        if (grid != null)
        {
            grid.Reposition();
        }

        UIDraggablePanel panel = m_vipItems.GetComponent<UIDraggablePanel>();

        if (panel != null)
        {
            panel.ResetPosition();

            int myvipCount = 0;

            myvipCount = CGameWorld.GetItemManager().GetVipLvlPkgCount();
            // Finds the first index whose VIP award is not yet claimed and scrolls down by that
            // many cell heights, clamped to count - 3. E.g. with count 8 and the first unclaimed
            // at 7, the list scrolls 5 rows.
            for (int i = 0; i < myvipCount; ++i)
            {
                if (!CGameWorld.MainRole().IsVipAward(i))
                {
                    int index = Mathf.Clamp(i, 0, myvipCount - 3);
                    panel.MoveRelative(new Vector3(0, index * grid.cellHeight, 0));
                    break;
                }
            }
        }
    }

    void ClearVipPkg()
    {
        CUtil.DeleteAllChildren(m_vipItems);
    }

    public void UpdateVipItem(int index)
    {
        if (m_vipItemsList != null && (index >= 0 && index < m_vipItemsList.Length))
        {
            m_vipItemsList[index].UpdateOnReceive();
        }
    }
}
