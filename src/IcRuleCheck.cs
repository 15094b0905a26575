using UnityEngine;

/// <summary>
/// The rules popup: the rules of the screen it was opened from (LorviVanDataManager.ruleType, the
/// text of the rule type's name in the "rule" sheet, e.g. "ERT_Challenge") and a close button.
/// CreateInstance puts a copy of prefab/rulecheck over the screens; the caller sets ruleType after
/// it, so the text is read when the popup starts.
/// </summary>
public class IcRuleCheck : MonoBehaviour
{
    private const string PREFAB_PATH = "prefab/rulecheck";

    [SerializeField]
    private UILabel m_content = null;
    [SerializeField]
    private GameObject m_closeButton = null;

    /// <summary>
    /// A new popup under the common UI root, in front of the windows (z -500); null when there is
    /// no UI root or no view at prefab/rulecheck.
    /// </summary>
    public static IcRuleCheck CreateInstance()
    {
        if (IcCommonUIManager.Instance == null)
        {
            return null;
        }
        Object prefab = CGameWorld.GetResources().GetPrefab(PREFAB_PATH);
        if (prefab == null)
        {
            IcLog.LogError(string.Format("rule popup {0} not found.", PREFAB_PATH));
            return null;
        }
        GameObject go = CUtil.AddChild(IcCommonUIManager.Instance.gameObject, prefab);
        go.transform.localPosition = new Vector3(0, 0, -500.0f);
        IcRuleCheck rule = go.GetComponent<IcRuleCheck>();
        if (rule == null)
        {
            IcLog.LogError("IcRuleCheck component can not be found in the rule popup.");
            CUtil.Destroy(go);
        }
        return rule;
    }

    void Start()
    {
        if (m_closeButton != null)
        {
            UIEventListener.Get(m_closeButton).onClick = TriggerCloseButton;
        }
        if (m_content != null)
        {
            m_content.text = Language.Get(CGameWorld.GetUIDataManager().ruleType.ToString(), "rule");
        }
    }

    private void TriggerCloseButton(GameObject go)
    {
        CUtil.Destroy(gameObject);
    }
}
