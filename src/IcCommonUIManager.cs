using UnityEngine;

/// <summary>
/// The screens' common entry: opens, shows and closes windows through the UI manager, knows the main
/// window of the current map, and keeps the screen managers that register themselves while their
/// windows are open. It lives on the UI root of the scene.
/// </summary>
public class IcCommonUIManager : MonoBehaviour
{
    public delegate void OnObjDelegate(object obj);
    public delegate void OnStringDelegate(string str);

    private static IcCommonUIManager s_instance;

    /// <summary>
    /// The background behind the windows, darkened while a full window is up.
    /// </summary>
    public UIWidget m_gameBackground = null;

    /// <summary>
    /// Seconds a window fades in when it opens with fading.
    /// </summary>
    public float m_fadeInTime = 0.3f;

    public OnObjDelegate OnObj;
    public OnStringDelegate OnString;

    public IcLoginPanelManager LoginPanelManage { get; set; }
    public IcRankingPanelManage RankingPanelManage { get; set; }
    public EMaterialDefault gotoTarget { get; set; }
    public bool TaskStarted { get; set; }
    public bool TaskFinished { get; set; }
    public bool FightDeadChooseEnable { get; set; }
    /// <summary>
    /// Whether the city's task state shows the auto-route marker.
    /// </summary>
    public bool TaskStateAutoRoutEnable { get; set; }

    public static IcCommonUIManager Instance
    {
        get { return s_instance; }
    }

    void Awake()
    {
        s_instance = this;
    }

    void OnDestroy()
    {
        if (s_instance == this)
            s_instance = null;
    }

    public void ShowWindow(string name, EWindowOpenType type = EWindowOpenType.EWT_None, bool bFadeIn = true)
    {
        CGameWorld.GetUIManager().AddWindow(name, type, bFadeIn ? m_fadeInTime : 0f);
    }

    public void SetWindow(string name, bool bShow)
    {
        CGameWorld.GetUIManager().ShowWindow(name, bShow);
    }

    public void DeleteWindow(string name)
    {
        CGameWorld.GetUIManager().RemoveWindow(name);
    }

    public void DestoryPanel(GameObject panel)
    {
        CUtil.Destroy(panel);
    }

    /// <summary>
    /// The main window of the current map: the city window in the city (and before any map), the
    /// arena fight window on arena, guild melee and challenge maps, the fight window elsewhere.
    /// </summary>
    public string GetMapType()
    {
        CBaseMap map = CGameWorld.GetMap();
        if (map == null || map.IsMainCityMap())
            return LorviVanDefine.CITY_PANEL;
        if (map.IsArenaMap() || map.IsGuildLuanZhanMap() || map.IsChallengeMap())
            return LorviVanDefine.ARENA_FIGHT_UI;
        return LorviVanDefine.FIGHT_PANEL;
    }

    /// <summary>
    /// Shows the background at alpha, or hides it.
    /// </summary>
    public void SetGameBackground(float alpha, bool bShow = false)
    {
        if (m_gameBackground == null)
            return;
        m_gameBackground.alpha = alpha;
        m_gameBackground.gameObject.SetActive(bShow);
    }

    /// <summary>
    /// The panel starts at the offset and slides to its place.
    /// </summary>
    public void ConvertPanelPosition(GameObject panel, Vector3 from)
    {
        Vector3 to = panel.transform.localPosition;
        panel.transform.localPosition = from;
        TweenPosition.Begin(panel, m_fadeInTime, to);
    }

    public IcDemoPanel DemoPanel
    {
        get { return FindInWindow<IcDemoPanel>(LorviVanDefine.DEMO_PANEL); }
    }

    public IcTaskDialogUIManage TaskDialogUIManage
    {
        get { return FindInWindow<IcTaskDialogUIManage>(LorviVanDefine.TASK_DIALOG_PANEL); }
    }

    public IcActivityYuanZhengShopUI GetYzShopUI()
    {
        return FindInWindow<IcActivityYuanZhengShopUI>(LorviVanDefine.ACTIVITY_PANEL);
    }

    public void SetTaskStateUIIconState(string iconState)
    {
        IcTaskStateUI taskState = FindInWindow<IcTaskStateUI>(LorviVanDefine.CITY_PANEL);
        if (taskState != null)
            taskState.SetIconState(iconState);
    }

    /// <summary>
    /// Shows the experience a task gave, as a line in the message queue.
    /// </summary>
    public void SetAwardEffect(int exp)
    {
        if (exp > 0)
            IcMessageQueue.PushMessage(string.Format(Language.Get("TextAwardExp"), exp));
    }

    private T FindInWindow<T>(string windowName) where T : Component
    {
        if (CGameWorld.GetUIManager() == null)
            return null;
        IcWindow win = CGameWorld.GetUIManager().GetWindow(windowName);
        return win == null ? null : win.GetComponentInChildren<T>();
    }
}
