/*
 * Renders one chat entry. SetRichtextContent fills the sender line, message body and time from a
 * LogData, and lays out the time label and divider under the body. When the message carries the
 * voice prefix, the text body is swapped for a voice bubble. GetChatLogSize then reports the
 * entry's height so the list owner can stack entries. When a link in the entry is chosen,
 * ProcessNameIndex opens a role panel or an item popup, using the id, plain name and item data
 * kept from the last SetRichtextContent call.
 */
using UnityEngine;
using System.Collections.Generic;

public class IcChatlog : MonoBehaviour {

    public IcRichText userName;
    public IcRichText logText;

    public UILabel time;
    public Transform dividingLine;

    /// <summary>
    /// Gap in local units between the bottom of the time label and the divider; GetSpacingSizeY
    /// adds it again to the entry height.
    /// </summary>
    float spacingDividing = 9f;

    int m_id;
    string m_sender = string.Empty;
    string m_target = string.Empty;
    /// <summary>
    /// Plain name handed to the role panel: the private target for the player's own messages,
    /// otherwise the sender before link markup is added.
    /// </summary>
    string m_targetName = string.Empty;

    //version.3.0.0.1
    public GameObject m_VoiceRightBG;
    public UILabel m_DurationTime;
    string mVoiceUrl;

    IcChatInfoData itemChatData;
    /// <summary>
    /// 设置聊天信息内容
    /// </summary>
    public void SetRichtextContent(LogData data,sbyte channel)
    {
        // Cleared before the null check, so it is reset even when the entry cannot be filled.
        CGameWorld.GetUIDataManager().ChatSpecialObjName = null;
        //detect error
        if (userName == null ||  logText == null || time == null)
        {
            return;
        }

        string iStrChannel = GetChatChannel((sbyte)data.m_type);
        Color iChatColor = GetChatColor((sbyte)data.m_type);
        
        //clone data
        m_sender = data.m_sender;
        m_target = data.m_target;
        m_id = data.m_id;

        // The body is wrapped in the colour from GetChatColor; if the entry carries item data, the
        // text is replaced further down.
        logText.text = IcColorDB.GetColorFormatStr(iChatColor, data.m_msg);
        logText.label.mNameType = ENameType.ENT_Item;

        //version.1.6.0.5--add name color
        if (m_sender == CGameWorld.MainRole().GetName())
        {
            int iVipLvl = CGameWorld.MainRole().GetVipLv();
            if (iVipLvl > 0)
            {
                if (string.IsNullOrEmpty(m_target))
                {
                    userName.text = string.Format("{0}[fba300][VIP{1}][-][0077ff]{2}[-]", iStrChannel, iVipLvl, m_sender);
                }
                else
                {
                    userName.text = string.Format(Language.Get("TextPrivateSayto"), iStrChannel, iVipLvl, string.Format("#u02#c02{0}/c/u", m_target));
                    m_targetName = m_target;
                }

            }
            else
            {
                if (string.IsNullOrEmpty(m_target))
                {
                    userName.text = string.Format("{0}[0077ff]{1}[-]", iStrChannel, m_sender);
                }
                else
                {
                    userName.text = string.Format(Language.Get("TextPrivateSomeOneSay"), iStrChannel, string.Format("#u02#c02{0}/c/u", m_target));
                    m_targetName = m_target;
                }
            }

            userName.label.mNameType = ENameType.ENT_Role;
        }
        else // version.1.6.5.6--show vip
        {
            // Taken before the lines below wrap m_sender in link markup, so it stays a plain name.
            m_targetName = m_sender;

            int iVipLvl = data.m_vipLvl;
            if (iVipLvl > 0)
            {
                m_sender = string.Format("#u02#c02{0}/c/u", m_sender);
                if (string.IsNullOrEmpty(m_target))
                {
                    userName.text = string.Format("{0}[fba300][VIP{1}][-]{2}", iStrChannel, iVipLvl, m_sender);
                }
                else
                {
                    userName.text = string.Format(Language.Get("TextPrivateSomeOneSay1"), iStrChannel, iVipLvl, m_sender);
                }

            }
            else
            {
                if (string.IsNullOrEmpty(m_target))
                {
                    userName.text = string.Format("{0}#u02#c02{1}/c/u", iStrChannel, m_sender);
                }
                else
                {
                    userName.text = string.Format(Language.Get("TextPrivateSomeOneSay2"), iStrChannel, m_sender);
                }
            }

            userName.label.mNameType = ENameType.ENT_Role;
        }

        // Uses the height of the body text as it was set above.
        SetChatlogPosition(logText);

        time.text = data.m_time;

        itemChatData = data.m_pData;
        if (itemChatData != null)
        {
            logText.text = itemChatData.GetDataMsg();
        }

        //version.3.0.0.1--translating voice speech
        if (data.m_msg.StartsWith("$YvIm$"))
        {
            // A message with the voice prefix hides the text body and shows the voice bubble
            // instead; the rest of the message is kept as the clip address for OnPlay.
            logText.gameObject.SetActive(false);
            m_VoiceRightBG.SetActive(true);

            mVoiceUrl = data.m_msg.Replace("$YvIm$", string.Empty);
            UIEventListener.Get(m_VoiceRightBG, -1).onClick = OnPlay;

            // The second '_'-separated part becomes the duration: for a remainder such as clip_12
            // the label reads 12 followed by a double quote; with no underscore the label keeps
            // its prefab text.
            string[] array = mVoiceUrl.Split('_');

            if (array.Length > 1)
            {
                m_DurationTime.text = string.Format("{0}\"", array[1]);
            }
        }
    }

    void OnPlay(GameObject go)
    {
       
        // Logs and returns when SetRichtextContent stored no voice address.
        if (string.IsNullOrEmpty(mVoiceUrl))
        {
            IcLog.AddLogText("voiceUrl is null or empty");
            return;
        }
     
    }

    Color GetChatColor(sbyte iChannel)
    {
        // Same white for every channel.
        Color chatColor = Color.white;
        return chatColor;
    }

    public string GetChatChannel(sbyte iChannel)
    {
        string iStrChannel = string.Empty;
        // Amber tint shared by every channel label except team, which is a plain literal with no
        // colour markup.
        Color color = new Color(251 /255.0f, 163 /255.0f,   0 /255.0f);
        switch (iChannel)
        {
            case (int)EMsgChannel.EMC_World: //世界
                {
                    iStrChannel = IcColorDB.GetColorFormatStr(color, Language.Get("TextWorldMsg"));
                }
                break;
            case (int)EMsgChannel.EMC_Private: //私聊频道
                {
                    iStrChannel = IcColorDB.GetColorFormatStr(color, Language.Get("TextPrivateMsg"));
                }
                break;

            case (int)EMsgChannel.EMC_Guild: //军团
                {
                    iStrChannel = IcColorDB.GetColorFormatStr(color, Language.Get("TextGuildMsg"));
                }
                break;
            case (int)EMsgChannel.EMC_Team: //队伍
                {
                    iStrChannel = "【队伍】";
                }
                break;
            // System and any unknown channel value share the system label.
            case (int)EMsgChannel.EMC_System: // 系统
            default:
                {
                    iStrChannel = IcColorDB.GetColorFormatStr(color, Language.Get("TextSystemdMsg"));
                }
                break;
        }

        return iStrChannel;
    }

    #region adjust chatlog position
    void SetChatlogPosition(IcRichText rich)
    {
        //adjust time and line position
        Vector3 timePos = time.transform.localPosition;
        Vector3 dividingPos = dividingLine.localPosition;
        // Moves the time label down from its prefab position by the body height and keeps the
        // divider 9 units below it; calling this twice on the same instance would shift them
        // again.
        time.transform.localPosition = new Vector3(timePos.x, timePos.y - logText.size.y, timePos.z);
        dividingLine.localPosition = new Vector3(dividingPos.x, time.transform.localPosition.y - spacingDividing, dividingPos.z);
    }

    //获取空白处的y的大小距离
    float GetSpacingSizeY()
    {
        // Returns 0 when a part is missing; GetChatLogSize passes that 0 on, and the list builders
        // stop laying out when they see it.
        if (null == userName || null == logText || null == dividingLine)
        {
            return 0f;
        }
        Vector3 userNameTrsPos = userName.transform.localPosition;
        Vector3 logTextTrsPos = logText.transform.localPosition;
        Vector3 dividingLineTrsPos = dividingLine.transform.localPosition;

        Vector2 userSize = userName.size;
        Vector2 logSize = logText.size;

        // spacing1 is the gap from the name's bottom to the body's top, and spacing2 is the gap
        // from the body's bottom to the divider. Absolute y is used because the parts sit at
        // negative local y. Example: name at -10 with height 20, body at -40 with height 30, and
        // divider at -85 give 10 + 15 + 9 = 34.
        float spacing1 = Mathf.Abs(logTextTrsPos.y) - Mathf.Abs(userNameTrsPos.y) - userSize.y;
        float spacing2 = Mathf.Abs(dividingLineTrsPos.y) - Mathf.Abs(logTextTrsPos.y) - logSize.y;

        return spacing1 + spacing2 + spacingDividing;
    }
    #endregion
    #region -------------outer config--------------
    /// <summary>
    /// 获取聊天框的大小
    /// </summary>
    /// <returns></returns>
    public float GetChatLogSize()
    {
        float spacingSize = GetSpacingSizeY();
        if (spacingSize == 0)
        {
            return 0f;
        }

        // Gaps plus name and body heights; with the numbers in GetSpacingSizeY, 34 + 20 + 30 = 84.
        return spacingSize + userName.size.y + logText.size.y;
    }
    #endregion

    /// <summary>
    /// Set by ProcessNameType; until then it holds the enum's default value.
    /// </summary>
    ENameType nameType;
    void ProcessNameType(ENameType type)
    {
        nameType = type;
    }

    [SerializeField]
    GameObject m_itemInfo;
    [SerializeField]
    GameObject m_itemBaoWu;

    void ProcessNameIndex(int index)
    {
        // Uses the type last stored by ProcessNameType, so that call must come first.
        ProcessNameIndex(index, nameType);
     
    }

    void ProcessNameIndex(int index,ENameType type)
    {
        if (type == ENameType.ENT_None)
        {
            return;
        }
        if (type == ENameType.ENT_Role)
        {
            // The panel is always created, but SetRole is only called when this entry's id is
            // non-zero.
            LorviVanRoleInfo panel = new LorviVanRoleInfo();
            if (m_id != 0)
                panel.SetRole( m_id,m_targetName);
            return;
        }

        try
        {
            // Any other type is an item link that indexes into the entry's item data list; an
            // index past the end does nothing.
            List<object> itemList = itemChatData.GetDatalist();
            if (index < itemList.Count)
            {
                object item = itemList[index];
                string name = string.Empty;
                if (item is CIsObject)
                {
                    CIsObject isObject = item as CIsObject;
                    if (isObject != null)
                    {
                        GameObject go;
                        if (CItemDefine.IsBaoWuType(isObject.m_pItem.m_eType))
                        {
                            // Items for which CItemDefine.IsBaoWuType is true use m_itemBaoWu,
                            // others use m_itemInfo; the popup is moved under this entry's
                            // grandparent and pulled forward to z -80.
                            go = CUtil.AddChild(base.gameObject, m_itemBaoWu);
                        }
                        else
                        {
                            go = CUtil.AddChild(base.gameObject, m_itemInfo);
                        }
                        go.transform.parent = this.transform.parent.parent;
                        go.transform.localPosition = new Vector3(0, 0, -80);
                        IcEquipItemInfoUi ui = go.GetComponentInChildren<IcEquipItemInfoUi>();
                        ui.InitData(isObject, null, true);
                    }
                }
                else if (item is IcRole)
                {
                    name = (item as IcRole).GetName();
                }

                // Pushed for every matched index; for item entries the name is still empty here.
                IcMessageQueue.PushMessage(name);
            }



        }
        catch (System.Exception ex)
        {
            // Exceptions, including one from a null itemChatData when the entry had no item data,
            // are logged and not rethrown.
            IcLog.LogError(ex, null);
        }

      
    }
}
