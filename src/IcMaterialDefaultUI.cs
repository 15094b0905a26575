/*
 * Popup that offers up to two ways to get a missing material: an activity route and a mall route.
 * SetMaterialDeafault looks up the entry by id, remembers the panel the popup was opened from,
 * sets the tip, and lays out and wires the route buttons, so those buttons do nothing until it is
 * called. Pressing a route hides the source panel and opens the destination for that route value.
 * For some routes it also stores a stMaterialStruct naming the source and destination. The popup
 * then destroys itself.
 */
using UnityEngine;

/// <summary>
/// 材料不足时前往获取途径
/// 
/// </summary>

public class IcMaterialDefaultUI : MonoBehaviour {

    [SerializeField]
    private UILabel m_tip;

    private stMaterialDefault m_pInfo;

    [SerializeField]
    private GameObject m_activityButton;

    [SerializeField]
    private GameObject m_mallButton;

    [SerializeField]
    private GameObject m_closeButton;

    /// <summary>
    /// Window name of the panel that opened this popup. It is hidden when a route is taken and
    /// stored as strClosePanel.
    /// </summary>
    private string m_currectPanel = string.Empty;

    /// <summary>
    /// Button positions: a single visible button sits centered; two buttons sit 110 units left and
    /// right of center at the same height.
    /// </summary>
    private Vector3 m_centerVector = new Vector3(0f, -40f, 0f);

    private Vector3 m_leftVector = new Vector3(-110f, -40f, 0f);

    private Vector3 m_rightVector = new Vector3(110f, -40f, 0f);

    void Start()
    {
        if(m_closeButton != null)
        {
            UIEventListener.Get(m_closeButton).onClick = OnTriggerCloseButton;
        }
    }

    void Update()
    {

    }

    /// <summary>
    /// Write-only; ignored when no tip label is assigned.
    /// </summary>
    private string Tip
    {
        set
        {
            if (this.m_tip != null)
            {
                m_tip.text = value;
            }
        }
    }

    public void SetMaterialDeafault(int id,string currectPanel)
    {
        stMaterialDefault info = CGameWorld.GetItemManager().GetMaterialDefault(id);

        this.m_pInfo = info;

        this.m_currectPanel = currectPanel;

        this.Tip = info.GetTip();

        this.SetButton();

    }

    /// <summary>
    /// An id of -1 or lower means the route is absent. With both routes present, the buttons sit
    /// left and right; with only one, it is centered. With neither, the activity button is hidden
    /// but the mall button keeps whatever active state it had.
    /// </summary>
    private void SetButton()
    {
        if (m_activityButton == null || m_mallButton == null)
            return;

        UIEventListener.Get(this.m_activityButton).onClick = this.OnTriggerActivityButton;
        UIEventListener.Get(this.m_mallButton).onClick = this.OnTriggerMallButton;

        if(m_pInfo.m_iActivityId > -1)
        {
            m_activityButton.SetActive(true);

            if(m_pInfo.m_iMallId > -1)
            {
                m_mallButton.SetActive(true);

                m_activityButton.transform.localPosition = m_leftVector;
                m_mallButton.transform.localPosition = m_rightVector;
            }
            else
            {
                m_mallButton.SetActive(false);

                m_activityButton.transform.localPosition = m_centerVector;
            }
        }
        else
        {
            m_activityButton.SetActive(false);

            if(m_pInfo.m_iMallId > -1)
            {
                m_mallButton.SetActive(true);

                m_mallButton.transform.localPosition = m_centerVector;
            }
        }
    }

    private void OnTriggerActivityButton(GameObject go)
    {
        onTriggerButton(m_pInfo.m_iActivityId);
    }

    private void OnTriggerMallButton(GameObject go)
    {
        onTriggerButton(m_pInfo.m_iMallId);
    }

    /// <summary>
    /// index is the route value from the entry, not a button position. The same switch handles both
    /// activity and mall ids, and an unknown value only closes the popup.
    /// </summary>
    private void onTriggerButton(int index)
    {
        IcCommonUIManager.Instance.SetWindow(m_currectPanel, false);

        if ("worldmapui" == m_currectPanel)
        {
            IcWorldMap.instance.Close();
        }

        // Starts from the default struct. Only cases that set strDesPanel store it in the UI data
        // manager, so cases 0 and 1 leave MatStruct unchanged.
        stMaterialStruct matInfo = stMaterialStruct.Default;

        matInfo.strClosePanel = m_currectPanel;

        switch(index)
        {
            case 0://物品寄售
                IcCommonUIManager.Instance.ShowWindow("opActivity", EWindowOpenType.EWT_None);
                break;

            case 1://装备打造
                IcCommonUIManager.Instance.ShowWindow("equippanel", EWindowOpenType.EWT_None);
                break;

            case 2:
                IcCommonUIManager.Instance.OpenWorldMap("worldmapui");
                matInfo.strDesPanel = "worldmapui";
                CGameWorld.GetUIDataManager().MatStruct = matInfo;
                break;

            case 3://活跃
                IcCommonUIManager.Instance.ShowWindow("libaopanel", EWindowOpenType.EWT_None);
                // Cases 3 and 8 also set the UI manager's gotoTarget after showing the window.
                IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_HuoYue;
                matInfo.strDesPanel = "libaopanel";
                CGameWorld.GetUIDataManager().MatStruct = matInfo;
                break;

            case 4://幸运招财
                IcCommonUIManager.Instance.ShowWindow("lotterypanel", EWindowOpenType.EWT_None);
                matInfo.strDesPanel = "lotterypanel";
                CGameWorld.GetUIDataManager().MatStruct = matInfo;
                break;

            case 5://星辰奇缘
                // Cases 5, 6, 7 and 9 start ActivityMaterialDefaultCoroutine with 0, 3, 4 and 1 on
                // the global coroutine manager. Because it runs there, destroying this popup right
                // after does not stop it.
                CGameWorld.GetCoroutineManager().StartCoroutine(IcCommonUIManager.Instance.ActivityMaterialDefaultCoroutine(0));
                matInfo.strDesPanel = "activitypanel";
                CGameWorld.GetUIDataManager().MatStruct = matInfo;
                break;

            case 8://悬赏任务
                IcCommonUIManager.Instance.ShowWindow("activitypanel", EWindowOpenType.EWT_None);
                IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_ActivityShiLian;
                matInfo.strDesPanel = "activitypanel";
                CGameWorld.GetUIDataManager().MatStruct = matInfo;
                break;

            case 6://经脉血精
                CGameWorld.GetCoroutineManager().StartCoroutine(IcCommonUIManager.Instance.ActivityMaterialDefaultCoroutine(3));
                matInfo.strDesPanel = "activitypanel";
                CGameWorld.GetUIDataManager().MatStruct = matInfo;
                break;

            case 7://藏宝图宝箱
                CGameWorld.GetCoroutineManager().StartCoroutine(IcCommonUIManager.Instance.ActivityMaterialDefaultCoroutine(4));
                matInfo.strDesPanel = "activitypanel";
                CGameWorld.GetUIDataManager().MatStruct = matInfo;
                break;

            case 9://跨服PVP
                CGameWorld.GetCoroutineManager().StartCoroutine(IcCommonUIManager.Instance.ActivityMaterialDefaultCoroutine(1));
                matInfo.strDesPanel = "activitypanel";
                CGameWorld.GetUIDataManager().MatStruct = matInfo;
                break;

            default:
                break;
        }

        // Every path, including an unknown index, ends by destroying the popup.
        this.OnTriggerCloseButton(null);
    }

    private void OnTriggerCloseButton(GameObject go)
    {
        // Destroys the whole popup object; Unity completes the destruction at the end of the
        // frame.
        GameObject.Destroy(gameObject);
    }
}
