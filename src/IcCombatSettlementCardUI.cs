/*
 * Runs one face-down card in the combat settlement card flip. Clicking a card records its index on
 * the parent IcCombatSettlementUI and sends a card-award request over the map network, choosing
 * the packet by map type. When SetClickEffect runs on the card whose index matches the parent's
 * selected index, it adds an effect and squashes the back along x. The iTween completion callback
 * OnCompleteToFront then hides the back and grows the front, and three seconds later the
 * settlement buttons are shown. Flop reveals the other cards the same way after a one-second
 * delay, and UpdateItem puts an item or role slot on the front face.
 */
using UnityEngine;

public class IcCombatSettlementCardUI : MonoBehaviour
{
    /// <summary>
    /// 选取卡牌索引
    /// </summary>
    [SerializeField]
    int m_index;
	/// <summary>
	/// 正面
	/// </summary>
	[SerializeField]
	GameObject m_front;
	/// <summary>
	/// 反面
	/// </summary>
	[SerializeField]
	GameObject m_back;
	/// <summary>
	/// 特效
	/// </summary>
	[SerializeField]
	GameObject m_effectCard;

	[SerializeField]
	GameObject m_selectedEffect;
	/// <summary>
	/// 卡牌
	/// </summary>
	[SerializeField]
	GameObject m_Slot;

	/// <summary>
	/// The back is squashed to this x-scale rather than to zero so it looks edge-on before the
	/// front is scaled back out to 1.
	/// </summary>
	float m_scaleX = 0.01f;
	
	public void OnClick()
	{
		// While CGameWorld.CanClick is false the click is ignored entirely.
		if(!CGameWorld.CanClick)
		{
			return;
		}
		CGameWorld.GetApp().m_updateRoleAI = true;
		
		IcCombatSettlementUI root = CUtil.FindInParents<IcCombatSettlementUI>(gameObject);
		// A card with no back assigned does nothing on click, not even recording its index.
		if( null != root && null != m_back)
		{
			root.SetSelectedIndex(m_index);

            CBaseMap pMap = CGameWorld.GetMap();
            // Only the dungeon and dungeon_team map types send a request; any other type logs an
            // error after the index has already been recorded.
            if (pMap.GetMapType() == eMapType.eMapType_dungeon)
                SendGetCardAward();
            else if (pMap.GetMapType() == eMapType.eMapType_dungeon_team)
                SendGetTeamCardAward();
            else
            {
                IcLog.LogError("now map is null!");
                return;
            }
		}
	}

	public void SendGetCardAward()
	{
		CNet pNet = CGameWorld.GetApp().MapNet;
		if( pNet == null ) return;

		CG_CmdPacket pPacket = pNet.BeginWrite();
		if( pPacket == null ) return;

		pPacket.WriteShort( 1112 );				// 副本操作类型
		pPacket.WriteByte( 5 );		// 副本操作子类型
		// WaitStart is only called when Send reports success, so a failed send starts no wait.
		if( pNet.Send(pPacket) == true )
		{
			CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeGetCard);
		}
	}

    public void SendGetTeamCardAward()
    {
        CNet pNet = CGameWorld.GetApp().MapNet;
        if (pNet == null) return;

        CG_CmdPacket packet = pNet.BeginWrite();
        if (packet == null) return;

        packet.WriteShort(1009);              // 小队副本操作类型
        packet.WriteByte(18);                    // 翻牌奖励

        if (pNet.Send(packet) == true)
        {
            CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeGetCard);
        }
    }

	public void SetClickEffect()
	{
		IcCombatSettlementUI root = CUtil.FindInParents<IcCombatSettlementUI>(gameObject);
		if( null != root && null != m_back)
		{
			// Cards whose index differs from the parent's selected index are left unchanged here.
			if( m_index == root.m_selectIndex )
			{
				if( m_effectCard != null )
				{
					// The effect instance sits 10 units in front of the card at unit scale.
					GameObject obj = CUtil.AddChild(gameObject,m_effectCard);
					Transform trans = obj.transform;
					trans.localPosition = new Vector3(0,0,-10);
					trans.localScale = Vector3.one;
				}
				
				root.SetSelectedCard(m_index);
				iTween.ScaleTo(m_back,iTween.Hash("x",m_scaleX,"time",0.1f,"oncomplete","OnCompleteToFront","oncompletetarget",gameObject));			
				// ReturnToCity fires three seconds after this call by name, whether or not the
				// flip tween has finished.
				Invoke("ReturnToCity",3);
			}
		}
	}
	/// <summary>
	/// iTween finds this callback by name on this GameObject, which is passed as oncompletetarget;
	/// renaming it stops the flip halfway.
	/// </summary>
	void OnCompleteToFront()
	{
		if( null != m_front && null != m_back)
		{
			m_back.SetActive(false);
			iTween.ScaleTo(m_front,iTween.Hash("x",1f,"time",0.1f));
			if( m_selectedEffect != null)
			{
				m_selectedEffect.SetActive(true);
			}
		}
	}
	
	public void Flop(int num)
	{
		// Only indices 0 to 3 are accepted; anything else leaves the card face down.
		if( num < 0 || num > 3)
		{
			return;
		}
		// The selected card is skipped because SetClickEffect flips it; the others flip after a
		// one-second delay through the same callback.
		if( m_index != num )
		{
			iTween.ScaleTo(m_back,iTween.Hash("x",m_scaleX,"time",0.1f,"delay",1f,"oncomplete","OnCompleteToFront","oncompletetarget",gameObject));
		}
	}
	
	void ReturnToCity()
	{
		IcCommonUIManager.Instance.CombatSettlementManage.showButtons();
	}
	
	public void UpdateItem(int itemId,int iItemNum)
	{
		if( null == m_Slot )
		{
			IcLog.LogError("get card slot is null");
		}
		
		// Each call adds a new slot under the front face, so calling twice stacks two slots.
		GameObject go = CUtil.AddChild(m_front,m_Slot);
		IcSlot slot = go.GetComponent<IcSlot>();
		go.transform.localPosition = new Vector3(0,0,-10);
		// The sign of itemId picks the kind: positive looks up an item, negative looks up a
		// creature template by its absolute value (-42 looks up 42), and zero leaves an empty
		// slot. Only the item branch sets count and name.
		if( itemId > 0 )
		{
			CIsItem item = CGameWorld.GetItemManager().Search(itemId);
			if( item != null )
			{
				slot.ServedObj = item;
				slot.IsEnable = false;
				slot.Num = iItemNum;
				slot.Name = item.QualityName;
			}
			else
			{
				IcLog.LogError(string.Format("Can't find '{0}' item",itemId));
			}
		}
		else if( itemId < 0 )
		{
			IcRoleInfo roleInfo = CGameWorld.GetRoleManager().FindCreatureTP(-itemId);
			if( roleInfo != null )
				slot.ServedObj = roleInfo;
			else
			{
				IcLog.LogError(string.Format("Can't find '{0}' role",-itemId));
			}
		}
	}
}
