using UnityEngine;

/// <summary>
/// The trial (shilian) page of the activity panel (prefab/activity_shilian): the resets left today
/// and the result of the last quick trial.
/// </summary>
public class IcTrialMain : MonoBehaviour
{
    public static IcTrialMain instance { get; private set; }

    [SerializeField]
    private UILabel m_remainChance;

    /// <summary>
    /// The quick trial's result lines, one a line.
    /// </summary>
    [SerializeField]
    private UILabel m_quickResult;

    /// <summary>
    /// The effect shown over the page after a quick trial.
    /// </summary>
    [SerializeField]
    private GameObject m_quickEffect;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        UpdateRemainChance(false);
    }

    void OnDestroy()
    {
        if (instance == this)
            instance = null;
    }

    /// <summary>
    /// Shows the trial resets left today (player value 8, 6). bReset: the trial was just reset, so
    /// the last quick trial's result is cleared.
    /// </summary>
    public void UpdateRemainChance(bool bReset)
    {
        if (m_remainChance != null)
        {
            int count = CGameWorld.MainRole().GetDoEven(8, 6);
            m_remainChance.text = count > 0 ? string.Format(Language.Get("FormatDayResetMap"), count) : Language.Get("TextDayDoResetMap");
        }
        if (bReset)
        {
            CGameWorld.GetTrialManager().ClearDisplay();
            if (m_quickResult != null)
            {
                m_quickResult.text = string.Empty;
            }
            if (m_quickEffect != null)
            {
                m_quickEffect.SetActive(false);
            }
        }
    }

    /// <summary>
    /// After a quick trial through iCount levels: shows its result lines and the effect (nothing
    /// to show for 0 levels).
    /// </summary>
    public void SetQuickShiLianEffect(int iCount)
    {
        if (m_quickEffect != null)
        {
            m_quickEffect.SetActive(iCount > 0);
        }
        if (m_quickResult != null)
        {
            m_quickResult.text = string.Join("\n", CGameWorld.GetTrialManager().GetDisplay());
        }
    }
}
