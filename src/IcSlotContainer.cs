/*
 * Abstract base for grids of IcSlot elements that holds layout settings, counts and the slot
 * template. On Start it logs an error when the template lacks an IcSlot component. Subclasses
 * supply slot lookup, replacement and element creation.
 */
using UnityEngine;

public abstract class IcSlotContainer : MonoBehaviour
{
    #region public values
    public int maxRows;
    public int maxColumns;
    public int maxCount;
    public int count;

    public int spacing = 64;
    public int padding = 2;

    public GameObject template;
    public UIWidget background;
    #endregion

    void Start()
    {
        if (template == null || template.GetComponent<IcSlot>() == null)
        {
            IcLog.LogError("must offer a template of IcSlot to build container.");
        }
    }

    public abstract IcSlotObject GetObject(int iSlot);
    public abstract IcSlotObject Replace(int slot, IcSlotObject item);

    public abstract void InitElements();
}
