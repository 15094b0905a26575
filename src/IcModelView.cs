using UnityEngine;

/// <summary>
/// Shows a role's model on a screen: RefreshView puts the show that role.CreateShow made under
/// m_modelRoot (position zero, turned by m_rotation, scaled by m_scale) and in this view's layer.
/// When another role was shown before, that role's show is destroyed (DestroyShow). RefreshView
/// shows the role's show again after the role made a new one.
/// </summary>
public class IcModelView : MonoBehaviour
{
    [SerializeField]
    private Transform m_modelRoot;
    [SerializeField]
    private Vector3 m_rotation = new Vector3(0f, 180f, 0f);
    [SerializeField]
    private float m_scale = 1f;

    private IcRole m_shownRole;

    private IcRole m_role;

    /// <summary>
    /// Setting the role shows its model at once (RefreshView).
    /// </summary>
    public IcRole role
    {
        get { return m_role; }
        set
        {
            m_role = value;
            RefreshView();
        }
    }

    public void RefreshView()
    {
        Transform root = m_modelRoot != null ? m_modelRoot : transform;
        if (m_shownRole != null && m_shownRole != m_role)
        {
            m_shownRole.DestroyShow();
        }
        m_shownRole = m_role;
        GameObject show = m_role != null ? m_role.GetShowObject() : null;
        if (show == null)
        {
            return;
        }

        Transform t = show.transform;
        t.parent = root;
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.Euler(m_rotation);
        t.localScale = new Vector3(m_scale, m_scale, m_scale);
        SetLayer(t, root.gameObject.layer);
        show.SetActive(true);
    }

    private static void SetLayer(Transform t, int layer)
    {
        t.gameObject.layer = layer;
        for (int i = 0; i < t.childCount; ++i)
        {
            SetLayer(t.GetChild(i), layer);
        }
    }
}
