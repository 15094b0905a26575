/*
 * Shows the main role's VIP money as a formatted count and rebuilds a list of charge entries. It
 * makes one child from the template for each VIP charge record of type 1, 9 or 5, then lays the
 * children out with a grid. ClearCharge runs first, so repeated UpdateCharge calls replace the
 * list instead of adding to it.
 */
using UnityEngine;

public class IcChargeManager : MonoBehaviour
{

	[SerializeField]
	private GameObject m_charge_items;
	[SerializeField]
	private GameObject m_chargeTemplate;
	[SerializeField]
	private UILabel m_gemNum;
	// Use this for initialization
	private void Start ()
	{
		
	}
	
	// Update is called once per frame
	private void Update ()
	{	
	}

	/// <summary>
	/// Write-only; the value is dropped when no label is assigned.
	/// </summary>
	private string GemNum
	{
		set
		{
			if(m_gemNum != null)
			{
				m_gemNum.text = value;
			}
		}
	}

	public void UpdateCharge()
	{
		int gemNum = CGameWorld.MainRole().GetVipMoney();
		// "#,###" turns zero into an empty string, so zero and below are written as "0" directly;
		// 12345 becomes "12,345" with the culture's separator.
		if(gemNum > 0)
		{
			GemNum = gemNum.ToString("#,###");
		}
		else
		{
			GemNum = "0";
		}
		IcPlayer player=CGameWorld.MainRole();

		// clear all child if exist.
		ClearCharge();

		// Without a container or a template nothing can be built, so the list stays empty after
		// the clear.
		if(null == m_charge_items || null == m_chargeTemplate)
		{
			return;
		}
		CItemManager mgr = CGameWorld.GetItemManager();
		foreach(stVipChargeData data in mgr.m_pVipChargeDict.Values)
		{
			if(data != null)
			{
				//list values.
				if(data.m_iType==1 || data.m_iType==9 || data.m_iType==5)
				{
					GameObject go= NGUITools.AddChild(m_charge_items, m_chargeTemplate);
					IcChongZhiItem item = go.GetComponent<IcChongZhiItem>();
					// A template without the item component stops at the first matching record;
					// children already added stay, and the grid is not repositioned.
					if(null == item)
					{
						IcLog.LogError("IcChongZhiItem component can not be found in the template.", null);
						return;
					}
					item.UpdateInfo(data);
				}
			}
		}
		// Repositioning runs once after all children exist, so the grid lays out the whole set.
		UIGrid grid=m_charge_items.GetComponent<UIGrid>();
		if(grid!=null)
		{
			grid.Reposition();
		}
	}

	/// <summary>
	/// Clear this instance.
	/// </summary>
	private void ClearCharge()
	{
		CUtil.DeleteAllChildren(m_charge_items.gameObject);
	}



}
