using UnityEngine;

/// <summary>
/// Clicking on this game object will equip a random item.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Random Item")]
public class EquipRandomItem : MonoBehaviour
{
	public InvEquipment equipment;

	void OnClick ()
	{
		if (equipment == null) return;

		// Randomly pick an item from the database
		var items = InvDatabase.list[0].items;
		if (items.Count == 0) return;

		int maxRandomQuality = 12;
		// The int overload excludes Count, so the index is always valid once the list is
		// non-empty.
		int itemIndex = Random.Range(0, items.Count);
		InvBaseItem baseItem = items[itemIndex];

		// We need to create a new InvGameItem instance
		InvGameItem item = new InvGameItem(itemIndex, baseItem);

		// Items must have random properties for some RPG feel
		item.quality = (InvGameItem.Quality)Random.Range(0, maxRandomQuality);
		item.itemLevel = NGUITools.RandomRange(baseItem.minItemLevel, baseItem.maxItemLevel);

		// Add it to inventory
		equipment.Equip(item);
	}
}
