/*
 * Shows one inventory item's icon, backpack count and favor bonus text, and hands the item to
 * callFunc when the widget is clicked.
 */
using System;
using System.Text;

using UnityEngine;

public class IcItemDisplay : MonoBehaviour
{
	#region Delegate and Event

	public delegate void RequestAddFavor(CIsObject pItem);

	#endregion

	#region Inspecor

	[SerializeField]
	private UISprite m_itemIcon;
	[SerializeField]
	private UILabel m_description;
	[SerializeField]
	private UILabel m_count;

	#endregion

	public RequestAddFavor callFunc;

	private CIsObject m_item;
    private StringBuilder sb = new StringBuilder(32);

	public void SetItem(CIsObject pItem)
	{
        // Calling again with the same item does nothing, so the count is not refreshed. m_item is
        // set even when QueryItem returns null.
        if (pItem != null && pItem != m_item)
        {
            CIsItem backItem = pItem.QueryItem();
            if (backItem != null)
            {
                SetIcon(backItem.DisplayPic);
                SetCount(CGameWorld.MainRole().GetBackPack().Count(backItem.m_iItemID));
                SetDescription(backItem.m_iVNum0);
            }
            m_item = pItem;
        }
	}

    private void SetIcon(string spriteName)
    {
        if (m_itemIcon != null)
        {
            m_itemIcon.spriteName = spriteName;
        }
    }

    private void SetCount(int iCount)
    {
        if (m_count != null)
        {
            m_count.text = iCount.ToString();
        }
    }

    private void SetDescription(int iAddNum)
    {
        if (m_description != null)
        {
            sb.Length = 0;
            // Shows the item's m_iVNum0 as a green "+n" after the localized favor label.
            sb.Append(Language.Get("FavorNum")).Append("[00FF00]+").Append(iAddNum);
            m_description.text = sb.ToString();
        }
    }

	/// <summary>
	/// Called by the UI event system when the widget is clicked. It passes the last item set, which
	/// may be null.
	/// </summary>
	private void OnClick()
	{
		if (callFunc != null)
		{
			callFunc(m_item);
		}
	}
}
