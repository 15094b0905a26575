using UnityEngine;

/// <summary>
/// Role creation window (createrole), opened when the account has no role. The player names the role;
/// the role table marks no type as one a player may create, so the role is of the table's first type,
/// whose name the window shows. The name must pass the client's own checks for a name (those of a new
/// name, IcRoleInfoPanel): 4 to 12 long as the server counts it (CUtil.GetServerEncodingLength), no
/// forbidden word, only letters, digits and Chinese characters. Create sends the creation request on
/// the login link under the create wait; l2c_login_server answers it (CNetReceiver), and a created role
/// is played at once.
/// </summary>
public class IcCreateRolePanelManage : MonoBehaviour
{
    /// <summary>
    /// Role creation to the login server: id, the name (string), the role type id (short). Answered by
    /// l2c_login_server: EMLServer.eLogin_Ok with the new role, or the reason it was refused.
    /// </summary>
    private const short CMD_CREATE_ROLE = 1000;
    private const int NAME_MIN_LENGTH = 4;
    private const int NAME_MAX_LENGTH = 12;

    [SerializeField]
    private UIInput m_nameInput;
    [SerializeField]
    private UILabel m_roleName;
    [SerializeField]
    private GameObject m_createButton;

    private IcRoleInfo m_roleInfo;

    void Start()
    {
        m_roleInfo = GetFirstRoleInfo();
        if (m_roleInfo != null)
        {
            m_roleName.text = m_roleInfo.GetName();
        }
        UIEventListener.Get(m_createButton).onClick = OnClickCreate;
    }

    void OnClickCreate(GameObject go)
    {
        string name = m_nameInput.text;
        int length = CUtil.GetServerEncodingLength(name);
        if (length < NAME_MIN_LENGTH || length > NAME_MAX_LENGTH)
        {
            IcMessageQueue.PushMessage(Language.Get(string.Format("LoginInError_{0}", (sbyte)GameError.Err_Change_Name_Length_Invalid)));
            return;
        }
        if (!CForbidName.CheckForbidName(name) || !CForbidName.CheckNameOk(name))
        {
            IcMessageQueue.PushMessage(Language.Get(string.Format("LoginInError_{0}", (sbyte)GameError.Err_Change_Name_Content_Invalid)));
            return;
        }
        if (m_roleInfo == null)
        {
            IcLog.LogError("createrole: the role table has no role type.");
            return;
        }

        CNet net = CGameWorld.GetApp().LoginNet;
        CG_CmdPacket packet = net.BeginWrite();
        packet.WriteShort(CMD_CREATE_ROLE);
        packet.WriteString(name);
        packet.WriteShort(m_roleInfo.GetTypeId());
        if (!net.SendNew(packet, EWaitType.EWaitTypeCreate))
        {
            IcLog.LogWarning("createrole: the creation request was not sent.");
        }
    }

    /// <summary>
    /// The role type of the role table's first row; null when the table has none.
    /// </summary>
    private static IcRoleInfo GetFirstRoleInfo()
    {
        int iCount;
        int iTypeId;
        IcCSVFile p = CGameWorld.GetResources().GetTable("otherdata/attrres/role", out iCount);
        if (p == null || iCount < 1 || !p.TextGetInt(out iTypeId, IcCSVFile.NEXTWORD))
        {
            return null;
        }
        return CGameWorld.GetRoleManager().FindCreatureTP(iTypeId);
    }
}
