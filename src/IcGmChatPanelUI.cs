/*
 * Shows a chat log with GM support and lets the player send messages to it over HTTP. Start caches
 * the log panel's clip range, wires the send, close and picture buttons, and asks the chat service
 * for recent messages. Sending issues an addMsg GET and then a fresh getMsg request. The getMsg
 * callback clears the log, builds one prefab row per parsed record stacked downward from y -8, and
 * scrolls the panel once the rows pass the clipped height.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;

public class IcGmChatPanelUI : MonoBehaviour {

    [SerializeField]
    private GameObject m_chatLogPanel;
    [SerializeField]
    private IcInput m_input;
    [SerializeField]
    private GameObject m_send;
    [SerializeField]
    private GameObject m_openpic;
    [SerializeField]
    private GameObject m_close;
    [SerializeField]
    private GameObject m_chatprefab;

    /// <summary>
    /// NGUI clip range as captured at Start: x, y are the centre and z, w the size; w is the height
    /// the stacked rows are measured against.
    /// </summary>
    private Vector4 chatClipping;
    /// <summary>
    /// Top of the next row; starts at -8, drops by each row's LogHeight and is reset to -8 by
    /// clearRecord.
    /// </summary>
    private float curYposition = -8;


	// Use this for initialization
	void Start () {
        this.m_input.text = string.Empty;
        // Must run before any scrolling, since RoleToPosition computes every offset from this
        // cached range and so offsets do not accumulate.
        this.InitializePosition();

        UIEventListener.Get(this.m_send, -1).onClick = this.onTriggerSendText;
        UIEventListener.Get(this.m_close, -1).onClick = this.onTriggerClose;
        UIEventListener.Get(this.m_openpic, -1).onClick = this.onTriggerOpenPic;
        this.getGMResponse();
    }

    private void InitializePosition()
    {
        this.chatClipping = this.m_chatLogPanel.GetComponent<UIPanel>().clipRange;
    }

    private void onTriggerSendText(GameObject go)
    {
        // The coroutine has no yield after its null check, so the whole request runs inside
        // StartCoroutine before the refresh below.
        StartCoroutine(this.sendHttpRequest(this.m_input.text));
        this.getGMResponse();

        byte[] byteImage = new byte[100];
        this.UploadPhoto(byteImage);
    }

    IEnumerator sendHttpRequest(string chatcontent)
    {
        CConfig config = CGameWorld.GetGameConfig().GetCurConfig();
        if (config == null)
        {
            yield break;
        }

        string urlArea = config.m_strUrlArea;
        string username = CGameWorld.GetApp().UserName;
        int serid = CGameWorld.GetApp().ServerId;
        // User-supplied values are percent-encoded; serId is an int and goes in as is.
        string para = string.Format("?type=addMsg&username={0}&machinekey=111111&msg={1}&fgame={2}&serId={3}", EscapeQueryValue(username), EscapeQueryValue(chatcontent), EscapeQueryValue(urlArea), serid);
        string url = "http://interface.chatservice.example/Chat_API/chat_api_korea.aspx" + para;
        string httpMsg = HttpUtils.RequestGet(url, null, null);
        Debug.Log("httpMsg");
   }
    private void getGMResponse()
    {
        CConfig config = CGameWorld.GetGameConfig().GetCurConfig();
        if (config == null)
            return;
        string urlArea = config.m_strUrlArea;
        string username = CGameWorld.GetApp().UserName;
        int serid = CGameWorld.GetApp().ServerId;
        string para = string.Format("?type=getMsg&username={0}&fgame={1}&serId={2}&getNumber=15", EscapeQueryValue(username), EscapeQueryValue(urlArea), serid);
        string url = "http://interface.chatservice.example/Chat_API/chat_api.aspx" + para;

        string getResponse = HttpUtils.RequestGet(url, onCompleteBack, null);
    }

    private static string EscapeQueryValue(string value)
    {
        // Null becomes an empty value instead of reaching Uri.EscapeDataString, which throws on
        // null.
        return Uri.EscapeDataString(value ?? string.Empty);
    }

    private void onCompleteBack(System.Net.HttpStatusCode code, string result)
    {
        // Rows from the previous response are removed first, so each reply replaces the whole log.
        this.clearRecord();

        string[] records = result.Split('\n');
        // Starts at 1, so the first line of the body is never shown as a message.
        for (int i = 1; i < records.Length; i++)
        {
            string[] record = records[i].Split(',');
            // Lines with fewer than three comma fields, such as a trailing empty line, are
            // skipped; a message containing a comma keeps only its text up to that comma.
            if (record.Length > 2)
            {
                GMChatLogData chatdata = new GMChatLogData();
                // Only a first field exactly equal to " service", leading space included, marks a
                // GM row; anything else is shown as the client's.
                if (record[0] == " service")
                {
                    chatdata.fromtype = EGMChatType.EGMChatType_Gm;
                }
                else
                {
                    chatdata.fromtype = EGMChatType.EGMChatType_Client;
                }
                chatdata.date_time = record[1];
                chatdata.chatContent = record[2];

                GameObject go = NGUITools.AddChild(this.m_chatLogPanel, this.m_chatprefab);
                IcgmChatlog chatcontent = go.GetComponent<IcgmChatlog>();
                chatcontent.chatdata = chatdata;
                chatcontent.transform.localPosition = new Vector3(0, this.curYposition, -10);
                // With a LogHeight of 30 the rows sit at -8, -38, -68 and so on.
                this.curYposition -= chatcontent.LogHeight;

                UIPanel panel = m_chatLogPanel.GetComponent<UIPanel>();
                // Example: w of 400 and curYposition of -428 give an overflow of 28, which is
                // passed to RoleToPosition.
                if (Mathf.Abs(this.curYposition) > this.chatClipping.w)
                {
                    this.RoleToPosition(panel, this.m_chatLogPanel, Mathf.Abs(this.curYposition) - this.chatClipping.w);
                }
            }
        }
    }

    protected void UploadPhoto(byte[] SourceFileCont)
    {
        string curMonth_ServerPath = System.DateTime.Now.ToString("yyyy-MM");
        string ServerPath = "E:\\HTML\\image.chatservice.example\\img_upload\\news\\";//服务器端路径  
    }

    //更新聊天的滑动界面
    public void RoleToPosition(UIPanel mpanel, GameObject go, float _y)
    {
        // Lowering the clip centre by _y while raising the panel by _y keeps the clip area in
        // place on screen while the content moves up, bringing the newest rows into view.
        mpanel.clipRange = new Vector4(chatClipping.x,chatClipping.y -_y,chatClipping.z,chatClipping.w);
        // x stays fixed, and y is the base of 220 plus the overflow.
        go.transform.localPosition = new Vector3(-385, -8 + 228 + _y, 0);
    }

    private void clearRecord()
    {
        for (int i = 0; i < m_chatLogPanel.transform.childCount; i++)
        {
            GameObject go = m_chatLogPanel.transform.GetChild(i).gameObject;
            // Destroy is deferred to the end of the frame, so childCount stays stable while
            // indexing through the children.
            Destroy(go);
        }

        this.curYposition = -8;
    }

    private void onTriggerClose(GameObject go)
    {
        GameObject topObject = this.transform.parent.gameObject;
        // Removes the whole panel object, which also stops any coroutines it started.
        Destroy(this.transform.gameObject);
    }

    private void onTriggerOpenPic(GameObject go)
    {
    }

	// Update is called once per frame
	void Update () {
	
	}
}
