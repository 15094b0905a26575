/*
 * Drives the online-gift window for the gift at IcOpActivityData.onlineGiftIndex. It lays out up
 * to three award slots, shows a countdown until the gift's required online time has passed, and
 * enables the claim button once it has. Elapsed time is always serverTime minus
 * IcOpActivityData.onlineGiftGetTime, compared with the gift's iNeedTime. Start wires the close
 * and claim handlers, registers the component as IcCommonUIManager.Instance.OnLineGiftManager and
 * draws once; Update then refreshes the countdown and button about once a second.
 */
using UnityEngine;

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
    /// <summary>
    /// Seconds gathered since the last periodic refresh; it is reset to zero rather than reduced by
    /// one, so leftover fractions are dropped.
    /// </summary>
    private float m_time;
    [SerializeField]
    private GameObject m_templateSlot;
    [SerializeField]
    private GameObject m_slotParent;

    /// <summary>
    /// The claim collider is enabled only when elapsed time has reached iNeedTime, and the flag
    /// passed to SetSpritesAtlas is the opposite of that; a missing gift leaves the button
    /// disabled.
    /// </summary>
    private void CheckAwardOK()
    {
        bool canTake = false;
        int onlineGiftIndex = IcOpActivityData.onlineGiftIndex;
        stOnlineGift onlineGift = CGameWorld.GetItemManager().GetOnlineGift(onlineGiftIndex);
        if (onlineGift != null)
        {
            int passed = CGameWorld.GetApp().serverTime - IcOpActivityData.onlineGiftGetTime;
            if (passed >= onlineGift.iNeedTime)
            {
                canTake = true;
            }
        }
        if (this.m_getAward != null)
        {
            this.m_getAward.GetComponent<BoxCollider>().enabled = canTake;
            CGameWorld.GetUIDataManager().SetSpritesAtlas(this.m_getImg.gameObject, !canTake);
        }
    }

    public void LoopRefresh()
    {
        string text = null;
        int onlineGiftIndex = IcOpActivityData.onlineGiftIndex;
        stOnlineGift onlineGift = CGameWorld.GetItemManager().GetOnlineGift(onlineGiftIndex);
        // The zero countdown is the default, kept when no gift exists or no time remains.
        text = string.Format(Language.Get("Format_RemainTime"), "\n[ffffff]00:00:00");
        if (onlineGift != null)
        {
            // Both values are clamped at zero. With iNeedTime 600, onlineGiftGetTime 1000 and
            // serverTime 1250, passed is 250 and left is 350; a server time earlier than the get
            // time counts as 0 passed, so the full 600 remains.
            int passed = CGameWorld.GetApp().serverTime - IcOpActivityData.onlineGiftGetTime;
            passed = Mathf.Max(0, passed);
            int left = onlineGift.iNeedTime - passed;
            left = Mathf.Max(0, left);
            if (left > 0)
            {
                string fromTimeNum = CUtil.GetFromTimeNum(left, false);
                text = string.Format(Language.Get("Format_RemainTime"), "\n[ffffff]" + fromTimeNum);
            }
        }
        this.m_leftTime.text = text;
    }

    private void OnClosePanel(GameObject go)
    {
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
                // Only a command header is written; the packet carries no gift index.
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
        // The atlas is handed to the UI data manager before updateView, whose CheckAwardOK call
        // switches the claim sprite's atlas.
        CGameWorld.GetUIDataManager().SetAtlas(this.m_getImg.atlas);
        this.updateView();
        this.LoopRefresh();
    }

    public void updateView()
    {
        int onlineGiftIndex = IcOpActivityData.onlineGiftIndex;
        stOnlineGift onlineGift = CGameWorld.GetItemManager().GetOnlineGift(onlineGiftIndex);
        if (onlineGift != null)
        {
            int awardId = 0;
            int awardNum = 0;
            int index = 0;
            GameObject slotObj = null;
            IcSlot slot = null;
            CUtil.DeleteAllChildren(this.m_slotParent);
            // A gift exists, so m_getAll is hidden and the countdown shown; the else branch does
            // the opposite and leaves no slots.
            this.m_getAll.SetActive(false);
            this.m_leftTime.gameObject.SetActive(true);
            // A slot is created only when the previous one was filled; a rejected award hides the
            // current slot and the next award reuses it in its place.
            for (int j = 0; j < 3; j++)
            {
                // Three entries are read, so iAwardId and iAwardNum must each hold at least three.
                awardId = onlineGift.iAwardId[j];
                awardNum = onlineGift.iAwardNum[j];
                if (slotObj == null || slotObj.activeSelf)
                {
                    slotObj = CUtil.AddChild(this.m_slotParent, this.m_templateSlot);
                    if (null != slotObj)
                    {
                        slotObj.transform.localPosition = new Vector3((float) (index * 120), 0f, 0f);
                        slot = slotObj.GetComponent<IcSlot>();
                        slot.ShowName(false);
                    }
                }
                slot.SetFont(20f, UILabel.Effect.Outline);
                if (slot.SetAwardSlot((EAwardType) awardId, awardNum, true))
                {
                    slotObj.SetActive(true);
                    index++;
                }
                else
                {
                    slotObj.SetActive(false);
                }
            }
            // Centres the shown slots on the parent, taking slots as 84 wide with 36 between them
            // (120 per step). With 3 shown, rowWidth is 324 and shift 120, so the slots land at
            // -120, 0 and 120; with 1 shown, shift is 0.
            int rowWidth = 84 * index + 36 * (index - 1);
            float shift = (rowWidth - 84) / 2;
            this.m_slotParent.transform.localPosition = new Vector3(-shift, this.m_slotParent.transform.localPosition.y, 0f);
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
        this.m_time += Time.deltaTime;
        if (this.m_time >= 1f)
        {
            this.m_time = 0f;
            this.LoopRefresh();
            this.CheckAwardOK();
        }
    }
}
