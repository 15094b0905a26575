using System.IO;
using UnityEngine;

/// <summary>
/// A name title over an object in the world. It sits on a child of that object; its label is a
/// copy of the view at assetPath (a prefab path such as "ui/hudTitle.prefab") put on the HUD root,
/// which keeps it over the object on screen.
/// </summary>
public class IcTitle : MonoBehaviour
{
    public string assetPath = string.Empty;

    private string m_text = string.Empty;
    private GameObject m_hud;
    private UILabel m_label;

    public string text
    {
        get { return m_text; }
        set
        {
            m_text = value ?? string.Empty;
            if (m_label != null)
            {
                m_label.text = m_text;
            }
        }
    }

    void Start()
    {
        string path = Path.ChangeExtension(assetPath, null);
        Object prefab = string.IsNullOrEmpty(path) ? null : CGameWorld.GetResources().GetPrefab(path);
        if (prefab == null)
        {
            IcLog.LogWarning(string.Format("title view {0} not found.", assetPath), this);
            return;
        }

        IcHudRoot hudRoot = IcHudRoot.GetInstance();
        m_hud = CUtil.AddChild(hudRoot.gameObject, prefab);
        m_label = m_hud.GetComponentInChildren<UILabel>();
        if (m_label != null)
        {
            m_label.text = m_text;
        }
        hudRoot.AddTitle(this);
    }

    /// <summary>
    /// Shows the label at the title's screen point, as a pixel offset from the screen centre;
    /// hides it while the title is inactive, behind the camera or there is no camera.
    /// </summary>
    public void UpdateHud(Camera mainCamera)
    {
        if (m_hud == null)
        {
            return;
        }

        Vector3 viewPoint = mainCamera != null ? mainCamera.WorldToViewportPoint(transform.position) : Vector3.zero;
        bool visible = mainCamera != null && gameObject.activeInHierarchy && viewPoint.z >= 0f;
        if (m_hud.activeSelf != visible)
        {
            m_hud.SetActive(visible);
        }
        if (visible)
        {
            m_hud.transform.localPosition = new Vector3((viewPoint.x - 0.5f) * Screen.width, (viewPoint.y - 0.5f) * Screen.height, 0f);
        }
    }

    void OnDestroy()
    {
        if (m_hud != null)
        {
            Destroy(m_hud);
        }
    }
}
