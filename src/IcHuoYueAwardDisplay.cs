/*
 * Drives one HuoYue award box slot. UpdateInfo(iIndex) reads the HuoYue data from CGameWorld and
 * switches the slot between three looks: already taken, ready to take, or not yet reached. The
 * claim button then sends a HuoYue get request for the stored index over the map connection. Awake
 * wires the two click handlers once, and UpdateInfo has to run before a claim so that index is
 * set.
 */
using UnityEngine;

public class IcHuoYueAwardDisplay : MonoBehaviour 
{
	[SerializeField]
	private UISprite m_box;
	[SerializeField]
	private UISprite m_boxBg;
	[SerializeField]
	private UIButton m_getAward;
	[SerializeField]
	private GameObject m_boxItem;

	[SerializeField]
	private GameObject m_toTake;
	[SerializeField]
	private GameObject m_inComplete;
	[SerializeField]
	private GameObject m_took;

	[SerializeField]
	private UILabel m_awardTook;
	[SerializeField]
	private UILabel m_request;

    /// <summary>
    /// Written by UpdateInfo and read by OnAward as the award slot sent to the server. OnAward
    /// expects it to lie in 0 to GetAwardCount() - 1.
    /// </summary>
    public int index { get; set; }   //第几个奖励

	private Transform mCachedTransform;
	/// <summary>
	/// Looks up transform on first access only and reuses the cached reference afterwards.
	/// </summary>
	public Transform cachedTransform
	{
		get
		{
			if(mCachedTransform == null)
			{
				mCachedTransform = transform;
			}
			return mCachedTransform;
		}
	}

    [SerializeField]
    private GameObject m_fixedBoxItemPrefab;

	/// <summary>
	/// The state comes from two checks in order. IsHuoYueAward(iIndex) is tested first; only then
	/// are the current points compared with the award's required points. Example: with
	/// GetHuoYueFen() at 45 and GetAwardNeedFen(iIndex) at 60, the slot shows m_inComplete and a
	/// request label formatted with 60; at 60 or more it shows m_toTake instead. Every serialized
	/// reference is null-checked, so a prefab lacking some of them still updates the rest.
	/// </summary>
	public void UpdateInfo(int iIndex)
	{
        index = iIndex;
        //箱子
        if (CGameWorld.GetHuoYueData().IsHuoYueAward(iIndex))
        {
            //已经领取过了
            if (m_box != null)
            {
                m_box.spriteName = "huoyue_icon_box_opten";
            }
            if (m_boxBg != null)
            {
                m_boxBg.gameObject.SetActive(false);
            }
            if (m_inComplete != null)
            {
                m_inComplete.SetActive(false);
            }
            if (m_took != null)
            {
                m_took.SetActive(true);
            }
            if (m_toTake != null)
            {
                m_toTake.SetActive(false);
            }
            if (m_awardTook != null)
            {
                m_awardTook.text = Language.Get("Got");
            }
        }
        else
        {
            // Not yet taken: both remaining cases show the closed box sprite and the background.
            if (m_box != null)
            {
                m_box.spriteName = "huoyue_icon_box_close";
            }
            if (m_boxBg != null)
            {
                m_boxBg.gameObject.SetActive(true);
            }
            int iCurrFen = CGameWorld.GetHuoYueData().GetHuoYueFen();
            int iAwardNeedFen = CGameWorld.GetHuoYueData().GetAwardNeedFen(iIndex);
            if (iCurrFen >= iAwardNeedFen)
            {
                //可以领取
                if (m_inComplete != null)
                {
                    m_inComplete.SetActive(false);
                }
                if (m_took != null)
                {
                    m_took.SetActive(false);
                }
                if (m_toTake != null)
                {
                    m_toTake.SetActive(true);
                }
            }
            else
            {
                //还不能领取
                if (m_inComplete != null)
                {
                    m_inComplete.SetActive(true);
                }
                if (m_took != null)
                {
                    m_took.SetActive(false);
                }
                if (m_toTake != null)
                {
                    m_toTake.SetActive(false);
                }
                if (m_request != null)
                {
                    // m_request is written only in this branch, so in the other two states it
                    // keeps whatever text it had before.
                    m_request.text = string.Format(Language.Get("HuoYueRequest"), iAwardNeedFen);
                    m_request.color = IcColorDB.green;
                }
            }
        }
	}

	void Awake()
	{
		if(m_getAward != null)
		{
            // onClick is assigned rather than added, so each listener holds only this handler; -1
            // is the index passed to UIEventListener.Get.
            UIEventListener.Get(m_getAward.gameObject, -1).onClick = OnAward;
		}
        if (m_boxItem != null)
        {
            UIEventListener.Get(m_boxItem, -1).onClick = OnBoxItem;
        }
	}
    //领取奖励
    private void OnAward(GameObject go)
    {
        // The range check against GetAwardCount() reports a bad index through IcLog.LogError.
        int iCount = CGameWorld.GetHuoYueData().GetAwardCount();
        if (index < 0 || index >= iCount)
        {
            IcLog.LogError("huoyue index error");
        }
        CNet net = CGameWorld.GetApp().MapNet;
        // Nothing is sent when MapNet or BeginWrite() returns null.
        if (net != null)
        {
            CG_CmdPacket cmd = net.BeginWrite();
            if (cmd != null)
            {
                // Packet layout: a short EMSG_HUOYUE message id, then a byte HUOYUE_ACT_GET
                // action, then the award index as one byte.
                cmd.WriteShort((int)EMSG_ID.EMSG_HUOYUE);
                cmd.WriteByte((int)EHUOYUE_ACT_ID.HUOYUE_ACT_GET);
                cmd.WriteByte((sbyte)index);
                net.Send(cmd);
            }
        }
    }
    //显示奖励预览
    private void OnBoxItem(GameObject go)
    {
        // Clicking the box item pushes a fixed text to IcMessageQueue; no award preview is built
        // here.
        IcMessageQueue.PushMessage("这里有个提示框！");
    }
}
