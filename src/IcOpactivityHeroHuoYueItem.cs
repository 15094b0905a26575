/*
 * Shows one HuoYue task row for the current hero: an icon from the hero's debris item, the
 * description, the reward count and progress. Its claim sprite is white only when the task is
 * finished and not yet awarded. Clicking re-checks the same conditions against the HuoYue data; if
 * they pass, it sends a claim request with the task type and starts a wait state. UpdateInfo must
 * run before a click does anything, since it stores the task info.
 */
using UnityEngine;

public class IcOpactivityHeroHuoYueItem : MonoBehaviour {

    [SerializeField]
    private UISprite m_heroIcon;

    [SerializeField]
    private UILabel m_lableName;

    [SerializeField]
    private UILabel m_lableChange;

    [SerializeField]
    private UILabel m_lableAward;

    [SerializeField]
    private UISprite m_getAward;

    private stHeroHuoYue m_pInfo = null;

    void Start()
    {
        UIEventListener.Get(m_getAward.gameObject).onClick = ClickGet;
    }

    public void UpdateInfo(stHeroHuoYue pInfo)
    {
        m_pInfo = pInfo;
        CIsItem pItem = CGameWorld.GetItemManager().Search(CGameWorld.GetHuoYueData().m_pNowHero.GetNeedDebrisTypeId());
        if (pItem != null)
        {
            m_heroIcon.spriteName = pItem.IconSprite;
        }

        m_lableName.text = pInfo.m_szDesc;
        m_lableAward.text = "x" + pInfo.m_iAwardCount;
        // The claim sprite defaults to gray and turns white only in the finished, unclaimed branch
        // below.
        m_getAward.color = Color.gray;
        stHeroHuoYueInfo huoyue = CGameWorld.GetHuoYueData().FindHeroHuoYueInfo(pInfo.m_eType);
        // No progress record is shown as 0 finished.
        if (huoyue == null)
        {
            m_lableChange.text = "未完成:0/" + pInfo.m_iNeedCount;
            return;
        }
        if (huoyue.m_iFinishedCount < pInfo.m_iNeedCount)
        {
            m_lableChange.text = "未完成:" + huoyue.m_iFinishedCount + "/" + pInfo.m_iNeedCount;
        }
        else
        {
            m_getAward.color = huoyue.m_bIsAward ? Color.gray : Color.white;
            m_lableChange.text = "[00ff00]已完成:" + pInfo.m_iNeedCount + "/" + pInfo.m_iNeedCount + "[-]";
        }
    }

    //领取某个英雄的奖励
    private void ClickGet(GameObject go)
    {
        if (m_pInfo == null)
        {
            return;
        }
        stHeroHuoYueInfo huoyue = CGameWorld.GetHuoYueData().FindHeroHuoYueInfo(m_pInfo.m_eType);
        if (huoyue == null)
        {
            return;
        }
        // Unfinished or already awarded tasks send nothing, so clicking a gray sprite does
        // nothing.
        if (huoyue.m_iFinishedCount < m_pInfo.m_iNeedCount || huoyue.m_bIsAward)
        {
            return;
        }
        CNet pNet = CGameWorld.GetApp().MapNet;
        if (pNet != null)
        {
            CG_CmdPacket pGc = pNet.BeginWrite();
            if (pGc != null)
            {
                pGc.WriteShort(1109);
                pGc.WriteByte((sbyte)HeroHuoYueType.HeroHuoYueType_GetAward);
                pGc.WriteByte((sbyte)m_pInfo.m_eType);
                pNet.Send(pGc);
                CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeHeroHuoYue, null);
            }
        }
    }

}
