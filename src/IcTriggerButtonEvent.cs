using UnityEngine;

/// <summary>
/// An entry button of the activity screen. A click sends its activity id (m_index, one of
/// IcActivityPanelManager's activity numbers) and the screen prefab that activity opens through
/// IcCommonUIManager.onRole.
/// </summary>
public class IcTriggerButtonEvent : MonoBehaviour
{
    [SerializeField]
    private int m_index;
    [SerializeField]
    private GameObject m_prefab;

    public GameObject GetPrefab()
    {
        return m_prefab;
    }

    void OnClick()
    {
        if (null != IcCommonUIManager.Instance.onRole)
        {
            IcCommonUIManager.Instance.onRole(m_index, m_prefab);
        }
    }
}
