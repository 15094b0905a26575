/*
 * Shows the hero currently offered in the activity data: icon, name, debris held against debris
 * needed, profession sprite, stars, a 3D model, up to three skill buttons and the list of activity
 * rows. UpdateInfo reads the hero from CGameWorld.GetHuoYueData() and refreshes every part, and
 * does nothing when no hero is set. Holding a skill button shows a detail box that release hides.
 * The summon button shows a confirmation box whose callback, SendHeroZhaoHuan, spends 500 VIP
 * money and sends the request.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class IcOpActivityHeroHuoYue : MonoBehaviour
{
    [SerializeField]
    private IcModelView m_roleModle;
    private IcRoleInfo m_pNowHero;
    /// <summary>
    /// UpdateSkill replaces this with the hero's own list. The press handlers index into it, and
    /// only buttons below its count are shown.
    /// </summary>
    private List<CBaseSkill> m_pSkillList = new List<CBaseSkill>();
    [SerializeField]
    private UILabel m_skillAttrs;
    [SerializeField]
    private UILabel m_skillDebris;
    [SerializeField]
    private UISprite[] m_skillIcon = new UISprite[3];
    [SerializeField]
    private GameObject[] m_skillButton = new GameObject[3];
    [SerializeField]
    private UILabel m_skillName;
    [SerializeField]
    private GameObject m_skillObject;
    [SerializeField]
    private UISprite[] m_starSprite = new UISprite[5];
    [SerializeField]
    private UILabel m_haveDebris;
    [SerializeField]
    private UISprite m_heroIcon;
    [SerializeField]
    private UILabel m_labelName;
    [SerializeField]
    private UILabel m_needGem;
    [SerializeField]
    private UISprite m_metierSprite;
    [SerializeField]
    private GameObject m_templateItem;
    [SerializeField]
    private GameObject m_huoyueItems;
    [SerializeField]
    private GameObject m_zhaoHuanButton;

    /// <summary>
    /// Each skill button gets its own wrapper so OnSkillPress knows the slot index; onPress fires
    /// with true on press and false on release.
    /// </summary>
    private void Awake()
    {
        UIEventListener.Get(this.m_zhaoHuanButton).onClick = new UIEventListener.VoidDelegate(this.OnZhaoHuan);
        UIEventListener.Get(this.m_skillButton[0]).onPress = new UIEventListener.BoolDelegate(this.OnSkillPress0);
        UIEventListener.Get(this.m_skillButton[1]).onPress = new UIEventListener.BoolDelegate(this.OnSkillPress1);
        UIEventListener.Get(this.m_skillButton[2]).onPress = new UIEventListener.BoolDelegate(this.OnSkillPress2);
    }

    private void OnSkillPress0(GameObject go, bool bPress)
    {
        this.OnSkillPress(0, bPress);
    }

    private void OnSkillPress1(GameObject go, bool bPress)
    {
        this.OnSkillPress(1, bPress);
    }

    private void OnSkillPress2(GameObject go, bool bPress)
    {
        this.OnSkillPress(2, bPress);
    }

    private void OnSkillPress(int iIndex, bool bPress)
    {
        if (bPress)
        {
            this.m_skillObject.SetActive(true);
            CBaseSkill skill = this.m_pSkillList[iIndex];
            if (skill != null)
            {
                this.m_skillName.text = skill.GetName();
                if (this.m_pNowHero.IsPassiveSkill(skill.m_iTypeId))
                {
                    this.m_skillAttrs.text = Language.Get("TextPassiveSkill");
                }
                else
                {
                    // The value is divided by 1000 and formatted with "G", so 2500 shows as 2.5
                    // and 3000 as 3.
                    float coolTime = ((float) skill.GetValidAttr(4)) / 1000f;
                    this.m_skillAttrs.text = string.Format(Language.Get("FormatCoolTime"), coolTime.ToString("G"));
                }
                this.m_skillDebris.text = skill.GetCurInfo();
            }
        }
        else
        {
            this.m_skillObject.SetActive(false);
        }
    }

    private void OnZhaoHuan(GameObject go)
    {
        // The 500 here, the cost in SendHeroZhaoHuan and the text in m_needGem must match; the
        // static method is passed as the message box callback.
        IcMessageBox.ShowMessage(string.Format(Language.Get("FormatHeroZhaoHuan"), 500), new IcMessageBox.Callback(IcOpActivityHeroHuoYue.SendHeroZhaoHuan));
    }

    public static void SendHeroZhaoHuan(object[] arg)
    {
        // TryUseVipMoney decides whether the player can pay; on failure the gem error is shown and
        // nothing is sent.
        if (!CGameWorld.MainRole().TryUseVipMoney(500))
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_Gem);
        }
        else
        {
            CNet mapNet = CGameWorld.GetApp().MapNet;
            if (mapNet != null)
            {
                CG_CmdPacket packet = mapNet.BeginWrite();
                if (packet != null)
                {
                    packet.WriteShort(0x455);
                    packet.WriteByte(10);
                    // The wait state starts whatever Send returns.
                    mapNet.Send(packet);
                    CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeHeroHuoYue, null);
                }
            }
        }
    }

    public void UpdateInfo()
    {
        this.m_pNowHero = CGameWorld.GetHuoYueData().m_pNowHero;
        if (this.m_pNowHero != null)
        {
            CIsItem item = CGameWorld.GetItemManager().Search(this.m_pNowHero.GetNeedDebrisTypeId());
            if (item != null)
            {
                this.m_heroIcon.spriteName = item.IconSprite;
            }
            this.m_labelName.text = this.m_pNowHero.GetName();
            int debrisCount = CGameWorld.GetDebrisManage().GetDebrisCount(this.m_pNowHero.GetNeedDebrisTypeId());
            // Shows held/needed, for example 12/30, with the need taken from
            // GetNeedDebrisNumByStar(-1).
            this.m_haveDebris.text = string.Format("{0}/{1}", debrisCount, this.m_pNowHero.GetNeedDebrisNumByStar(-1));
            // The name is icon_00 followed by 4 plus the attribute value, so a value of 1 gives
            // icon_005.
            this.m_metierSprite.spriteName = string.Format("icon_00{0}", 4 + this.m_pNowHero.GetAttr(0x1a));
            this.m_needGem.text = string.Format("{0}", 500);
            this.UpdateStar();
            this.UpdateModel();
            this.UpdateSkill();
            this.UpdateHuoYueList();
        }
    }

    private void UpdateStar()
    {
        if (this.m_pNowHero != null)
        {
            // Sprite i is shown when i <= star, so a star value of 2 lights sprites 0, 1 and 2,
            // and any value of 4 or more lights all five.
            int star = this.m_pNowHero.GetAttr(0x2b);
            for (int i = 0; i < 5; i++)
            {
                this.m_starSprite[i].enabled = i <= star;
            }
        }
    }

    private void UpdateModel()
    {
        // Each refresh creates a new role for the hero's type and destroys and recreates its show
        // before the model view takes it and redraws.
        IcRole role = CGameWorld.GetRoleManager().CreateRole(this.m_pNowHero.GetTypeId(), 0L, false, false, false);
        if ((this.m_roleModle != null) && (role != null))
        {
            role.DestroyShow();
            role.CreateShow(false);
            this.m_roleModle.role = role;
            this.m_roleModle.RefreshView();
        }
    }

    private void UpdateSkill()
    {
        this.m_pSkillList.Clear();
        this.m_pSkillList = this.m_pNowHero.GetSkillList();
        // Each button is hidden first and shown again only if the list has a skill at that index,
        // so a hero with two skills hides the third button.
        for (int i = 0; i < 3; i++)
        {
            this.m_skillButton[i].SetActive(false);
            if (i < this.m_pSkillList.Count)
            {
                this.m_skillButton[i].SetActive(true);
                this.m_skillIcon[i].spriteName = this.m_pSkillList[i].m_pAttrInfo.m_szIcon;
            }
        }
    }

    private void UpdateHuoYueList()
    {
        // Rows are destroyed and recreated from the activity data on each call, then the grid
        // repositions them.
        CUtil.DeleteAllChildren(this.m_huoyueItems);
        List<stHeroHuoYue> heroHuoYueInfoList = CGameWorld.GetHuoYueData().GetHeroHuoYueInfoList();
        for (int i = 0; i < heroHuoYueInfoList.Count; i++)
        {
            IcOpactivityHeroHuoYueItem huoYueItem = CUtil.AddChild(this.m_huoyueItems, this.m_templateItem).GetComponent<IcOpactivityHeroHuoYueItem>();
            if (null != huoYueItem)
            {
                huoYueItem.UpdateInfo(heroHuoYueInfoList[i]);
            }
        }
        this.m_huoyueItems.GetComponent<UIGrid>().Reposition();
    }
}
