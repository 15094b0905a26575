/*
 * Drives the chat window. Awake pulls the five channel logs from the shared chat data. Start
 * restores the unsent draft, records the world panel's clip range and the tab highlight's
 * transform, opens the requested tab and registers itself with IcCommonUIManager. Each tab handler
 * hides all panels, rebuilds one panel from its log and updates the private-name prefix and input
 * layout. Every frame, Update appends the newest finished log to the matching panel or the world
 * panel, and the arrow keys recall sent lines. m_panelSizeY tracks each panel's stacked height so
 * appended entries land below earlier ones and the panel scrolls once content passes the clip
 * height.
 */
using UnityEngine;
using System.Collections.Generic;


public class IcChatUIManager : IcSwitchEffect {

    public Transform worldTr;
    public Transform whispleTr;
    public Transform guildTr;
    public Transform teamTr;
    public Transform systemTr;

    public UISprite buttonDownSprite;

    public UIPanel worldPanel;
    public UIPanel privatePanel;
    public UIPanel guildPanel;
    public UIPanel teamPanel;
    public UIPanel systemPanel;
    public UIDragPanelContents m_contents;

    public GameObject chatlog;

    public IcInput _input;
    public UILabel selectLab;
    public GameObject faceButton;

    public UISprite m_MicSprit;
    public GameObject m_MicBtn;
    public GameObject m_RecordBtn;
    public UISprite m_RecordSprite;
    public Transform m_speek;
	
    /// <summary>
    /// Running height used only while UpdateAllChatData rebuilds a panel.
    /// </summary>
    private float chatlogsSizeY;
    /// <summary>
    /// Stacked height of the entries in each panel, reset by a full rebuild and grown by each
    /// append.
    /// </summary>
    private Dictionary<GameObject, float> m_panelSizeY = new Dictionary<GameObject, float>();
    /// <summary>
    /// Clip range of the world panel captured in Start. Its w is the height past which every panel
    /// scrolls, and its y is added in RoleToPosition. It stays zero if worldPanel is unset.
    /// </summary>
    private Vector4 chatClipping;

    /// <summary>
    /// The highlight sprite's local transform from the prefab, reapplied whenever the sprite is
    /// reparented under another tab.
    /// </summary>
    private Vector3 buttonDownPosition;
    private Vector3 buttonDownScale;

    [SerializeField]private UILabel m_targetName;
    private List<LogData> m_worldList;
    private List<LogData> m_privateList;
    private List<LogData> m_guildList;
    private List<LogData> m_teamList;
    private List<LogData> m_systemList;
    /// <summary>
    /// Lines sent from this window, recalled with the arrow keys in Update.
    /// </summary>
    private List<string> m_selectList = new List<string>();

    /// <summary>
    /// Index into m_selectList; it starts at 0, so the first Up press shows the last line sent.
    /// </summary>
    private int m_selectIndex;

    [SerializeField]
    private Transform m_inputTextTrs;
    [SerializeField]
    private IcRichText m_privateNameLab;

    /// <summary>
    /// Input field position and line width when no private-name prefix is shown; the private layout
    /// shifts right from these by the prefix width.
    /// </summary>
    private Vector3 m_pos0 = new Vector3(-432f, 44f, 0f);
    private int m_lineWidth = 570;

    /// <summary>
    /// Record button position and background scale for the same no-prefix layout; RecardBtnPos
    /// derives the private layout from them.
    /// </summary>
    private Vector3 m_posRecord = new Vector3(-208f, 19f, -12f);
    private Vector3 m_ScaleRecordSplite = new Vector3(583f, 45f, 1f);

    [SerializeField]
    private GameObject m_showOperateParent;
    [SerializeField]
    private GameObject m_showOperatePrefab;

    [HideInInspector]
    public bool isMusic;
    [HideInInspector]
    public bool isSoundEffect;
    float boxCenter = 88f;
    float boxSize = 610f;
    bool CurrentIsVoice = false;
    void Start()
    {
        
        // Restores the draft kept in the shared send data; it survives closing the window unless
        // ReducePanelPosition clears it.
        InitInPutData();
        if (worldPanel != null)
        {
            InitializePosition();
        }
        if (buttonDownSprite != null)
        {
            InitTransformInfo();
        }
        // Start runs after Awake, so the channel lists from InitChatList are in place before
        // InitTriggers rebuilds a panel.
        InitTriggers();
        InitVoice();
        IcCommonUIManager.Instance.ChatUIManage = this;

        CGameWorld.GetSDKManager().DoSomething("0");
    }

    void OnDestroy()
    {
        IcCommonUIManager.Instance.ChatUIManage = null;
    }

    void InitTriggers()
    {
        // gotoTarget is set by whichever screen opened chat. Private opens the whisper tab with
        // the remembered role name, guild opens the guild tab, and anything else opens the world
        // tab.
        switch (IcCommonUIManager.Instance.gotoTarget)
        {
            case EMaterialDefault.EMD_ChatPrivate:

                targetName = CGameWorld.GetUIDataManager().PrivateRoleName;
                ButtonWhispleEvent();
                break;
            case EMaterialDefault.EMD_ChatGuild:

      
                   ButtonGuildEvent();
                   break;

            default:
                ButtonWorldEvent();
                break;
        }

        // Both requests are consumed, so a later opening falls back to the world tab with no
        // target.
        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_None;
        CGameWorld.GetUIDataManager().PrivateRoleName = string.Empty;

    }

    void InitializePosition()
    {
        chatClipping = worldPanel.clipRange;
    }

    void InitInPutData()
    {
        _input.text = CGameWorld.GetUIManager().GetSendChatData().GetDataMsg();
    }


    bool GetAllOption()
    {
        // Returns false without changing anything when any tab or panel is unassigned.
        if (worldTr == null || whispleTr == null || guildTr == null || teamTr == null || systemTr == null || worldPanel == null || privatePanel == null || guildPanel == null || teamPanel == null || systemPanel == null)
        {
            return false;
        }

        SetAllLableWrite();

        // All panels are hidden and the tab labels reset to white; the caller then shows one
        // panel.
        worldPanel.alpha = 0.0f;
        privatePanel.alpha = 0.0f;
        guildPanel.alpha = 0.0f;
        teamPanel.alpha = 0.0f;
        systemPanel.alpha = 0.0f;

        return true;
    }

    void ButtonWorldEvent()
    {
        if (!GetAllOption())
            return;

        ShowSelectionPanel(worldTr, worldPanel);
        // The numbers given to CurrentChannel (0 world, 1 guild, 2 team, 3 private, 5 system) are
        // passed as channel ids to CheckChat and SendChat and compared with EMsgChannel values in
        // UpdateChatContent.
        CurrentChannel = 0;
        UpdateAllChatData(m_worldList, worldPanel.gameObject,0);
        worldPanel.alpha = 1.0f;
        SetTarName();
    }

    public void ButtonWhispleEvent()
    {
        if (!GetAllOption())
            return;

        ShowSelectionPanel(whispleTr, privatePanel);

        CurrentChannel = 3;
        UpdateAllChatData(m_privateList, privatePanel.gameObject, 3);
        SetTarName();
        privatePanel.alpha = 1.0f;
        // Opening the private tab clears the unread-chat flag.
        IcCommonUIManager.Instance.ChatTip = false;

    }

    void ButtonGuildEvent()
    {
        // A guild id below 1 means no guild: a message is shown and the current tab stays as it
        // was.
        if (CGameWorld.MainRole().m_iGuildId < 1)
        {
            IcMessageQueue.PushMessage(Language.Get("EToClientMsg_71"));
            return;
        }

        if (!GetAllOption())
            return;

        ShowSelectionPanel(guildTr, guildPanel);

        CurrentChannel = 1;
        UpdateAllChatData(m_guildList, guildPanel.gameObject, 1);
        guildPanel.alpha = 1.0f;
        SetTarName();
    }

    void ButtonTeamEvent()
    {
        if (!GetAllOption())
            return;

        ShowSelectionPanel(teamTr, teamPanel);

        CurrentChannel = 2;
        UpdateAllChatData(m_teamList, teamPanel.gameObject,2);
        teamPanel.alpha = 1.0f;
        SetTarName();
    }

    void ButtonSystemEvent()
    {
        if (!GetAllOption())
            return;

        ShowSelectionPanel(systemTr, systemPanel);

        CurrentChannel = 5;
        UpdateAllChatData(m_systemList, systemPanel.gameObject,5);
        systemPanel.alpha = 1.0f;
        SetTarName();
    }

    void SetAllLableWrite()
    {
        SetLableWrite(worldTr);
        SetLableWrite(whispleTr);
        SetLableWrite(guildTr);
        SetLableWrite(teamTr);
        SetLableWrite(systemTr);
    }

    void ShowSelectionPanel(Transform tr, UIPanel panel)
    {
        // Moves the highlight under the chosen tab, copies its label into selectLab, and points
        // the drag contents at this panel so dragging scrolls the visible list.
        SetObjSpriteParent(tr);
        SetSelectLab(tr);
        if (m_contents != null && panel.GetComponent<UIDraggablePanel>() != null)
        {
            m_contents.draggablePanel = panel.GetComponent<UIDraggablePanel>();
        }
    }

    void InitTransformInfo()
    {
        buttonDownPosition = buttonDownSprite.transform.localPosition;
        buttonDownScale = buttonDownSprite.transform.localScale;
    }

    void SetObjSpriteParent(Transform tr)
    {
        if (buttonDownSprite == null)
        {
            return;
        }
        buttonDownSprite.transform.parent = tr;
        buttonDownSprite.transform.localPosition = buttonDownPosition;
        buttonDownSprite.transform.localScale = buttonDownScale;
    }

    void SetLableWrite(Transform tr)
    {
        UILabel label = tr.GetComponentInChildren<UILabel>();
        if (label != null)
        {
            label.color = Color.white;
        }
    }

    void SetSelectLab(Transform trs)
    {
        UILabel labalName = trs.GetComponentInChildren<UILabel>();
        if (labalName == null || selectLab == null)
            return;
        selectLab.text = labalName.text;
    }

    void ReducePanelPosition()
    {
        CGameWorld.GetSDKManager().DoSomething("1");

        // Closes the chat window and reopens the guild panel when closeType says chat came from
        // it, otherwise the current map window.
        IcCommonUIManager.Instance.DeleteWindow("citychat");
        switch (CGameWorld.GetUIDataManager().closeType)
        {
            case ECloseType.ECT_GuildPanel:
                IcCommonUIManager.Instance.SetWindow("myguildpanel", true);
                IcCommonUIManager.Instance.SetGameBackground(1f, true);
                break;
            default:
                IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
                break;
        }

        // Clearing the shared send data discards the draft that InitInPutData would otherwise
        // restore next time.
        CGameWorld.GetUIManager().GetSendChatData().Clear();
        IcCommonUIManager.Instance.ChatTip = false;

        CGameWorld.GetUIDataManager().closeType = ECloseType.ECT_None;
        

    }

    string TargetNameText
    {
        set
        {
            if (null != m_targetName)
            {
                m_targetName.text = value;
            }
        }
    }

    public string targetName
    {
        set;
        get;
    }

    public void SetTarName()
    {
        // Only the private channel shows a target: the prefix label gets the name in colour markup
        // followed by a colon, or nothing when there is no target yet.
        if (CurrentChannel == 3)
        {
            if (string.IsNullOrEmpty(targetName)) // 私聊会话窗口为空时，名字为null
            {
                PrivateName = string.Empty;
            }
            else
            {
                PrivateName = string.Format("#c02{0}: /c", targetName);
            }
            // The prefix text is set before the layout calls because they read its text and width.
            TargetNameText = targetName;
            CalculateInputPos(true);
            RecardBtnPos(true);
        }
        else
        {
            PrivateName = string.Empty;
            TargetNameText = string.Empty;

            CalculateInputPos(false);
            RecardBtnPos(false);
        }
    }

    public void RoleToPosition(UIPanel mpanel, GameObject go,float _y)
    {
        // Converts two points into the panel's local space: the clip centre raised by
        // chatClipping.y, and the child's position lowered by _y, the child's height. Their
        // difference is the scroll needed. Axes with zero drag scale are left unchanged, and
        // SpringPanel animates the panel there at strength 8.
        Transform pTrans = mpanel.cachedTransform;
        Vector4 clip = mpanel.clipRange;
        Vector3 myPos = pTrans.localPosition;

        myPos.x += clip.x;
        myPos.y += clip.y + chatClipping.y;

        Vector3 absPanelPos = pTrans.parent.TransformPoint(myPos);
        Vector3 tarPos = (go.transform.localPosition - new Vector3(0f, _y, 0f));
        
        Vector3 absChildPos = pTrans.TransformPoint(tarPos);

        Vector3 relative = pTrans.InverseTransformPoint(absChildPos);
        Vector3 absCursor = pTrans.InverseTransformPoint(absPanelPos);
        Vector3 offset = (relative - absCursor);
        UIDraggablePanel draggablePanel = mpanel.GetComponent<UIDraggablePanel>();

        if (draggablePanel.scale.x == 0f)
            offset.x = 0f;

        if (draggablePanel.scale.y == 0f)
            offset.y = 0f;

        if (draggablePanel.scale.z == 0f)
            offset.z = 0f;

        SpringPanel.Begin(draggablePanel.gameObject, pTrans.localPosition - offset, 8f);
    }

    #region send button
    void ButtonSendEvent()
    {
        // Channel 5 is the system tab, where sending is refused with a message.
        if (CurrentChannel != 5)
        {
            // CheckChat validates the channel, text and target before SendChat; only a line that
            // passes is kept in the recall history and cleared from the input.
            bool iIsSend = CGameWorld.GetGameHandler().CheckChat((sbyte)CurrentChannel, _input.text, targetName);
            if (iIsSend) // 消息发送验证
            {
                CGameWorld.GetGameHandler().SendChat((sbyte)CurrentChannel, _input.text, targetName);
                m_selectList.Add(_input.text);
                _input.text = string.Empty;
            }
        }
        else
        {
            IcMessageQueue.PushMessage(Language.Get("Error_Chat_System"));
        }
    }
    #endregion

    #region chat channel
    public int CurrentChannel
    {
        get;
        set;
    }
    #endregion

    private IcChatUIData ChatData
    {
        get
        {
            // Looked up on every access, and null when the UI manager is missing; InitChatList and
            // UpdateChatContent then skip their work.
            if (null != CGameWorld.GetUIManager())
            {
                return CGameWorld.GetUIManager().GetChatUIData();
            }

            return null;
        }
    }

    #region UpdateAndAwake
    void Awake()
    {
        InitChatList();
    }

    void InitChatList()
    {
        if (ChatData != null)
        {
            // Clears any pending finished-send flag so that Update reacts to logs arriving after
            // the window opens.
            ChatData.IsFinishSend = false;

            m_worldList = ChatData.GetWorldList();
            m_privateList = ChatData.GetPrivateList();
            m_guildList = ChatData.GetGuildChatList();
            m_teamList = ChatData.GetTeamList();
            m_systemList = ChatData.GetSystemList();
        }

        IcCommonUIManager.Instance.IsFightChat = false;
    }

    LogData GetData(int id, string sender, string message)
    {
        // Stamps the entry with the current local time as a long time string; m_type and the other
        // fields keep their defaults.
        System.DateTime dt = System.DateTime.Now;
        string timeMsg = dt.ToLongTimeString().ToString();
        LogData ld = new LogData
        {
            m_sender = sender,
            m_id = id,
            m_msg = message,
            m_time = timeMsg,
        };

        return ld;
    }

    void UpdateAllChatData(List<LogData> list, GameObject chatlogs,sbyte channel)
    {
        // Full rebuild: the panel's old entries are destroyed and its running height restarts at
        // 0.
        CUtil.DeleteAllChildren(chatlogs);
        chatlogsSizeY = 0f;
        m_panelSizeY[chatlogs] = 0f;
        for (int i = 0; i < list.Count; i++)
        {
            GameObject go = NGUITools.AddChild(chatlogs, chatlog);
            IcChatlog logInfo = go.GetComponent<IcChatlog>();

            if (logInfo == null)
            {
                // Stops the rebuild when the prefab has no IcChatlog; entries already added stay.
                return;
            }

            logInfo.SetRichtextContent(list[i],channel);

            // Each entry is placed at minus the summed height of the entries before it, and a
            // one-entry list sits at 0. Example: heights 40 and 60 put the second entry at y -40
            // and leave 100 in m_panelSizeY.
            if (list.Count > 1)
            {
                go.transform.localPosition = new Vector3(0f, -chatlogsSizeY, -1.0f);
            }
            else
            {
                go.transform.localPosition = new Vector3(0f, 0f, -1.0f);
            }

     
            float sizeY = logInfo.GetChatLogSize();
            chatlogsSizeY +=sizeY;
            m_panelSizeY[chatlogs] = chatlogsSizeY;
            // A zero total means the entry reported no size because a part was missing, and layout
            // stops there.
            if (chatlogsSizeY == 0)
            {
                return;
            }
            // Once content is taller than the clip height, the panel scrolls to the entry just
            // added; this happens for each entry past the limit.
            if (chatlogsSizeY > chatClipping.w)
                RoleToPosition(chatlogs.GetComponent<UIPanel>(),go, sizeY);
        }
    }

    void UpdateCurrentChatInfo(UIPanel chatlogs, List<LogData> list, LogData data)
    {
        UpdateCurrentChatInfo(chatlogs, list, data, -1);
    }
    /// <summary>
    /// Appends one entry and keeps at most about 20 children. With 23 children, the first 3 are
    /// destroyed. Placement continues from this panel's own running total, kept since its last
    /// full rebuild.
    /// </summary>
    void UpdateCurrentChatInfo(UIPanel chatlogs, List<LogData> list, LogData data,sbyte channel)
    {
        if (chatlogs == null || chatlog == null)
        {
            return; 
        }
        // The new entry is added before counting, so it is among the children kept.
        GameObject go = NGUITools.AddChild(chatlogs.gameObject, chatlog);
        IcChatlog logInfo = go.GetComponent<IcChatlog>();
        if (logInfo == null)
        {
            return;
        }

        if (chatlogs.cachedTransform.childCount > 20)
        {
            int num = chatlogs.cachedTransform.childCount - 20;
            for (int i = 0; i < num; i++)
            {
                CUtil.Destroy(chatlogs.cachedTransform.GetChild(i).gameObject);
            }
        }
        logInfo.SetRichtextContent(data, channel);
        // An echo of the player's own message clears the input field.
        if (data.m_id == CGameWorld.MainRole().m_iDataId)
        {
            _input.text = string.Empty;
        }

        float panelSizeY;
        // A panel that was never rebuilt has no entry here, so its height starts from 0.
        m_panelSizeY.TryGetValue(chatlogs.gameObject, out panelSizeY);
        if (list.Count > 1)
        {
            go.transform.localPosition = new Vector3(0f, -panelSizeY, -1.0f);
        }
        else
        {
            go.transform.localPosition = new Vector3(0f, 0f, -1.0f);
        }

     
        float sizeY = logInfo.GetChatLogSize();
        panelSizeY +=sizeY;
        m_panelSizeY[chatlogs.gameObject] = panelSizeY;

        if (panelSizeY == 0)
        {
            return;
        }
        if (panelSizeY > chatClipping.w)
            RoleToPosition(chatlogs,go, sizeY);
    }

    void Update()
    {
        UpdateChatContent();

        // Up steps back through sent lines and wraps from the first to the last; with three lines,
        // index 0 becomes 2.
        if (Input.GetKeyDown(KeyCode.UpArrow) && m_selectList.Count > 0)
        {
            m_selectIndex -= 1;
            if (m_selectIndex < 0)
            {
                m_selectIndex = m_selectList.Count - 1;
            }

            _input.text = m_selectList[m_selectIndex];
            
        }

        // Down steps forward and wraps from the last line to the first.
        if (Input.GetKeyDown(KeyCode.DownArrow) && m_selectList.Count > 0)
        {
            m_selectIndex += 1;
            if (m_selectIndex > m_selectList.Count - 1)
            {
                m_selectIndex = 0;
            }

            _input.text = m_selectList[m_selectIndex];
           
        }

    }
    #endregion

    #region update information
    void UpdateChatContent()
    {
        // Nothing is appended while offline; the flag stays set and is handled once the game is
        // back online.
        if (!CGameWorld.IsGameOnline())
            return;
        if (ChatData != null && ChatData.IsFinishSend)
        {
            // The flag is cleared first, so each finished log is appended once; only the current
            // CurrentLogData is read, once per frame.
            ChatData.IsFinishSend = false;
            switch (ChatData.CurrentLogData.m_type)
            {
                case (int)EMsgChannel.EMC_World: //世界
                {
                    m_worldList = ChatData.GetWorldList();
                    UpdateCurrentChatInfo(worldPanel, m_worldList, ChatData.CurrentLogData, (int)EMsgChannel.EMC_World);
                }
                break;
                case (int)EMsgChannel.EMC_Private: //私聊频道
                {

                    // Private messages go to the private panel only while that tab is current.
                    // There the target becomes the other party: the recipient if the main role
                    // sent the message, otherwise the sender. On other tabs, private messages are
                    // appended to the world panel.
                    if (CurrentChannel == (int)EMsgChannel.EMC_Private)
                    {
                        m_privateList = ChatData.GetPrivateList();
                        UpdateCurrentChatInfo(privatePanel, m_privateList, ChatData.CurrentLogData, (int)EMsgChannel.EMC_Private);
                        if (ChatData.CurrentLogData.m_id == CGameWorld.MainRole().m_iId)
                            targetName = ChatData.CurrentLogData.m_target;
                        else
                            targetName = ChatData.CurrentLogData.m_sender;
                        SetTarName();
                    }
                    else
                    {
                        UpdateCurrentChatInfo(worldPanel, m_worldList, ChatData.CurrentLogData, (int)EMsgChannel.EMC_Private);
                    }
                }
                break;

                case (int)EMsgChannel.EMC_Guild: //军团
                {
                    if (CurrentChannel == (int)EMsgChannel.EMC_Guild)
                    {
                        m_guildList = ChatData.GetGuildChatList();
                        UpdateCurrentChatInfo(guildPanel, m_guildList, ChatData.CurrentLogData, (int)EMsgChannel.EMC_Guild);
                    }
                    else
                    {
                        m_worldList = ChatData.GetWorldList();
                        UpdateCurrentChatInfo(worldPanel, m_worldList, ChatData.CurrentLogData, (int)EMsgChannel.EMC_Guild);
                    }
                }
                break;


                case (int)EMsgChannel.EMC_Team: //队伍
                {
                    // Team messages are appended to both the team and world panels, whatever tab
                    // is current.
                    m_teamList = ChatData.GetTeamList();
                    UpdateCurrentChatInfo(teamPanel, m_teamList, ChatData.CurrentLogData, (int)EMsgChannel.EMC_Team);
                    UpdateCurrentChatInfo(worldPanel, m_worldList, ChatData.CurrentLogData, (int)EMsgChannel.EMC_Team);
                }
                break;

                case (int)EMsgChannel.EMC_System: // 系统
                {
                    if (CurrentChannel == (int)EMsgChannel.EMC_System)
                    {
                        m_systemList = ChatData.GetSystemList();
                        UpdateCurrentChatInfo(systemPanel, m_systemList, ChatData.CurrentLogData, (int)EMsgChannel.EMC_System);
                    }
                    else
                    {
                        m_worldList = ChatData.GetWorldList();
                        UpdateCurrentChatInfo(worldPanel, m_worldList, ChatData.CurrentLogData, (int)EMsgChannel.EMC_System);
                    }
                    

                }
                break;

                default:
                    break;
            }
        }

    }

    Vector3 InputTextTrsPos
    {
        set
        {
            if (m_inputTextTrs != null)
            {
                m_inputTextTrs.localPosition = value;
            }
        }
    }

    string PrivateName
    {
        set
        {
            if (m_privateNameLab != null)
            {
                m_privateNameLab.text = value;
            }
        }
    }

    void CalculateInputPos(bool isPrivate)
    {
        if (m_privateNameLab == null)
        {
            return;
        }
        // Shifts the input right by the prefix width and narrows its line width by the same
        // amount. Example: a 120-wide prefix moves the input to x -312 and sets the width to 450.
        // An empty prefix in private mode leaves the previous layout.
        if (isPrivate)
        {
            string labStr = m_privateNameLab.text;
            
            if (!string.IsNullOrEmpty(labStr))
            {
                float sizeX = m_privateNameLab.size.x;
                InputTextTrsPos = new Vector3(m_pos0.x + sizeX, m_pos0.y, m_pos0.z);
                _input.richtext.maxLineWidth = m_lineWidth - (int)sizeX;
            }
        }
        else
        {
            _input.richtext.maxLineWidth = m_lineWidth;
            InputTextTrsPos = m_pos0;
        }
    }

    public void ShowChatOperate(int iId, string iStrName)
    {
        if (m_showOperateParent == null || m_showOperatePrefab == null)
        {
            return;
        }
        // Old operate popups are removed first, so only one shows at a time.
        CUtil.DeleteAllChildren(m_showOperateParent);

        GameObject prefab = CUtil.AddChild(m_showOperateParent, m_showOperatePrefab);
        IcShowChatOperateUI info = prefab.GetComponent<IcShowChatOperateUI>();
        if (info != null)
        {
            info.SetInfo(this, iId, iStrName);
        }
    }

    void InitVoice()
    {
        // Reads the current mute state of music and sound effects into the public flags.
        isMusic = IcSystemConfig.audioSystem.GetMute(eAudioType.Music);
        isSoundEffect = IcSystemConfig.audioSystem.GetMute(eAudioType.SoundEffect);
    }

    void ButtonMIC(GameObject go)
    {
        // Toggles even when the mic parts are unassigned.
        CurrentIsVoice = !CurrentIsVoice;
        if (m_MicBtn == null || m_MicSprit == null || m_RecordBtn == null)
        {
            return;
        }
    }

    void RecardBtnPos(bool isPrivate)
    {
        if (m_privateNameLab == null)
        {
            return;
        }
        if (isPrivate)
        {
            string labStr = m_privateNameLab.text;

            if (!string.IsNullOrEmpty(labStr))
            {
                // The record background shrinks by the prefix width, and the button shifts right
                // by the width less a bias that depends on it. Example: width 105 gives bias 53
                // and x -208 + 105 - 53 = -156; width 90 gives bias 44 and x -162; other widths
                // keep 59.
                float sizeX = m_privateNameLab.size.x;
                float speSizeX = m_ScaleRecordSplite.x - sizeX;
                m_RecordSprite.transform.localScale = new Vector3(speSizeX, m_ScaleRecordSplite.y, m_ScaleRecordSplite.z);

                float bias = 59;

                if (sizeX > 100 && sizeX < 110)
                {
                    bias -= 6;
                }
                else if (sizeX >= 80 && sizeX < 100)
                {
                    bias -= 15;
                }
                // Offsets from m_posRecord.x, so repeated calls on the private channel give the
                // same position.
                float newX = m_posRecord.x + sizeX - bias;
                m_RecordBtn.transform.localPosition = new Vector3(newX, m_posRecord.y, m_posRecord.z);
                _input.richtext.maxLineWidth = m_lineWidth - (int)sizeX;
            }
        }
        else
        {
            // Non-private tabs restore the stored baseline position, scale and line width.
            _input.richtext.maxLineWidth = m_lineWidth;
            m_RecordBtn.transform.localPosition = m_posRecord;
            m_RecordSprite.transform.localScale = m_ScaleRecordSplite;
        }
    }
    #endregion
}
