/*
 * Shows one role's model, name/level label and a fixed grid of nine equipment slots, and handles
 * using an item on that role. UpdateRole builds the role's show, binds it to a child IcModelView,
 * stores it in m_pNowRole and then calls ShowRoleItem. ShowRoleItem and OnUse both read
 * m_pNowRole, so neither does anything until UpdateRole has run with a non-null role. Slots are
 * made from the template the first time they are needed and are then reused.
 */
using System;
using UnityEngine;

public class IcHeroItemUi : MonoBehaviour
{
	[SerializeField]
	private GameObject m_templateSlot = null;
	[SerializeField]
	private GameObject m_Items = null;
	[SerializeField]
	private UILabel m_servantName = null;
	[SerializeField]
	private UILabel m_servantLevel = null;

	private IcRole m_pNowRole = null;
	/// <summary>
	/// Holds the nine slot components; each entry is created once and then refilled on every
	/// ShowRoleItem call.
	/// </summary>
	private IcSlot[] m_temporaryItems = new IcSlot[9];

	/// <summary>
	/// 更新UI
	/// </summary>
	public void UpdateRole(IcRole pRole, bool bCopy)
	{
		if (pRole == null)
		{
			return;
		}
		pRole.CreateShow(bCopy);
		IcModelView views = gameObject.GetComponentInChildren<IcModelView>();
		if (null != views)
		{
			views.role = pRole;
		}
		m_pNowRole = pRole;
		if (null != m_servantName)
		{
			m_servantName.text = string.Format("Lv.{0} {1}", pRole.GetAttr((int)EFighterUint.EFU_Level), pRole.GetName());
		}
		if (null != m_servantLevel)
		{
			m_servantLevel.text = string.Empty;
		}
		ShowRoleItem();
	}

	/// <summary>
	/// 显示装备
	/// </summary>
	public void ShowRoleItem()
	{
		if (m_pNowRole == null || null == m_Items || null == m_templateSlot)
		{
			return;
		}
		GameObject deriction = null;
		IcSlot head = null;
		CIsObject pItem = null;
		// The slot count of 9 is also the range of m_PetItem indices read below and of the
		// EquipPart_ localization keys.
		for (int i = 0; i < 9; ++i)
		{
			head = m_temporaryItems[i];
			if (null == head)
			{
				deriction = CUtil.AddChild(m_Items, m_templateSlot);
				if (i < 8)
				{
					// Two columns 270 apart, rows 100 apart: i = 5 gives (270, -200).
					deriction.transform.localPosition = new Vector3((i % 2) * 270, -(i / 2) * 100, 0);
				}
				else
				{
					// The ninth slot uses (i - 1) / 2 = 3 and x = 135, giving (135, -300), midway
					// between the two columns of the fourth row.
					deriction.transform.localPosition = new Vector3(135, -((i - 1) / 2) * 100, 0);
				}
				head = deriction.GetComponent<IcSlot>();
				m_temporaryItems[i] = head;
			}
			if (null != head)
			{
				pItem = m_pNowRole.GetEquipBox().m_PetItem[i];
				if (pItem != null)
				{
					head.ServedObj = pItem;
					if (pItem != null)
					{
						head.Index = i;
					}
				}
				else
				{
					// An empty slot shows the part name from the key EquipPart_i instead of an
					// item.
					head.staticLable = Language.Get(string.Format("EquipPart_{0}", i));
					head.ServedObj = null;
				}
			}
		}
	}

	public void OnUse(CIsObject pObject)
	{
		if (pObject == null || m_pNowRole == null)
		{
			return;
		}
		EEquipPart ePart = m_pNowRole.GetItemUsePort(pObject);
		// A non-negative part means the item is already on the role, so this branch takes it off.
		if (ePart >= 0)
		{
			//脱下
			IcCommonUIManager.Instance.PlaySound(IcAudioData.Query("takeoff"), 1.0f, false, eAudioType.SoundUI);
			// GetPetItem is called with true first, and only if that returns true is it called
			// again with false.
			if (m_pNowRole.GetPetItem(ePart, true))
			{
				m_pNowRole.GetPetItem(ePart, false);
			}
		}
		else
		{
			//装备
			IcCommonUIManager.Instance.PlaySound(IcAudioData.Query("puton"), 1.0f, false, eAudioType.SoundUI);

			// Pet eggs need a confirmation box first, which passes the same argument array to
			// GoOnOnGivePetItem.
			if (pObject.QueryItem().m_eType != EIsType.EIS_PET_EGG)
			{
				GoOnOnGivePetItem(new object[] { pObject });
			}
			else
			{
				IcMessageBox.ShowMessage(string.Format(Language.Get("FormatPetEggAsk"), pObject.QualityName, m_pNowRole.QualityName), Language.Get("OK"), Language.Get("Cancel"), new IcMessageBox.Callback(GoOnOnGivePetItem), null, new object[] { pObject });
			}
		}
	}

	void GoOnOnGivePetItem(params object[] arg)
	{
		if (arg[0] == null)
		{
			return;
		}
		CIsObject pObject = arg[0] as CIsObject;
		// GivePetItemNum on the main role is reset to zero before each give, followed by the same
		// true-then-false call pattern as taking off.
		CGameWorld.MainRole().GivePetItemNum = 0;
		if (m_pNowRole.GivePetItem(pObject, true))
		{
			m_pNowRole.GivePetItem(pObject, false);
		}
	}
}
