using UnityEngine;

/// <summary>
/// Single online-gift panel showing the current gift, its countdown and a claim button.
/// </summary>
public class IcOnLineGiftManager : MonoBehaviour
{
    [SerializeField]
    private GameObject m_getAward;
    [SerializeField]
    private GameObject m_getAll;
    [SerializeField]
    private UISprite m_getImg;
    [SerializeField]
    private GameObject m_close;
    [SerializeField]
    private UILabel m_leftTime;
    private float m_time;
    [SerializeField]
    private GameObject m_templateSlot;
    [SerializeField]
    private GameObject m_slotParent;

    /// <summary>
    /// Claim is enabled only once the elapsed server time since the last gift reaches the gift's
    /// required seconds; the sprite is grayed while not.
    /// </summary>
    private void CheckAwardOK()
    {
        bool flag = false;
        int onlineGiftIndex = IcOpActivityData.onlineGiftIndex;
        stOnlineGift onlineGift = CGameWorld.GetItemManager().GetOnlineGift(onlineGiftIndex);
        if (onlineGift != null)
        {
            int num2 = CGameWorld.GetApp().serverTime - IcOpActivityData.onlineGiftGetTime;
            if (num2 >= onlineGift.iNeedTime)
            {
                flag = true;
            }
        }
        if (this.m_getAward != null)
        {
            this.m_getAward.GetComponent<BoxCollider>().enabled = flag;
            CGameWorld.GetUIDataManager().SetSpritesAtlas(this.m_getImg.gameObject, !flag);
        }
    }

    public void LoopRefresh()
    {
        string text = null;
        int onlineGiftIndex = IcOpActivityData.onlineGiftIndex;
        stOnlineGift onlineGift = CGameWorld.GetItemManager().GetOnlineGift(onlineGiftIndex);
        // Default text shows zero remaining, used when there is no current gift or the wait is
        // over.
        text = string.Format(Language.Get("Format_RemainTime"), "\n[ffffff]00:00:00");
        if (onlineGift != null)
        {
            int num2 = CGameWorld.GetApp().serverTime - IcOpActivityData.onlineGiftGetTime;
            // Both elapsed and remaining are clamped at zero, so a server time earlier than the
            // last claim never shows a negative or oversized countdown.
            num2 = Mathf.Max(0, num2);
            int num3 = onlineGift.iNeedTime - num2;
            num3 = Mathf.Max(0, num3);
            if (num3 > 0)
            {
                string fromTimeNum = CUtil.GetFromTimeNum(num3, false);
                text = string.Format(Language.Get("Format_RemainTime"), "\n[ffffff]" + fromTimeNum);
            }
        }
        this.m_leftTime.text = text;
    }

    private void OnClosePanel(GameObject go)
    {
        // Clears the manager's reference before the window is deleted, then restores the map
        // window.
        IcCommonUIManager.Instance.OnLineGiftManager = null;
        IcCommonUIManager.Instance.DeleteWindow("online");
        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
    }

    private void OnSendGetAward(GameObject go)
    {
        CNet mapNet = CGameWorld.GetApp().MapNet;
        if (mapNet != null)
        {
            CG_CmdPacket packet = mapNet.BeginWrite();
            if (packet != null)
            {
                packet.WriteShort(0x406);
                packet.WriteByte((sbyte)(-61));
            }
            if (mapNet.Send(packet))
            {
                CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeOnlineGift, null);
            }
        }
    }

    private void Start()
    {
        UIEventListener.Get(this.m_close).onClick += new UIEventListener.VoidDelegate(this.OnClosePanel);
        UIEventListener.Get(this.m_getAward).onClick += new UIEventListener.VoidDelegate(this.OnSendGetAward);
        IcCommonUIManager.Instance.OnLineGiftManager = this;
        CGameWorld.GetUIDataManager().SetAtlas(this.m_getImg.atlas);
        this.updateView();
        this.LoopRefresh();
    }

    /// <summary>
    /// When no gift exists at the current index, all gifts are taken and the "all received" marker
    /// replaces the slots and timer.
    /// </summary>
    public void updateView()
    {
        int onlineGiftIndex = IcOpActivityData.onlineGiftIndex;
        stOnlineGift onlineGift = CGameWorld.GetItemManager().GetOnlineGift(onlineGiftIndex);
        if (onlineGift != null)
        {
            int num2 = 0;
            int num3 = 0;
            int index = 0;
            GameObject obj2 = null;
            IcSlot component = null;
            CUtil.DeleteAllChildren(this.m_slotParent);
            this.m_getAll.SetActive(false);
            this.m_leftTime.gameObject.SetActive(true);
            // A slot is created only when the previous one was filled; a rejected award hides the
            // current slot and the next award reuses it in its place.
            for (int j = 0; j < 3; j++)
            {
                num2 = onlineGift.iAwardId[j];
                num3 = onlineGift.iAwardNum[j];
                if (obj2 == null || obj2.activeSelf)
                {
                    obj2 = CUtil.AddChild(this.m_slotParent, this.m_templateSlot);
                    if (null != obj2)
                    {
                        obj2.transform.localPosition = new Vector3((float) (index * 120), 0f, 0f);
                        component = obj2.GetComponent<IcSlot>();
                        component.ShowName(false);
                    }
                }
                component.SetFont(20f, UILabel.Effect.Outline);
                if (component.SetAwardSlot((EAwardType) num2, num3, true))
                {
                    obj2.SetActive(true);
                    index++;
                }
                else
                {
                    obj2.SetActive(false);
                }
            }
            // Width of the filled slots, 84 wide with 36 gaps, used to center the row; e.g. three
            // slots give 324 wide and a shift of 120.
            int num7 = 84 * index + 36 * (index - 1);
            float num9 = (num7 - 84) / 2;
            this.m_slotParent.transform.localPosition = new Vector3(-num9, this.m_slotParent.transform.localPosition.y, 0f);
            this.CheckAwardOK();
        }
        else
        {
            CUtil.DeleteAllChildren(this.m_slotParent);
            this.m_getAll.SetActive(true);
            this.m_leftTime.gameObject.SetActive(false);
        }
    }

    private void Update()
    {
        // Timer and claim state refresh once per second rather than every frame.
        this.m_time += Time.deltaTime;
        if (this.m_time >= 1f)
        {
            this.m_time = 0f;
            this.LoopRefresh();
            this.CheckAwardOK();
        }
    }
}
