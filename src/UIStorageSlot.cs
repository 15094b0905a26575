using UnityEngine;

/// <summary>
/// Add this script to a button to turn it into an item slot from the specified storage unit.
/// </summary>

[AddComponentMenu("NGUI/Examples/UI Storage Slot")]
public class UIStorageSlot : UIItemSlot
{
	/// <summary>
	/// Equipment or storage component that contains the item.
	/// </summary>

    public UIItemStorage storage;

	/// <summary>
	/// What item slot does this component link to? Note that this slot implies an array where the index is the enum's value.
	/// </summary>

	public int slot;

	/// <summary>
	/// Item that should be displayed in the slot.
	/// </summary>

	protected override InvGameItem observedItem { get { return (storage != null) ? storage.GetItem(slot) : null; } }

	/// <summary>
	/// Try to replace the previous item with the specified item.
	/// </summary>

	protected override InvGameItem Replace (InvGameItem item) { return (storage != null) ? storage.Replace(slot, item) : item; }
}
