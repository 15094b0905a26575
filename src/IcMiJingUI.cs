/*
 * Drives the panel for one mijing of a land: SetBaseInfo picks the data entry, fills name,
 * description, boss sprites and up to two award slots, then calls SetUpdateInfo to mark which of
 * the five events the main role has done and to show naili out of 30. Update refreshes the naili
 * readout again whenever m_regulator reports ready. Choosing an event goes through SetFightMijing,
 * which either sends a replay request for a done event or asks for confirmation, after which
 * EnterFightOk loads that event's fight map. m_pData is the state these steps share, so
 * SetBaseInfo must succeed before the fight calls do anything.
 */
using UnityEngine;

public class IcMiJingUI : MonoBehaviour {

    /// <summary>
    /// Current mijing entry, set by SetBaseInfo and read by the fight methods; while it is null,
    /// SetFightMijing and EnterFightOk return early.
    /// </summary>
    private stMiJingData m_pData;
    private IcRegulator m_regulator;

    #region UI相关
    /// <summary>
    /// Horizontal gap in local units between the award slots that SetBaseInfo lays out.
    /// </summary>
    const int SPCING_X = 120;

    [SerializeField]
    GameObject m_closeButton = null;
    [SerializeField]
    GameObject m_tanSuoButton = null;
    [SerializeField]
    GameObject m_duiHuanButton = null;
    [SerializeField]
    GameObject m_naiLiButton = null;

    [SerializeField]
    GameObject m_duiHuanShop = null;

    [SerializeField]
    UILabel m_mijingName = null;
    [SerializeField]
    UILabel m_mijingDesc = null;
    [SerializeField]
    UISprite m_mijingBoss = null;
    [SerializeField]
    UISprite m_mijingEventBoss = null;
    [SerializeField]
    UILabel[] m_mijingEventNames = new UILabel[5];
    [SerializeField]
    UISprite[] m_mijingEventDone = new UISprite[5];

    [SerializeField]
    GameObject m_awardParent = null;
    [SerializeField]
    GameObject m_awardPrefab = null;

    [SerializeField]
    UILabel m_naili = null;
    [SerializeField]
    UISlider m_nailiSlider = null;
    #endregion
    void Start()
    {
        InitButtons();

        // Created here and polled in Update; until Start runs, Update skips the naili refresh.
        m_regulator = new IcRegulator(1.0f);

        CGameWorld.GetUIDataManager().SetAtlas(m_mijingBoss.atlas);
	}

    void InitButtons()
    {
        if (m_closeButton != null)
            UIEventListener.Get(m_closeButton).onClick = TriggerCloseButton;
        if (m_tanSuoButton != null)
            UIEventListener.Get(m_tanSuoButton).onClick = TriggerTanSuoButton;
        if (m_duiHuanButton != null)
            UIEventListener.Get(m_duiHuanButton).onClick = TriggerDuiHuanButton;
        if (m_naiLiButton != null)
            UIEventListener.Get(m_naiLiButton).onClick = TriggerNaiLiButton;
    }

    void TriggerNaiLiButton(GameObject go)
    {
        if(IcCommonUIManager.Instance.TextEffectUIManage != null)
        {
            IcCommonUIManager.Instance.TextEffectUIManage.SetAddStuff(3);
        }
    }

    void TriggerCloseButton(GameObject go)
    {
        gameObject.SetActive(false);
    }
    void TriggerTanSuoButton(GameObject go)
    {
        // Exploring needs at least one empty bag slot; with none, the full-bag message is shown
        // when the text effect manager exists, and no request goes out.
        if(CGameWorld.MainRole().GetEmptyItemCount() < 1)
        {
            if(IcCommonUIManager.Instance.TextEffectUIManage != null)
            {
                IcCommonUIManager.Instance.TextEffectUIManage.SetItemOrJiangFull(Language.GetToClientMsg(EToClientMsg.Msg_Err_FullBag),"worldmapui",EMaterialDefault.EMD_Back);
            }

            return;
        }
        CGameWorld.MainRole().SendLookMijing();
    }
    void TriggerDuiHuanButton(GameObject go)
    {
        if(m_duiHuanShop != null)
        {
            // The shop type is written to the shared UI data manager before the shop object is
            // shown; with no shop assigned, nothing changes.
            CGameWorld.GetUIDataManager().HeiShiType = EHeiShiType.EHS_HeiShi_YuanZheng;
            m_duiHuanShop.SetActive(true);
        }
    }

    #region UI属性
    string MiJingName
    {
        set
        {
            if (m_mijingName != null)
                m_mijingName.text = value;
        }
    }
    string MiJingDesc
    {
        set 
        {
            if (m_mijingDesc != null)
                m_mijingDesc.text = value;
        }
    }
    string MiJingBoss
    {
        set
        {
            if(m_mijingBoss != null)
            {
                m_mijingBoss.spriteName = value;
            }
        }
    }
    string MiJingEventBoss
    {
        set
        {
            if (m_mijingEventBoss != null)
            {
                m_mijingEventBoss.spriteName = value;
            }
        }
    }
    #endregion

    public void SetBaseInfo(int iLandId, int index)
    {
        // Only indices 0 and 1 are accepted; anything else leaves the panel unchanged.
        if (index < 0 || index > 1)
            return;
        //找到迷境
        System.Collections.Generic.List<stMiJingData> landList = CGameWorld.GetRoleManager().GetLandMijing(iLandId);
        if(index < landList.Count)
        {
            m_pData = landList[index];
        }
        if (m_pData == null)
        {
            return;
        }

        // Publishes the chosen entry on the UI data manager so other UI can read the current
        // mijing.
        CGameWorld.GetUIDataManager().NowMiJingData = m_pData;

        MiJingName = m_pData.GetName();
        MiJingDesc = m_pData.GetDesc();

        // Both boss sprites use the boss type number as their sprite name.
        MiJingBoss = m_pData.iBossType.ToString();
        MiJingEventBoss = m_pData.iBossType.ToString();

        // iCount drives the centering below, while the loop checks only the first two award
        // entries and skips any with a zero type or value.
        int iCount = m_pData.GetAwardCount();
        if (m_awardParent != null && m_awardPrefab != null)
        {
            // Old award slots are removed first so repeated calls don't stack them.
            CUtil.DeleteAllChildren(m_awardParent);
            for (int i = 0; i < 2; i++)
            {
                if (m_pData.iAwardType[i] == 0 || m_pData.iAwardVals[i] == 0)
                {
                    continue;
                }
                GameObject go = CUtil.AddChild(m_awardParent, m_awardPrefab);
                // Slots are centered on the parent. With an odd count, x = (i - iCount/2) * 120,
                // so one award at i = 0 sits at 0. With an even count, half a gap is added, so two
                // awards land at (0-1)*120+60 = -60 and (1-1)*120+60 = 60.
                if (iCount % 2 != 0)
                {
                    go.transform.localPosition = new Vector3((i - iCount / 2) * SPCING_X, 0, 0);
                }
                else
                {
                    go.transform.localPosition = new Vector3((i - iCount / 2) * SPCING_X + SPCING_X / 2, 0, 0);
                }
                IcSlot slot = go.GetComponent<IcSlot>();
                // A positive type is an award kind, and heroes are shown through their role
                // template; a negative type holds the negated item id.
                if (m_pData.iAwardType[i] > 0)
                {
                    if (m_pData.iAwardType[i] == (int)EAwardType.eAward_Hero)
                    {
                        IcRoleInfo Role = CGameWorld.GetRoleManager().FindCreatureTP(m_pData.iAwardVals[i]);
                        if (Role != null)
                        {
                            slot.ServedObj = Role;
                            slot.ShowEffect = true;
                            slot.SetScale(0.8f);
                            slot.Name = Role.QualityName;
                        }
                    }
                    else
                    {
                        slot.SetAwardSlot((EAwardType)m_pData.iAwardType[i], m_pData.iAwardVals[i]);
                        // The award-type string is a format string that is filled with the award
                        // value.
                        slot.Name = string.Format(CItemDefine.GetAwardTypeString((EAwardType)m_pData.iAwardType[i]), m_pData.iAwardVals[i]);
                    }
                }
                else
                {
                    // Negating the type gives the item id. Unknown items are skipped, and
                    // player-type items are swapped for the player's own item through
                    // GetPlayerItem, which is also skipped if it returns null.
                    CIsItem item = CGameWorld.GetItemManager().Search(-m_pData.iAwardType[i]);
                    if (item == null)
                    {
                        continue;
                    }
                    if (item.m_eType == EIsType.EIS_Player)
                    {
                        item = CGameWorld.GetItemManager().GetPlayerItem(item);
                        if (item == null)
                        {
                            continue;
                        }

                    }
                    slot.ServedObj = item;
                    slot.Name = string.Format("{0}x{1}", item.QualityName, m_pData.iAwardVals[i]);
                }
            }
        }

        SetUpdateInfo(m_pData);
    }

    string NaiLi
    {
        set
        {
            if (m_naili != null)
                m_naili.text = value;
        }
    }
    float NaiLiSlider
    {
        set
        {
            if (m_nailiSlider != null)
                m_nailiSlider.sliderValue = value;
        }
    }

    public void SetUpdateInfo(stMiJingData data)
    {
        if(data == null)
        {
            return;
        }

        int iFinish = 0;
        // This is null when the main role has no record for this mijing, and then every done
        // marker is hidden.
        stMiJingPlayer mijingPlayer = CGameWorld.MainRole().FindMiJing(data.iId);
        for(int i=0; i < 5;i++)
        {
            if(m_mijingEventNames[i] != null)
            {
                m_mijingEventNames[i].text = data.GetFgtName(i);
            }

            if(m_mijingEventDone[i] ==null)
                continue;

            if (mijingPlayer != null)
            {
                // Event i is done when bit i is set, so event 2 checks mask 4.
                int iVal = 1 << i;
                if (mijingPlayer.IsCheckEven(iVal))
                {
                    iFinish++;
                    m_mijingEventDone[i].enabled = true;
                }
                else
                {
                    m_mijingEventDone[i].enabled = false;
                }
            }
            else
            {
                m_mijingEventDone[i].enabled = false;
            }
        }
        // With five markers the threshold is 4 finished events. The boss sprite gets false at or
        // above it and true below it, the same flag that ShowGrayInfo in IcWorldLevelUI passes as
        // its gray state.
        if(iFinish >= (m_mijingEventDone.Length-1))
            CGameWorld.GetUIDataManager().SetSpritesAtlas(m_mijingBoss.gameObject, false);
        else
            CGameWorld.GetUIDataManager().SetSpritesAtlas(m_mijingBoss.gameObject, true);

        int naili = CGameWorld.MainRole().GetSaveAttr((int)EAttList.EAL_Naili);

        // Naili is shown against a cap of 30: a value of 15 gives slider 0.5 and the text 15/30.
        NaiLiSlider = naili / 30.0f;
        NaiLi = string.Format("{0}/{1}", naili, 30);
    }

    int m_iFightIndex = -1;
    public void SetFightMijing(int iFightIdx)
    {
        // The index is stored even if the checks below reject it.
        m_iFightIndex = iFightIdx;

        if (m_pData == null)
            return;

        if (iFightIdx < 0 || iFightIdx >= 5)
            return;

        IcPlayer player = CGameWorld.MainRole();
        stMiJingPlayer mijingPlayer = player.FindMiJing(m_pData.iId);
        if(mijingPlayer != null)
        {
            // This is only set when the main role already has a record for this mijing.
            CGameWorld.GetArenaDataManage().m_iNowFightIndex = iFightIdx;
			int iFight = 1 << iFightIdx;
            // A done event is replayed through the server. The old fight data is saved, a
            // map-event packet with the replay code, mijing id and event index is sent, and the
            // client waits on the mijing wait type instead of showing the confirmation.
            if (mijingPlayer.IsCheckEven(iFight))
            {
                //打过已经
					IcCommonUIManager.Instance.SaveOldFightData(true);
					CNet pNet = CGameWorld.GetApp().MapNet;
					CG_CmdPacket packet = pNet.BeginWrite();
					packet.WriteShort((short)ECGCmdType.eCmd_CG_MapEvent);
					packet.WriteByte((sbyte)EMapEventType.EMET_MiJingResult);
                    packet.WriteByte((sbyte)EReplyCode.ERC_AfreshPlay);
					packet.WriteShort((short)m_pData.iId);
					packet.WriteByte((sbyte)iFightIdx);
                
					pNet.SendNew(packet, EWaitType.EWaitTypeNone);
					CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeMiJing, null);
                return;
            }
        }
        else
        {
            // Without a record, one is added for this mijing first, and then the confirmation is
            // shown as for an unfinished event.
            player.AddMijing(m_pData.iId);
        }
        // The event index travels in the args array so that EnterFightOk knows which fight map to
        // load when OK is pressed.
        IcMessageBox.ShowMessage(string.Format(Language.Get("FormatEnterMiJiang"),m_pData.GetFgtName(iFightIdx)), Language.Get("OK"), string.Empty, EnterFightOk, null, new object[] { iFightIdx });
    }

    void EnterFightOk(object[] args)
    {
        int iFigIdx = (int)args[0];
        if (m_pData == null)
            return;

        // The index is checked again because it arrives back from the message box args.
        if (iFigIdx < 0 || iFigIdx >= 5)
            return;

		// iFightId maps each of the five events to the client map that is loaded for it.
		int iMapId = m_pData.iFightId[iFigIdx];
        CGameWorld.GetSceneManager().ChangeToClientMap(iMapId, true, true);
    }

    void Update()
    {
        if (m_regulator != null && m_regulator.IsReady())
        {
            // Same naili readout as SetUpdateInfo, repeated each time the regulator is ready so
            // the value follows changes while the panel stays open.
            int naili = CGameWorld.MainRole().GetSaveAttr((int)EAttList.EAL_Naili);


            NaiLiSlider = naili / 30.0f;
            NaiLi = string.Format("{0}/{1}", naili, 30);
        }
    }
}
