using UnityEngine;

/// <summary>
/// The scene's two cameras, set in the inspector (the scene, here the host, creates them):
/// mainCamera looks at the map and uiCamera draws the NGUI windows. They are read from Start on,
/// before Init. Once a map is entered the main camera follows the fight role.
/// </summary>
public class IcCameraManager : MonoBehaviour
{
    public Camera mainCamera = null;
    public Camera uiCamera = null;

    /// <summary>
    /// Where the main camera stands from the role it follows.
    /// </summary>
    public Vector3 m_followOffset = new Vector3(0f, 12f, -10f);

    /// <summary>
    /// How fast the main camera closes on its place: the part of the way covered per second.
    /// </summary>
    public float m_followSpeed = 5f;

    private bool m_bInit = false;
    private bool m_bHasTarget = false;
    private Vector3 m_targetPosition = Vector3.zero;

    /// <summary>
    /// False when either camera is missing.
    /// </summary>
    public bool Init()
    {
        if (mainCamera == null)
        {
            IcLog.LogError("main camera not set.");
            return false;
        }
        if (uiCamera == null)
        {
            IcLog.LogError("ui camera not set.");
            return false;
        }
        m_bInit = true;
        return true;
    }

    /// <summary>
    /// Takes the fight role as the target while it stands on a map. Unity also sends Update as a
    /// message, before Init too; taking the target twice a frame changes nothing.
    /// </summary>
    public void Update()
    {
        m_bHasTarget = false;
        IcSceneManager scene = CGameWorld.GetSceneManager();
        if (!m_bInit || scene == null || scene.GetCurrentMap() == null)
        {
            return;
        }

        IcRole role = CGameWorld.FightRole();
        if (role == null || !role.IsExist())
        {
            return;
        }

        m_targetPosition = role.GetPosition();
        m_bHasTarget = true;
    }

    /// <summary>
    /// After every role has moved, brings the main camera toward its place behind the target and
    /// turns it to the target.
    /// </summary>
    public void OnLateUpdate()
    {
        if (!m_bHasTarget || mainCamera == null)
        {
            return;
        }

        Transform cam = mainCamera.transform;
        Vector3 wanted = m_targetPosition + m_followOffset;
        cam.position = Vector3.Lerp(cam.position, wanted, m_followSpeed * Time.deltaTime);
        cam.LookAt(m_targetPosition);
    }
}
