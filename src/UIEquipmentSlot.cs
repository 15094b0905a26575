using UnityEngine;

/// <summary>
/// Add this script to a button to turn it into an equipment slot.
/// </summary>

[AddComponentMenu("NGUI/Examples/UI Equipment Slot")]
public class UIEquipmentSlot : UIItemSlot
{
	/// <summary>
	/// What equipment is the item linked to?
	/// </summary>

    public InvEquipment equipment;

	/// <summary>
	/// What item slot does this component link to? Note that this slot implies an array where the index is the enum's value.
	/// </summary>

	public InvBaseItem.Slot slot;

	/// <summary>
	/// Item that should be displayed in the icon.
	/// </summary>
	
	protected override InvGameItem observedItem
	{
		get
		{
			// Without equipment the slot shows empty.
			return (equipment != null) ? equipment.GetItem(slot) : null;
		}
	}

	/// <summary>
	/// Try to replace the previous item with the specified item.
	/// The quantity of the item may change as the result, or the item may even be completely denied.
	/// </summary>

	protected override InvGameItem Replace (InvGameItem item)
	{
		// Without equipment the item comes back unchanged, which means the replace was refused and
		// the caller keeps the item.
		return (equipment != null) ? equipment.Replace(slot, item) : item;
	}
}
