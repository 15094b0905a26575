using UnityEngine;

/// <summary>
/// The formation window (zhenpanel): one slot for each of the three formation places, showing the
/// hero who stands there (IcPlayer.GetZhenServant). The answers that move a hero redraw its place
/// (IcCommonUIManager.ZhenPanelManage), and the window's line-up tab.
/// </summary>
public class IcZhenPanelManage : MonoBehaviour
{
    private const int ZHEN_COUNT = 3;

    [SerializeField]
    private IcSlot[] m_zhenSlots = new IcSlot[ZHEN_COUNT];

    void OnEnable()
    {
        for (int i = 0; i < ZHEN_COUNT; ++i)
        {
            UpdateServant(i);
        }
    }

    /// <summary>
    /// Shows the hero who now stands at formation place index (0 to 2); an empty place shows an
    /// empty slot.
    /// </summary>
    public void UpdateServant(int index)
    {
        if (index < 0 || index >= m_zhenSlots.Length || m_zhenSlots[index] == null)
        {
            return;
        }
        m_zhenSlots[index].ServedObj = CGameWorld.MainRole().GetZhenServant(index);
        IcPreparingPanelManager pre = GetComponent<IcPreparingPanelManager>();
        if (pre != null)
        {
            pre.UpdateAllServant();
        }
    }
}
