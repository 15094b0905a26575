/*
 * Builds analytics event messages and hands them to the app's asynchronous sender. Call init first
 * to fix the app id, OS and channel, then call SetBaseInfo with the comma-separated device string;
 * sendBiMessage later reads these fields. Each sendBiMessage call joins key=value pairs with
 * ampersands, taking them from stored device data and live game state. It puts an action-specific
 * JSON object from getParams in v1. The string constants name the supported actions and choose
 * which JSON fields getParams adds.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Newtonsoft.Json;
public class ScribeManager
{
    /// <summary>
    /// Action names passed as actionName; they are also written unchanged into the action= field.
    /// </summary>
    public const string RegistDevice ="RegistDevice";
    public const string RegistAccount ="RegistAccount";
    public const string RegistDeviceServer ="RegistDeviceServer";
    public const string CreateRole ="CreateRole";
    public const string StartTask ="StartTask";
    public const string CompleteTarget ="CompleteTarget";
    public const string BeginHurdle ="BeginHurdle";
    public const string UseItem ="UseItem";
    public const string EquipStrengthen ="EquipStrengthen";
    public const string LoadStart ="LoadStart";
    public const string LoadFinish ="LoadFinish";
    public const string Payment = "Payment";
    public const string BuyItem ="BuyItem";
    public const string Login ="Login";
    public const string Logout ="Logout";
    public string appID;
    public string ts;
    public string device_id;
    public string uid;
    public string role_id;
    public string level;
    public string idfa =string.Empty;
    public string scene =string.Empty;
    public string ip;
    public string os;
    public string osversion;
    public string phonetype;
    public string imei;
    public string channel;
    public string server;
    public string action;
    public string v1;
    private static Dictionary<string, int> lj;
    /// <summary>
    /// Inits this instance.
    /// </summary>
    public void init()
    {
        // os must be set before SetBaseInfo, which prefixes osversion with it.
        appID = "YOUR_APP_ID";
        os ="Android";
        channel = "google";
    }

    public void SetBaseInfo(string phoneInfo)
    {
        string[] infoArray =phoneInfo.Split(',');
        device_id =infoArray[0];
        if(string.IsNullOrEmpty(device_id))
        {
            // An empty first field falls back to Unity's device unique identifier.
            device_id = SystemInfo.deviceUniqueIdentifier;
        }
        imei =infoArray[1];
        phonetype =infoArray[2];
        osversion =os+"_"+infoArray[3];
        ip =infoArray[4];
    }

    public string getParams(string actionName,object[] param =null)
    {
        // Actions not listed below leave the dictionary empty, so v1 becomes {}.
        Dictionary<string,object> dic =new Dictionary<string, object>();
        switch(actionName)
        {
            // Progress actions report only experience from the fighting role and VIP money from
            // the main role.
            case StartTask:
            case CompleteTarget:
            case BeginHurdle:
            case UseItem:
            case EquipStrengthen:
                dic.Add("exp", CGameWorld.FightRole().GetAttr(GOOD_ATTR_TYPE.GOOD_EXPERIENCE));
                dic.Add("coin",CGameWorld.MainRole().GetVipMoney());
                break;
            case Payment:
                // Payment reads param[0..3] by position and BuyItem reads param[0..6]; a shorter
                // or null array throws before anything is sent.
                dic.Add("payno", param[0]);
                dic.Add("pay_money", param[1]);
                dic.Add("add_coin", param[2]);
                dic.Add("payfrom", param[3]);
                break;
            case BuyItem:
                dic.Add("billno", param[0]);
                dic.Add("money", param[1]);
                dic.Add("wpnum", param[2]);
                dic.Add("price", param[3]);
                dic.Add("wpid", param[4]);
                dic.Add("wptype", param[5]);
                dic.Add("wpname", param[6]);
                break;
            case Login:
                case Logout:
                dic.Add("role_name", CGameWorld.MainRole().GetName());
                dic.Add("occupation", CGameWorld.MainRole().GetAttr(GOOD_ATTR_TYPE.GOOD_CAREER));
                // Gender is always reported as 0, network as wifi and ISP as empty, whatever the
                // device.
                dic.Add("gender", 0);
                // Formatted with the same yyyy-MM-dd HH:mm:ss pattern used for ts.
                dic.Add("create_time", CGameWorld.GetApp().createRoleTime.ToString("yyyy-MM-dd HH:mm:ss"));
                dic.Add("vip_level",CGameWorld.MainRole().GetVipLv());
                dic.Add("exp", CGameWorld.FightRole().GetAttr(GOOD_ATTR_TYPE.GOOD_EXPERIENCE));
                dic.Add("coin",CGameWorld.MainRole().GetVipMoney());
                dic.Add("friends_num",CGameWorld.GetSocialityData().GetFriendCount(true));
                // Example: a 1920 by 1080 screen gives 1920*1080.
                dic.Add("screen", Screen.width + "*" + Screen.height);
                dic.Add("network", "wifi");
                dic.Add("isp", string.Empty);
                break;
        }
        // Newtonsoft serializes the dictionary as a JSON object keyed by the names above.
        string str = JsonConvert.SerializeObject(dic);
        return str;
    }

    public void sendBiMessage(string actionName,object[] param =null)
    {
        string message =string.Empty;
        message+="appid="+appID+"&";
        // Server time is used only when it exceeds this fixed threshold; otherwise local UTC time
        // plus one hour is sent.
        if(CGameWorld.GetApp().serverTime > 946656000)
        {
            message = message + "ts=" + CGameWorld.GetApp().GetServerTime().ToString("yyyy-MM-dd HH:mm:ss")+"&";
        }
        else
        {
            message = message + "ts=" + DateTime.UtcNow.AddHours(1).ToString("yyyy-MM-dd HH:mm:ss")+"&";
        }
        message+="device_id="+device_id+"&";
        message+="idfa="+idfa+"&";
        string sendName =string.Empty;
        // The uid drops everything from the last @ onward, so player@host gives player; names
        // without @ are sent whole.
        if(CGameWorld.GetApp().UserName.LastIndexOf("@")>=0)
        {
            sendName =CGameWorld.GetApp().UserName.Substring(0,CGameWorld.GetApp().UserName.LastIndexOf("@"));
        }
        else
        {
            sendName =CGameWorld.GetApp().UserName;
        }
        message+="uid="+sendName+"&";
        // Without a main role or a positive data id, the key is sent with no =value, unlike level
        // below, which sends level=.
        if(CGameWorld.MainRole()!=null && CGameWorld.MainRole().m_iDataId > 0)
        {
            message+="role_id="+CGameWorld.MainRole().m_iDataId+"&";
        }
        else
        {
            message+="role_id&";
        }
        message+="scene="+scene+"&";
        if(CGameWorld.MainRole()!=null)
        {
            message =message+"level="+CGameWorld.MainRole().GetAttr(GOOD_ATTR_TYPE.GOOD_LEVEL)+"&";
        }
        else
        {
            message+="level=&";
        }
        message+="ip="+ip+"&";
        message+="os="+os+"&";
        message+="osversion="+osversion+"&";
        message+="phonetype="+phonetype+"&";
        message+="imei="+imei+"&";
        message+="channel="+channel+"&";
        // The server field is the fixed text server1, not the server member.
        message+="server=server1"+"&";
        message+="action="+actionName+"&";
        // v1 carries the JSON text from getParams, which can throw before sending for Payment or
        // BuyItem.
        message+="v1="+getParams(actionName,param)+"&";
        // Only this last pair lacks a trailing &, which closes the query.
        message+="udpcommand=2&fgame=YOUR_GAME_ID";
  
        // The finished string is handed to the app object's SendMsgAsync for delivery.
        CGameWorld.GetApp().SendMsgAsync(message);
    }
}
