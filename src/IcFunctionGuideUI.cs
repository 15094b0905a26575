using UnityEngine;

/// <summary>
/// Put on the object a function guide leads to (e.g. the first polishing material): while the
/// guide of m_type runs (LorviVanDataManager.FunctionGuideType), Init hangs the guide's tip on the
/// object, a copy of prefab/functionguide tagged as a guide tip (so DeleteGuideTipPanel removes it)
/// whose label tells step m_keyId of that guide (text "FunctionGuide_type_key"). Clicking the
/// object removes the tip.
/// </summary>
public class IcFunctionGuideUI : MonoBehaviour
{
    private const string TIP_PREFAB_PATH = "prefab/functionguide";

    public EFunctionGuideType m_type;
    /// <summary>
    /// The step of the guide this object stands for.
    /// </summary>
    public int m_keyId;

    private GameObject m_tip;

    public void Init()
    {
        if (CGameWorld.GetUIDataManager().FunctionGuideType != m_type || m_tip != null)
        {
            return;
        }
        Object prefab = CGameWorld.GetResources().GetPrefab(TIP_PREFAB_PATH);
        if (prefab == null)
        {
            IcLog.LogError(string.Format("function guide tip {0} not found.", TIP_PREFAB_PATH));
            return;
        }
        m_tip = CUtil.AddChild(gameObject, prefab);
        m_tip.tag = LorviVanDefine.NEW_GUIDE_TAG_NAME;
        UILabel label = m_tip.GetComponentInChildren<UILabel>();
        if (label != null)
        {
            label.text = Language.Get(string.Format("FunctionGuide_{0}_{1}", (int)m_type, m_keyId));
        }
    }

    void OnClick()
    {
        if (m_tip != null)
        {
            CUtil.Destroy(m_tip);
            m_tip = null;
        }
    }
}
