using UnityEngine;

/// <summary>
/// The holy item (sheng wu) tab of the forge window: the chosen holy item of the chosen hero (slot,
/// name, enhancement level of the cap), what the next level costs (gold or a material, with what
/// the role has) and a button that enhances it by one level. The request is the enhancement request
/// of IcNewStrengthUI; the server's answer shows the success (SetStrengthSuccess).
/// </summary>
public class IcShengWuUI : MonoBehaviour
{
    [SerializeField]
    private GameObject m_slotParent;
    [SerializeField]
    private GameObject m_matSlotParent;
    [SerializeField]
    private GameObject m_slotPrefab;
    [SerializeField]
    private UILabel m_itemName;
    [SerializeField]
    private UILabel m_itemLvl;
    [SerializeField]
    private UILabel m_matNum;
    [SerializeField]
    private GameObject m_strengthButton;
    [SerializeField]
    private GameObject m_effect;

    private IcRole m_selRole;
    private CIsObject m_selCobj;

    private void Awake()
    {
        if (m_strengthButton != null)
        {
            UIEventListener.Get(m_strengthButton).onClick = OnClickStrength;
        }
    }

    /// <summary>
    /// Shows the holy item cobj of role; a null item empties the tab.
    /// </summary>
    public void SetInfo(IcRole role, CIsObject cobj)
    {
        m_selRole = role;
        m_selCobj = cobj;
        if (m_effect != null)
        {
            m_effect.SetActive(false);
        }
        ShowItem();
    }

    private void ShowItem()
    {
        CUtil.DeleteAllChildren(m_slotParent);
        CUtil.DeleteAllChildren(m_matSlotParent);
        if (m_selCobj == null || m_selCobj.QueryData() == null)
        {
            SetText(m_itemName, string.Empty);
            SetText(m_itemLvl, string.Empty);
            SetText(m_matNum, string.Empty);
            return;
        }

        int iLvl = m_selCobj.QueryData().GetAttr((int)enumCharAttr.CharAttr_ItemLvl);
        SetText(m_itemName, m_selCobj.QualityName);
        SetText(m_itemLvl, string.Format("{0}/{1}", iLvl, CGameWorld.GetStrengthMaxlvl()));
        AddSlot(m_slotParent, m_selCobj);

        // The next level's cost: a material, or gold (the level plus one times the coefficient).
        stNewEnhanceInfo pInfo = CGameWorld.GetItemManager().GetNewEnhanceInfo(m_selCobj.m_pItem, iLvl);
        if (pInfo == null)
        {
            SetText(m_matNum, string.Empty);
            return;
        }
        CIsItem matItem = CGameWorld.GetItemManager().Search(pInfo.m_iItemId);
        int iNeed;
        int iHave;
        if (matItem != null)
        {
            AddSlot(m_matSlotParent, matItem);
            iNeed = pInfo.m_iItemCount;
            iHave = CGameWorld.MainRole().GetBackPack().Count(pInfo.m_iItemId);
        }
        else
        {
            if (m_matSlotParent != null && m_slotPrefab != null)
            {
                IcSlot slot = CUtil.AddChild(m_matSlotParent, m_slotPrefab).GetComponent<IcSlot>();
                if (slot != null)
                {
                    slot.SetAwardSlot(EAwardType.eAward_Money, 0, true);
                }
            }
            iNeed = (iLvl + 1) * pInfo.m_iCoef;
            iHave = CGameWorld.MainRole().GetSaveAttr((int)enumCharAttr.CharAttr_Money);
        }
        Color matColor = iHave >= iNeed ? Color.green : Color.red;
        SetText(m_matNum, string.Format("{0}/{1}", iNeed, IcColorDB.GetColorFormatStr(matColor, iHave.ToString())));
    }

    private void AddSlot(GameObject parent, IcSlotObject obj)
    {
        if (parent == null || m_slotPrefab == null)
        {
            return;
        }
        IcSlot slot = CUtil.AddChild(parent, m_slotPrefab).GetComponent<IcSlot>();
        if (slot != null)
        {
            slot.ServedObj = obj;
        }
    }

    private static void SetText(UILabel label, string text)
    {
        if (label != null)
        {
            label.text = text;
        }
    }

    /// <summary>
    /// Packet: short enumMSG_ID.ID_MCG_NOTIFY_ITEMMSG, sbyte PlayerMsg_ItemEnhance, int object id,
    /// int hero data id, short levels (1), as IcNewStrengthUI sends it.
    /// </summary>
    private void OnClickStrength(GameObject go)
    {
        if (!CGameWorld.CanClick || m_selCobj == null || m_selCobj.QueryData() == null)
        {
            return;
        }
        if (m_selCobj.QueryData().GetAttr((int)enumCharAttr.CharAttr_ItemLvl) >= CGameWorld.GetStrengthMaxlvl())
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_MaxLvl);
            return;
        }
        int iNeedItemId = 0;
        int iNeedItemNum = 0;
        int iNeedMoney = CGameWorld.GetItemManager().GetStrengthNeed(m_selCobj, ref iNeedItemId, ref iNeedItemNum, 1);
        if (iNeedMoney > 0 && iNeedMoney > CGameWorld.MainRole().GetSaveAttr((int)enumCharAttr.CharAttr_Money))
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_Gold);
            return;
        }
        if (iNeedItemId > 0 && iNeedItemNum > 0 && CGameWorld.MainRole().GetBackPack().Count(iNeedItemId) < iNeedItemNum)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_Item);
            return;
        }

        CNet pNet = CGameWorld.GetApp().MapNet;
        if (pNet == null)
        {
            return;
        }
        CG_CmdPacket pPacket = pNet.BeginWrite();
        if (pPacket == null)
        {
            return;
        }
        pPacket.WriteShort((short)enumMSG_ID.ID_MCG_NOTIFY_ITEMMSG);
        pPacket.WriteByte((sbyte)enum_PlayerMsg_Mask.PlayerMsg_ItemEnhance);
        pPacket.WriteInt((int)m_selCobj.m_oId);
        pPacket.WriteInt(m_selRole ? m_selRole.m_iDataId : 0);
        pPacket.WriteShort(1);
        if (pNet.Send(pPacket) && IcCommonUIManager.Instance.MakePanelManage != null)
        {
            IcCommonUIManager.Instance.MakePanelManage.BeginWait();
        }
    }

    /// <summary>
    /// The holy item pObject rose iAddLvl levels (1 success, 2 failure, 3 critical, as the forge
    /// passes them); a result for another item is ignored.
    /// </summary>
    public void SetStrengthSuccess(CIsObject pObject, int iAddLvl)
    {
        if (m_selCobj == null || pObject == null || m_selCobj.m_oId != pObject.m_oId)
        {
            return;
        }
        m_selCobj = pObject;
        ShowItem();
        if (m_effect != null)
        {
            // Off and on again restarts the effect when it is still showing.
            m_effect.SetActive(false);
            m_effect.SetActive(true);
        }
        IcCommonUIManager.Instance.PlaySound(IcAudioData.Query("qiang03"), 1f, false, eAudioType.SoundUI);
    }
}
