using UnityEngine;

/// <summary>
/// The settlement of a secret realm sweep: the realm's name and the awards it gives (its award
/// types and amounts, one slot each); empty award places are hidden. It closes with its button.
/// </summary>
public class IcMapSaoDangJieSuanUI : MonoBehaviour
{
    [SerializeField]
    private UILabel m_name;
    [SerializeField]
    private IcSlot[] m_awardSlots = new IcSlot[2];
    [SerializeField]
    private GameObject m_closeButton;

    void Start()
    {
        if (m_closeButton != null)
        {
            UIEventListener.Get(m_closeButton).onClick = TriggerCloseButton;
        }
    }

    public void SetMiJingSaoDangInfo(int mijingId)
    {
        stMiJingData data = CGameWorld.GetRoleManager().FindMiJing(mijingId);
        if (data == null)
        {
            return;
        }
        if (m_name != null)
        {
            m_name.text = data.GetName();
        }
        for (int i = 0; i < m_awardSlots.Length; ++i)
        {
            IcSlot slot = m_awardSlots[i];
            if (slot == null)
            {
                continue;
            }
            bool bShow = i < data.iAwardType.Length && data.iAwardType[i] != 0;
            slot.gameObject.SetActive(bShow);
            if (bShow)
            {
                slot.SetAwardSlot((EAwardType)data.iAwardType[i], data.iAwardVals[i]);
            }
        }
    }

    private void TriggerCloseButton(GameObject go)
    {
        gameObject.SetActive(false);
    }
}
