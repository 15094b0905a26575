/// <summary>
/// What one role wears (CBaseCreature.GetEquipBox): one item per equip part, m_PetItem indexed by
/// EEquipPart. Wearing an item adds its attributes, and the set bonus lines it completes, to the
/// owner's attributes; taking it off removes them. Worn items come from, and go back to, the main
/// role's bag.
/// </summary>
public class CIsEquipBox
{
    /// <summary>
    /// The set bonus lines: two pieces light the first, three the second, four the third.
    /// </summary>
    private const int TAOZHUANG_FIRST_COUNT = 2;

    public CIsObject[] m_PetItem = new CIsObject[(int)EEquipPart.EEP_ItemCount];

    private readonly CBaseCreature m_pOwner;

    public CIsEquipBox(CBaseCreature pOwner)
    {
        m_pOwner = pOwner;
    }

    /// <summary>
    /// The item worn at ePart, or null (also for EEP_NULL).
    /// </summary>
    public CIsObject FindPetItemByPort(EEquipPart ePart)
    {
        if (ePart < EEquipPart.EEP_Weapon || ePart >= EEquipPart.EEP_ItemCount)
        {
            return null;
        }
        return m_PetItem[(int)ePart];
    }

    /// <summary>
    /// The worn item with object id iId, or null.
    /// </summary>
    public CIsObject FindPetItemById(int iId)
    {
        foreach (CIsObject pObj in m_PetItem)
        {
            if (pObj != null && (int)pObj.m_oId == iId)
            {
                return pObj;
            }
        }
        return null;
    }

    /// <summary>
    /// How many worn items belong to set pTaoZhuang.
    /// </summary>
    public int UpTaoZhuang(stTaoZhuang pTaoZhuang)
    {
        if (pTaoZhuang == null)
        {
            return 0;
        }
        int iCount = 0;
        foreach (CIsObject pObj in m_PetItem)
        {
            CIsItem pItem = pObj != null ? pObj.QueryItem() : null;
            if (pItem != null && pItem.m_pTaoZhuang != null && pItem.m_pTaoZhuang.m_iId == pTaoZhuang.m_iId)
            {
                ++iCount;
            }
        }
        return iCount;
    }

    /// <summary>
    /// Adds the worn item's attributes to the owner: attack (data 2) to m_iRoleAttr1, defence (data 3)
    /// to m_iRoleAttr2, each end attribute to its role attribute, and the set bonus line that this
    /// piece completes. Call it while the item is worn, as PetDetachItem, so the two undo each other.
    /// </summary>
    public void PetAttachItem(CIsObject pObj)
    {
        ApplyItem(pObj, 1);
    }

    /// <summary>
    /// Takes off the owner what PetAttachItem added for this worn item.
    /// </summary>
    public void PetDetachItem(CIsObject pObj)
    {
        ApplyItem(pObj, -1);
    }

    /// <summary>
    /// Wears the bag item pObj on pRole at the item's part. With bCheck only tells whether pRole may
    /// wear it (an equip part, its metier and its use level); otherwise the item leaves the bag, the
    /// item worn there before goes back to it, and the attributes follow. The server's answer to the
    /// request (pet command EPC_GIVE) wears it with bCheck false.
    /// </summary>
    public bool GivePetItem(CIsObject pObj, bool bCheck, CBaseCreature pRole)
    {
        CIsItem pItem = pObj != null ? pObj.QueryItem() : null;
        if (pItem == null || !pItem.TryEquip() || !pItem.CanUseByMetier(pRole))
        {
            return false;
        }
        if (pRole.GetAttr(CRoleDefine.ATTR_LEVEL) < pItem.m_iUseLvl)
        {
            return false;
        }
        if (bCheck)
        {
            return true;
        }
        CIsContainer pBag = CGameWorld.MainRole().GetBackPack();
        pBag.RemoveItem((int)pObj.m_oId);
        CIsObject pOld = m_PetItem[(int)pItem.m_ePart];
        if (pOld != null)
        {
            PetDetachItem(pOld);
            m_PetItem[(int)pItem.m_ePart] = null;
            pBag.AddItem(pOld);
        }
        m_PetItem[(int)pItem.m_ePart] = pObj;
        PetAttachItem(pObj);
        return true;
    }

    /// <summary>
    /// Takes off the item worn at ePart. With bCheck returns it only if the bag has a free cell for
    /// it, changing nothing; otherwise it goes back to the bag and is returned. Null when nothing is
    /// worn there.
    /// </summary>
    public CIsObject GetPetItem(EEquipPart ePart, bool bCheck)
    {
        CIsObject pObj = FindPetItemByPort(ePart);
        if (pObj == null)
        {
            return null;
        }
        CIsContainer pBag = CGameWorld.MainRole().GetBackPack();
        if (bCheck)
        {
            return pBag.GetEmptyItemCount() > 0 ? pObj : null;
        }
        PetDetachItem(pObj);
        m_PetItem[(int)ePart] = null;
        pBag.AddItem(pObj);
        return pObj;
    }

    /// <summary>
    /// Every worn item goes back to the bag, as when a servant is dismissed.
    /// </summary>
    public void GetServantAllItem()
    {
        for (int i = 0; i < m_PetItem.Length; ++i)
        {
            GetPetItem((EEquipPart)i, false);
        }
    }

    /// <summary>
    /// Adds (iSign 1) or removes (iSign -1) a worn item's bonuses on the owner.
    /// </summary>
    private void ApplyItem(CIsObject pObj, int iSign)
    {
        CIsItem pItem = pObj != null ? pObj.QueryItem() : null;
        CIsData pData = pObj != null ? pObj.QueryData() : null;
        if (m_pOwner == null || pItem == null || pData == null)
        {
            return;
        }
        AddOwnerAttr(pItem.m_iRoleAttr1, iSign * pData.GetAttr(2));
        AddOwnerAttr(pItem.m_iRoleAttr2, iSign * pData.GetAttr(3));
        for (int i = 0; i < pData.m_iCountEndAttr; ++i)
        {
            CIsAttrData pAttr = pData.m_endAttr[i];
            if (pAttr != null)
            {
                AddOwnerAttr(pAttr.m_iIndex, iSign * pAttr.m_iValid);
            }
        }
        // The line this piece completes: with n set pieces worn (this one among them), line
        // n - TAOZHUANG_FIRST_COUNT, if there is one.
        stTaoZhuang pTaoZhuang = pItem.m_pTaoZhuang;
        if (pTaoZhuang != null && FindPetItemById((int)pObj.m_oId) != null)
        {
            int iLine = UpTaoZhuang(pTaoZhuang) - TAOZHUANG_FIRST_COUNT;
            if (iLine >= 0 && iLine < pTaoZhuang.m_pInfo.Length && pTaoZhuang.m_pInfo[iLine] != null)
            {
                AddOwnerAttr(pTaoZhuang.m_pInfo[iLine].m_iIndex, iSign * pTaoZhuang.m_pInfo[iLine].m_iValid);
            }
        }
    }

    private void AddOwnerAttr(int iIndex, int iValue)
    {
        if (iValue != 0)
        {
            m_pOwner.SetAttr(iIndex, m_pOwner.GetAttr(iIndex) + iValue);
        }
    }
}
