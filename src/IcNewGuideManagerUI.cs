using UnityEngine;

/// <summary>
/// The new-player guide. While IsInNewGuild is set the guide leads the player and other screens hold
/// back (no shop pop-up, the back key asks to quit). The guide walks the steps of IcGuideManager:
/// each step leads the player to a window (the guide sprites on the buttons that open it show the
/// way, see IcGuideSpriteUI), from the role level the step needs. A step is done when its window is
/// on screen at a HandleGuild call; after the last step the guide ends.
/// </summary>
public class IcNewGuideManagerUI : MonoBehaviour
{
    private const string GUIDE_DONE_KEY = "NewGuideSkipped";

    public static IcNewGuideManagerUI Instance { get; private set; }

    /// <summary>
    /// Skips the guide (OnTriggerSkipButton); shown only while the guide runs.
    /// </summary>
    [SerializeField]
    private GameObject m_skipButton;

    public bool IsInNewGuild { get; set; }

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        if (m_skipButton != null)
        {
            UIEventListener.Get(m_skipButton).onClick = OnTriggerSkipButton;
        }
        UpdateSkipButton();
    }

    void OnDestroy()
    {
        if (Instance == this)
            Instance = null;
    }

    /// <summary>
    /// Ends the guide for this run of the game, as at a logout or an account switch. It is not
    /// remembered: a start with the guide over opens the shop (LorviVanManager.SetShowShop), which
    /// only a guide walked to its last step (HandleGuild) leads to.
    /// </summary>
    public void SkipNewGuide()
    {
        IsInNewGuild = false;
        IcGuideSpriteUI.RefreshAll();
        UpdateSkipButton();
    }

    /// <summary>
    /// The skip button: the player leaves the guide, and the function guide with its tips goes too.
    /// </summary>
    public void OnTriggerSkipButton(GameObject go)
    {
        SkipNewGuide();
        DeleteFunctionGuide(true);
    }

    /// <summary>
    /// Ends the function guide that is running (LorviVanDataManager.FunctionGuideType and
    /// INewFunctionId): any one when type is 0, otherwise only a guide of that type. With
    /// bDeleteTips its tips on the screens are removed as well.
    /// </summary>
    public void DeleteFunctionGuide(bool bDeleteTips = false, EFunctionGuideType type = 0)
    {
        LorviVanDataManager data = CGameWorld.GetUIDataManager();
        if (type != 0 && data.FunctionGuideType != type)
        {
            return;
        }
        data.FunctionGuideType = 0;
        data.INewFunctionId = 0;
        if (bDeleteTips)
        {
            data.DeleteGuideTipPanel();
        }
    }

    private void UpdateSkipButton()
    {
        if (m_skipButton != null)
        {
            m_skipButton.SetActive(IsInNewGuild);
        }
    }

    /// <summary>
    /// Takes the guide up when the role has entered the game: from its first step, unless it was
    /// finished on this device.
    /// </summary>
    public void SetGuildId()
    {
        IcGuideManager guide = CGameWorld.GetGuideManager();
        if (PlayerPrefs.GetInt(GUIDE_DONE_KEY, 0) == 1)
        {
            guide.KeyId = 0;
            IsInNewGuild = false;
        }
        else
        {
            guide.KeyId = guide.GetFirstId();
            IsInNewGuild = guide.KeyId != 0;
        }
        IcGuideSpriteUI.RefreshAll();
        UpdateSkipButton();
    }

    /// <summary>
    /// Called after each action that may complete the current step: when the step's window is on
    /// screen, the guide moves to the next step, or ends after the last one.
    /// </summary>
    public void HandleGuild()
    {
        string window = GetGuideWindow();
        if (window == null || !CGameWorld.GetUIManager().IsWindowShow(window))
        {
            return;
        }
        IcGuideManager guide = CGameWorld.GetGuideManager();
        guide.KeyId = guide.GetNextId(guide.KeyId);
        if (guide.KeyId == 0)
        {
            IsInNewGuild = false;
            PlayerPrefs.SetInt(GUIDE_DONE_KEY, 1);
        }
        IcGuideSpriteUI.RefreshAll();
        UpdateSkipButton();
    }

    /// <summary>
    /// The window the current step leads to; null when the guide is not running or the role is
    /// below the level the step needs.
    /// </summary>
    public string GetGuideWindow()
    {
        if (!IsInNewGuild)
        {
            return null;
        }
        IcGuideManager guide = CGameWorld.GetGuideManager();
        IcPlayer player = CGameWorld.MainRole();
        if (guide == null || guide.KeyId == 0 || player == null)
        {
            return null;
        }
        if (player.GetLevel() < guide.GetNeedLevel(guide.KeyId))
        {
            return null;
        }
        return guide.GetWindow(guide.KeyId);
    }
}
