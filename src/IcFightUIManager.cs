/*
 * Runs the chat and face-symbol part of the fight screen. Awake hooks the chat button, which hides
 * the current map window and opens the city chat window. Start lays out a grid of face sprites
 * taken from faceAtlas, fetches the IcFightUIMessage component and, in InitChat, records the
 * starting position and clip of the chat log so later scrolling can go back to them. It also
 * clears the chat data's IsFinishSend flag and marks the common UI manager as being in fight chat.
 * Received messages are appended as "sender:message" lines and the log is then repositioned by
 * ChangeRichPosition.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IcFightUIManager : MonoBehaviour
{
    //-----------------------变量-----------------------
    public UIAtlas faceAtlas;		//表情图集
    public GameObject faceParent;	//表情父亲
    //-----------以下为聊天界面相比原来新添加的内容。--------------
    public GameObject dialogButton;	//点击屏幕空白处弹出战斗界面，再次点击该按钮一起退出战斗界面
	public UIDragPanelContents content;					//能拖住ui
	public IcRichText chatText;			//战斗世界聊天记录消息内容
    public IcInput _input;				//战斗世界聊天记录输入框
    public UIPanel chatlogPanel;		//战斗世界聊天记录容器
    /// <summary>
    /// Captured once in InitChat as the baseline that ChangeRichPosition offsets from or restores.
    /// </summary>
    private Vector3 chatTextPosition;	//文本坐标
    private Vector3 chatlogPanelPosition;//容器坐标
    private Vector4 chatlogPanelClip;   //容器裁剪值

	private IcFightUIMessage m_message;
    [SerializeField]
    private GameObject m_chatButton;

    private string m_name = string.Empty;
    private string m_msg = string.Empty;
    //------------------------------------------------

    private GameObject _dialogButton
    {
        get
        {
            if (dialogButton != null)
            {
                return dialogButton;
            }
            return null;
        }
    }

    void Awake()
    {
        if (m_chatButton != null)
        {
            UIEventListener.Get(m_chatButton).onClick = OnTriggerChatButton;
        }
    }

    //------------------------------方法--------------------------------
    void Start()
    {
        ShowFaceSymple();
        // Stored here but not read anywhere else in this class.
        m_message = base.GetComponent<IcFightUIMessage>();
		InitChat();
    }

	// Update is called once per frame
	void Update ()
    {
		
	}
   
    /// <summary>
    /// 点击界面上的对话按钮
    /// </summary>
    private void ClickDialogButton()
    {
        SetGameObjectActive(_dialogButton, false);
    }

    /// <summary>
    /// 点击界面上的非按钮区域
    /// </summary>
    private void ClickBlankArea()
    {
        SetGameObjectActive(_dialogButton, true);
    }

    /// <summary>
    /// 设置UI中被控制的gameobject是否处于活跃状态
    /// </summary>
    /// <param name="go"></param>
    /// <param name="state"></param>
    private void SetGameObjectActive(GameObject go, bool state)
    {
        if (go != null)
        {
           NGUITools.SetActive(go, state);
        }
    }

    /// <summary>
    /// 点击发送后，显示聊天文本
    /// </summary>
    private void ShowChatText()
    {
        if (_input != null)
        {
            // The input box is emptied even when nothing was sent.
            if (!string.IsNullOrEmpty(_input.text))
            {
                SendChat();
            }
            
            _input.text = string.Empty;
        }
    }

	/// <summary>
	/// Returns null when the game world has no UI manager, so each caller checks it before use.
	/// </summary>
	private IcChatUIData ChatData
	{
		get
		{
			if (null != CGameWorld.GetUIManager())
			{
				return CGameWorld.GetUIManager().GetChatUIData();
			}

			return null;
		}
	}

	/// <summary>
	/// 发送聊天(sessionType = 频道类型 )
	/// </summary>
	private void SendChat()
	{
		// sessionType = 频道类型( 0 = 世界，1 = 综合，2 = 队伍，3 = 门派，4 = 公会 ，5 = 战斗世界)
        CGameWorld.GetGameHandler().SendChat(5, _input.text, string.Empty);
	}

    /// <summary>
    /// Ini
    /// </summary>
	private void InitChat()
	{
		// These three baselines must be read before any message moves the label or the panel.
		chatTextPosition = chatText.label.transform.localPosition;
		chatlogPanelPosition = chatlogPanel.transform.localPosition;
		chatlogPanelClip = chatlogPanel.clipRange;
		if (null != ChatData)
		{
			ChatData.IsFinishSend = false;			//聊天信息是否已经发布
        }
        IcCommonUIManager.Instance.IsFightChat = true; //当战斗界面有人聊天的时候，始终保持战斗界面不被销毁
	}

	/// <summary>
	/// 更新聊天
	/// </summary>
	private void UpdateChatContent()
	{
		if (!CGameWorld.IsGameOnline())
		{
			return;
		}

		// The flag works as a one-shot signal: it is cleared before the message is shown, so each
		// received message is drawn once.
		if (null != ChatData && ChatData.IsFinishSend)
		{
			ChatData.IsFinishSend = false;
			//接收到聊天信息
			UpdateCurrentChatInfo(ChatData.CurrentLogData);
		}
	}

	/// <summary>
	/// 刷新界面中聊天信内容
	/// </summary>
	/// <param name="data">信息</param>
	private void UpdateCurrentChatInfo(LogData data)
	{
        m_name = data.m_sender;			//发送者					
        m_msg = data.m_msg;				//发送内容,已经逆向过了
                                      
        // Only the second and later lines are prefixed with a newline; the first line also leaves
        // the drag contents disabled.
        if (chatText.text != string.Empty)
        {
            chatText.text += "\n" + string.Format("{0}:{1}", m_name, m_msg);
            content.enabled = true;
        }
        else
        {
            chatText.text = string.Format("{0}:{1}", m_name, m_msg); //在聊天界面输出以下格式的内容
        }

		chatText.label.text = chatText.text;
        ChangeRichPosition();                              //改变聊天滑倒最下面
	}

    /// <summary>
    /// 改变界面中的富文本控件位置
    /// </summary>
    private void ChangeRichPosition()
    {
        Vector4 clipRange = chatlogPanel.clipRange;
        // clipRange.w is the visible height. While the text fits, the label moves down by its own
        // height from the saved y; once it is taller, the panel's saved position and clip are
        // restored instead.
        if (chatText.size.y <= clipRange.w)
        {
            chatText.label.transform.localPosition = new Vector3(chatText.label.transform.localPosition.x, chatTextPosition.y - chatText.size.y, -1);
            
        }
        else
        {
            chatlogPanel.transform.localPosition = chatlogPanelPosition;
            chatlogPanel.clipRange = chatlogPanelClip;
        } 
    }
    //-----------------------表情图标---------------------
    /// <summary>
    /// 显示表情
    /// </summary>
	private void ShowFaceSymple()
	{
		Dictionary<string, string> dic = new Dictionary<string, string>();

		//去掉重复的名字，避免出现颜色表情
		List<UIAtlas.Sprite> l = faceAtlas.spriteList; 
		foreach (UIAtlas.Sprite t in l)
		{
			// The key is the two characters after the first 'f' in a sprite's name, so a name like
			// "f01b" gives "01". Only the first sprite seen for each key is kept, which drops the
			// other variants of a face.
			int index = t.name.IndexOf('f');
			string facenum = t.name.Substring(index + 1, 2);
			if (!dic.ContainsKey(facenum))
			{
				dic.Add(facenum, t.name);
			}
		}


		int i = 0;
		ICollection iccTemp = dic.Values;//Dictionary的值集合
		foreach (string s in iccTemp)
		{
			if (faceParent == null)
				break;

            UISprite sprite = NGUITools.AddSprite(faceParent, faceAtlas, s);
            sprite.MakePixelPerfect();
            sprite.pivot = UIWidget.Pivot.TopLeft;
            // Three columns, 40 units apart; the fifth face (i = 4) lands at (40, -40).
            sprite.transform.localPosition = new Vector3((i % 3) * 40, -(i / 3) * 40, -1);
            sprite.gameObject.AddComponent<UIButtonColor>();
            sprite.gameObject.AddComponent<UIDragPanelContents>();
            sprite.gameObject.AddComponent<IcInsertFaceSymbol>();
			sprite.name = s;
			BoxCollider collider = NGUITools.AddWidgetCollider(sprite.gameObject);
            // Dividing by the sprite's scale makes the collider cover 40 by 40 units after
            // scaling, and the centre is offset down and right because the pivot is top-left.
            collider.size = new Vector3(40f / sprite.transform.localScale.x, 40f / sprite.transform.localScale.y, 0f);
            collider.center = new Vector3(collider.size.x * 0.5f, -collider.size.y * 0.5f, 0f);

			i++;
		}
    }


    /// <summary>
    /// 点击聊天按钮
    /// </summary>
    /// <param name="go"></param>
    private void OnTriggerChatButton(GameObject go)
    {
        // The window for the current map type is hidden before the city chat window is shown.
        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
        IcCommonUIManager.Instance.ShowWindow("citychat");
    }  
}
