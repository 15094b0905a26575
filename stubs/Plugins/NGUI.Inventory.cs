// Stand-in for the NGUI plug-in's inventory example (2.x): item database, game items, equipment, item slots and storage.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Unlike NGUI's InvBaseItem, this stub has no description or stat list.
/// </summary>
[System.Serializable]
public class InvBaseItem
{
	public enum Slot { None, Weapon, Shield, Body, Shoulders, Bracers, Boots, Trinket, _LastDoNotUse }

	public int id16;
	public string name;
	public Slot slot = Slot.None;
	public int minItemLevel = 1;
	public int maxItemLevel = 50;
	public GameObject attachment;
	public Color color = Color.white;
	public UIAtlas iconAtlas;
	public string iconName = "";
}

/// <summary>
/// NGUI's InvGameItem also works out stats from its quality and level; this stub has no stats.
/// </summary>
[System.Serializable]
public class InvGameItem
{
	public enum Quality { Broken, Cursed, Damaged, Worn, Sturdy, Polished, Improved, Crafted, Superior, Enchanted, Epic, Legendary, _LastDoNotUse }

	[SerializeField] int mBaseItemID = 0;
	public Quality quality = Quality.Sturdy;
	public int itemLevel = 1;
	InvBaseItem mBaseItem;

	public InvGameItem(int id) { mBaseItemID = id; }
	public InvGameItem(int id, InvBaseItem bi) { mBaseItemID = id; mBaseItem = bi; }

	public int baseItemID { get { return mBaseItemID; } }
	public InvBaseItem baseItem { get { if (mBaseItem == null) mBaseItem = InvDatabase.FindByID(baseItemID); return mBaseItem; } }
	public string name { get { return baseItem == null ? null : quality + " " + baseItem.name; } }

	public Color color
	{
		get
		{
			switch (quality)
			{
				case Quality.Broken: return new Color(0.4f, 0.2f, 0.2f);
				case Quality.Cursed: return Color.red;
				case Quality.Damaged: return new Color(0.4f, 0.4f, 0.4f);
				case Quality.Worn: return new Color(0.7f, 0.7f, 0.7f);
				case Quality.Polished: return new Color(0.88f, 1f, 0.75f);
				case Quality.Improved: return new Color(0.82f, 1f, 0.58f);
				case Quality.Crafted: return new Color(0.61f, 1f, 0.31f);
				case Quality.Superior: return new Color(0f, 1f, 0f);
				case Quality.Enchanted: return new Color(0f, 1f, 0.51f);
				case Quality.Epic: return new Color(0.63f, 0.24f, 0.63f);
				case Quality.Legendary: return new Color(1f, 0.59f, 0f);
				default: return Color.white;
			}
		}
	}
}

// An item id is (database id << 16) | item id16.
public class InvDatabase : MonoBehaviour
{
	static readonly List<InvDatabase> s_active = new List<InvDatabase>();

	public int databaseID = 0;
	public List<InvBaseItem> items = new List<InvBaseItem>();

	// The enabled databases of the scene.
	public static InvDatabase[] list { get { return s_active.ToArray(); } }

	void OnEnable() { if (!s_active.Contains(this)) s_active.Add(this); }
	void OnDisable() { s_active.Remove(this); }

	public static InvBaseItem FindByID(int id32)
	{
		int dbID = id32 >> 16;
		int id16 = id32 & 0xFFFF;
		foreach (InvDatabase db in s_active)
		{
			if (db.databaseID != dbID) continue;
			foreach (InvBaseItem item in db.items)
				if (item.id16 == id16) return item;
		}
		return null;
	}
}

public class InvEquipment : MonoBehaviour
{
	InvGameItem[] mItems;
	MonoBehaviour[] mAttachments;

	// Puts the item in the slot and returns what was there; an item made for another slot comes back refused.
	public InvGameItem Replace(InvBaseItem.Slot slot, InvGameItem item)
	{
		InvBaseItem baseItem = item != null ? item.baseItem : null;
		if (slot == InvBaseItem.Slot.None)
		{
			if (item != null) Debug.LogWarning("Can't equip \"" + item.name + "\" because it doesn't specify an item slot");
			return item;
		}
		if (baseItem != null && baseItem.slot != slot) return item;
		if (mItems == null) mItems = new InvGameItem[(int)InvBaseItem.Slot._LastDoNotUse];
		InvGameItem prev = mItems[(int)slot - 1];
		mItems[(int)slot - 1] = item;
		AttachVisual(slot, baseItem);
		return prev;
	}

	public InvGameItem Equip(InvGameItem item)
	{
		if (item == null) return null;
		InvBaseItem baseItem = item.baseItem;
		if (baseItem != null) return Replace(baseItem.slot, item);
		Debug.LogWarning("Can't resolve the item ID of " + item.baseItemID);
		return item;
	}

	public InvGameItem GetItem(InvBaseItem.Slot slot)
	{
		int index = (int)slot - 1;
		if (slot != InvBaseItem.Slot.None && mItems != null && index < mItems.Length) return mItems[index];
		return null;
	}

	// The attachment points (InvAttachmentPoint) are the game's own scripts, in the game's assembly, so they are
	// found by name and their slot field and Attach method reached by reflection.
	void AttachVisual(InvBaseItem.Slot slot, InvBaseItem baseItem)
	{
		if (mAttachments == null)
			mAttachments = System.Array.FindAll(GetComponentsInChildren<MonoBehaviour>(), m => m.GetType().Name == "InvAttachmentPoint");
		foreach (MonoBehaviour point in mAttachments)
		{
			if (point == null) continue;
			FieldInfo slotField = point.GetType().GetField("slot");
			MethodInfo attach = point.GetType().GetMethod("Attach", new[] { typeof(GameObject) });
			if (slotField == null || attach == null || (InvBaseItem.Slot)slotField.GetValue(point) != slot) continue;
			var go = (GameObject)attach.Invoke(point, new object[] { baseItem != null ? baseItem.attachment : null });
			Renderer ren = (baseItem != null && go != null) ? go.GetComponent<Renderer>() : null;
			if (ren != null && ren.material != null) ren.material.color = baseItem.color;
		}
	}
}

// A slot button showing one item: clicking picks the item up or puts the carried one down (swapping them).
public abstract class UIItemSlot : MonoBehaviour
{
	public UISprite icon;
	public UIWidget background;
	public UILabel label;

	static InvGameItem mDraggedItem;
	InvGameItem mItem;
	string mText = "";

	protected abstract InvGameItem observedItem { get; }
	protected abstract InvGameItem Replace(InvGameItem item);

	/// <summary>
	/// Unlike NGUI's slot, a click or drop here plays no sound and doesn't set the cursor to the
	/// carried item's icon.
	/// </summary>
	void OnClick()
	{
		if (mDraggedItem != null) OnDrop(null);
		else if (mItem != null) mDraggedItem = Replace(null);
	}

	void OnDrop(GameObject go)
	{
		InvGameItem item = Replace(mDraggedItem);
		mDraggedItem = item;
	}

	void Update()
	{
		InvGameItem i = observedItem;
		if (mItem == i) return;
		mItem = i;
		InvBaseItem baseItem = i != null ? i.baseItem : null;
		if (label != null)
		{
			string itemName = i != null ? i.name : null;
			if (string.IsNullOrEmpty(mText)) mText = label.text;
			label.text = itemName ?? mText;
		}
		if (icon != null)
		{
			if (baseItem == null || baseItem.iconAtlas == null) icon.enabled = false;
			else
			{
				icon.atlas = baseItem.iconAtlas;
				icon.spriteName = baseItem.iconName;
				icon.enabled = true;
				icon.MakePixelPerfect();
			}
		}
		if (background != null) background.color = i != null ? i.color : Color.white;
	}
}

/// <summary>
/// This stub keeps only the item list, while NGUI's UIItemStorage also creates its slot objects
/// from a template in Start.
/// </summary>
public class UIItemStorage : MonoBehaviour
{
	public int maxItemCount = 8;

	List<InvGameItem> mItems = new List<InvGameItem>();

	List<InvGameItem> items
	{
		get
		{
			while (mItems.Count < maxItemCount) mItems.Add(null);
			return mItems;
		}
	}

	public InvGameItem GetItem(int slot) { return slot >= 0 && slot < items.Count ? mItems[slot] : null; }

	public InvGameItem Replace(int slot, InvGameItem item)
	{
		if (slot < 0 || slot >= maxItemCount) return item;
		InvGameItem prev = items[slot];
		mItems[slot] = item;
		return prev;
	}
}
