/// <summary>
/// Describes one shop entry that ReadData fills from a packet, and sends a purchase of it.
/// SendBuyVipShopItem checks that the role can pay for the count, logs purchases paid in VIP money,
/// then writes the buy request to the map connection.
/// </summary>
public class stVipShopData
{
	public int m_iIndex;

	public int m_iItemId;

	public int m_iNum;

	public int m_iScript;

	public int m_iNeedLv;

	public EShopMoneyType m_iMoneyType;

	public int m_iNeedMoney;

	public int m_iBuyType;

	public int m_iBuyPremise;

	public int m_iVarNumIndex;

	public int m_iValueIndex;

	public int m_iPage;

	public int m_showIndex;

	public int m_srcMoney;

	public int[] m_iBuyNumMax = new int[16];

	public string m_strDescribe = string.Empty;

	private string m_strInfo = string.Empty;

	public string ItemName
	{
		get;
		set;
	}

	~stVipShopData()
	{
	}

	public string GetInfo()
	{
		m_strInfo = Language.Get(m_iIndex.ToString(), "vipshopDesc");
		return m_strInfo;
	}

	public int GetBuyNumMax(int iVipLv)
	{
		// Levels outside 0 to 15 return 0 instead of indexing the 16 caps.
		if (iVipLv >= 0 && iVipLv <= 15)
		{
			return m_iBuyNumMax[iVipLv];
		}
		return 0;
	}

	public bool SendBuyVipShopItem(int iBuyNum)
	{
		// The total is unit price times count, e.g. 20 each times 3 gives 60.
		int num = m_iNeedMoney * iBuyNum;
		switch (m_iMoneyType)
		{
		case EShopMoneyType.EShopMoneyType_VipMoney:
			// A failed TryUseVipMoney shows the gem error and stops before anything is sent.
			if (!CGameWorld.MainRole().TryUseVipMoney(num))
			{
				Language.ShowToClientMsg(EToClientMsg.Msg_Err_Gem);
				return false;
			}
			break;
		case EShopMoneyType.EShopMoneyType_RongYu:
			// Saved attribute 15 is only compared with the total here, not deducted.
			if (CGameWorld.MainRole().GetSaveAttr(15) < num)
			{
				Language.ShowToClientMsg(EToClientMsg.Msg_Err_RongYu);
				return false;
			}
			break;
		// Any other money type refuses the purchase with no message.
		default:
			return false;
		}
		if (m_iMoneyType == EShopMoneyType.EShopMoneyType_VipMoney)
		{
			// When the item manager does not find the item, the message carries an empty type and
			// the localized description instead.
			CGameWorld.GetScribeManage().sendBiMessage("BuyItem", new object[7]
			{
				string.Empty,
				num,
				iBuyNum,
				m_iNeedMoney,
				(CGameWorld.GetItemManager().Search(m_iItemId) == null) ? m_iItemId : m_iItemId,
				(CGameWorld.GetItemManager().Search(m_iItemId) == null) ? ((object)string.Empty) : ((object)(int)CGameWorld.GetItemManager().Search(m_iItemId).m_eType),
				(CGameWorld.GetItemManager().Search(m_iItemId) == null) ? ((object)GetInfo()) : ((object)CGameWorld.GetItemManager().Search(m_iItemId).Name)
			});
		}
		// With no map connection or packet nothing is sent, but the method still returns true.
		CNet mapNet = CGameWorld.GetApp().MapNet;
		if (mapNet != null)
		{
			CG_CmdPacket cG_CmdPacket = mapNet.BeginWrite();
			if (cG_CmdPacket != null)
			{
				// The request is the short 1016, the int 0 and the byte 9, then the entry index
				// and the count as shorts.
				cG_CmdPacket.WriteShort(1016);
				cG_CmdPacket.WriteInt(0);
				cG_CmdPacket.WriteByte(9);
				cG_CmdPacket.WriteShort((short)m_iIndex);
				cG_CmdPacket.WriteShort((short)iBuyNum);
				mapNet.Send(cG_CmdPacket);
			}
		}
		return true;
	}

	public bool ReadData(CG_CmdPacket pPacket, out int index)
	{
		m_iIndex = pPacket.ReadShort();
		index = m_iIndex;
		// An index of -1 is passed out and returns false before any other field is read.
		if (m_iIndex == -1)
		{
			return false;
		}
		// The remaining fields follow each other in the packet, so this order and these widths
		// must be kept.
		m_iItemId = pPacket.ReadShort();
		m_iNum = pPacket.ReadInt();
		m_iNeedLv = pPacket.ReadShort();
		m_iNeedMoney = pPacket.ReadInt();
		m_iPage = pPacket.ReadSByte();
		m_iBuyPremise = pPacket.ReadSByte();
		m_iVarNumIndex = pPacket.ReadSByte();
		m_iValueIndex = pPacket.ReadSByte();
		m_iMoneyType = (EShopMoneyType)pPacket.ReadSByte();
		m_iBuyType = pPacket.ReadSByte();
		m_srcMoney = pPacket.ReadInt();
		return true;
	}
}
