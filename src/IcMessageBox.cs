/*
 * Shows one message box at a time under a generated child root, and queues further messages for
 * first-in-first-out display. The static ShowMessage overloads clear the root, lay out rich text
 * and one or two buttons through IcGUILayout, store the click callbacks on the single live
 * instance, and size a background copy behind them. PushMessage turns loose arguments into a
 * QueueInfo, enqueues it, and shows it at once only when the root is empty. Each OK or Quit click
 * runs its callback and then NextMessage, which clears the widgets and shows the next queued
 * entry. Static calls do nothing before Awake, and the root only exists after Start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//用于统一管理项目中所有的消息框，提供以下功能：
//		1，显示消息框，排队的消息按先进先出的方式依次显示
//		2，带OK键的消息框，可自定义回调函数
//		3，带OK还有Quit键的消息框
//		4，可传参数
//		5，可设置具体OK与Quit键的名字

public class IcMessageBox : MonoBehaviour
{
	/// <summary>
	/// Set by Awake and cleared by OnDestroy; if several instances exist, the last one to wake is
	/// the one every static method uses.
	/// </summary>
	static IcMessageBox mInstance;

 	public UIAtlas atlas;
	public UISprite background;
	public UIAtlas buttonAtlas;
	public string buttonSprite;
	public string buttonCancelSprite;
    public UIFont font;

    public int fontSize = 18;
	/// <summary>
	/// Written with the frame width and the laid-out height after each ShowMessage.
	/// </summary>
	Vector2 mSize = Vector2.one;
	
	int mTextFieldWidth = 700;
	UnityEngine.GameObject mRoot;
	Transform mRootTrans;

	int mBorderX = 0;
	/// <summary>
	/// Starts at -20 by direct assignment, while the borderY setter clamps to 0 or more, so a
	/// negative margin comes only from this default. ShowMessage passes -borderY, here 20, as the
	/// layout's y offset and adds twice borderY, here -40, to the measured height.
	/// </summary>
	int mBorderY = -20;

	//如下为对话框尺寸
	public int frameWidth = 770;
    /// <summary>
    /// Minimum background height; text that lays out taller grows the background past it.
    /// </summary>
    public int frameHeight = 177;

    /// <summary>
    /// Gap between each button and its end of the text field in the two-button layout.
    /// </summary>
    public int buttonSpace = 60;

    //此处填入设计分辨率
    public Vector2 designResolution = new Vector2(960, 640);

	public int textFiledWidth
	{
		get { return mTextFieldWidth; }
		// Keeps the wrap width at 4 or more; narrow text is centred by shifting half this width,
		// so 700 gives 350.
		set { mTextFieldWidth = Mathf.Max((int)4, value); }
	}
	
	public int borderX
	{ 
		get { return mBorderX; } 
		// Negative values clamp to 0.
		set { mBorderX = Mathf.Max(0, value); }
	}
	
	public int borderY
	{
		get { return mBorderY; }
		set { mBorderY = Mathf.Max(0, value); }
	}

	#region Member & LifeCircle

	/// <summary>
	/// Pending entries: PushMessage enqueues them and NextMessage dequeues one per box shown.
	/// </summary>
	private Queue<QueueInfo> mMessageQueue = new Queue<QueueInfo>();

	void Awake()
	{
		mInstance = this;
	}

    void OnDestroy()
    {
        mInstance = null;
    }

	/// <summary>
	/// Missing references are only logged and Start carries on; IsValid later keeps ShowMessage
	/// from drawing.
	/// </summary>
	void Start()
	{
		if (atlas == null)
		{
 			IcLog.LogError("atlas of message box is not set", true);
		}
		if (font == null)
		{
 			IcLog.LogError("font of message box is not set", true);
		}
		if (buttonAtlas == null)
		{
			IcLog.LogError("button atlas of message box is not set", true);
		}
		if (string.IsNullOrEmpty(buttonSprite))
		{
			IcLog.LogError("button name of message box is not set", true);
		}

		// The root holds every widget of the current box, and PushMessage reads its child count to
		// tell whether a box is showing.
		if (mRoot == null)
		{
			mRoot = NGUITools.AddChild(gameObject);
			mRoot.name = "messageRoot";
			mRootTrans = mRoot.transform;
		}
		// Messages pushed between Awake and Start stay queued because mRootTrans was still null,
		// so the first of them is shown here.
		if (mMessageQueue.Count > 0)
		{
			NextMessage();
		}
	}

	Transform mCachedTrans = null;

	public Transform cachedTrans { get { if (mCachedTrans == null) mCachedTrans = transform; return mCachedTrans; } }

	/// <summary>
	/// Every static ShowMessage needs this to be true; without the atlases, font, button sprite or
	/// root, nothing is drawn.
	/// </summary>
	bool IsValid()
	{
		return atlas != null && font != null && buttonAtlas != null && string.IsNullOrEmpty(buttonSprite) == false && mRoot != null;
	}

	#endregion

	/// <summary>
	/// 简单显示信息框（不带按钮回调）
	/// </summary>
	public static void ShowMessage( string text )
	{
		// An empty quit label selects the single-button layout, with no callback.
		ShowMessage( text, Language.Get("OK"), string.Empty, null, null);
	}

	/// <summary>
	/// 简单显示信息框（带OK按钮回调）
	/// </summary>
	public static void ShowMessage(string text, Callback OkHander)
	{
		// Passes a Cancel label, so two buttons appear; the handler goes in the fourth parameter,
		// which ends up as the OK callback, and Cancel gets none.
		ShowMessage(text, Language.Get("OK"), Language.Get("Cancel"), OkHander, null);
	}
	#region 带隐患不可用


	/// <summary>
	/// 添加回调
	/// 提供单提帧带参数响应机制，底层增加隐患，存在无调用却传参数的问题
	/// </summary>
	public void AddDelegate(Callback OkHander, Callback QuitHander, params object[] args)
	{
		// The QuitHander argument is stored as the OK callback and OkHander as the quit callback.
		// ShowMessage passes its own parameters here in reverse order, so its fourth argument is
		// the one run on OK and its fifth the one run on Quit.
		mOkCallback = QuitHander;
		mQuitCallback = OkHander;
		mArgs = args;
	}

	public void ClearDelegate()
	{
		// Called before each box is built or torn down, so a click never reaches the callbacks of
		// an earlier message.
		mOkCallback = null;
		mQuitCallback = null;
		mArgs = null;
	}

	void OnClickQuit(UnityEngine.GameObject go)
	{
		if (mQuitCallback != null)
		{
			// Quit callbacks get null, not the stored args.
			mQuitCallback(null);
		}

		// Advancing clears the current box even when the queue is empty.
		NextMessage();
	}

	/// <summary>
	/// Builds one box synchronously. Existing widgets and callbacks are cleared first whether or
	/// not anything is drawn, so empty text or an invalid instance just closes the current box. OK
	/// runs the fourth argument with args, Quit runs the fifth with null, and an empty quit label
	/// gives one button.
	/// </summary>
	public static void ShowMessage(string text, string ok, string quit = "", Callback QuitHander = null, Callback OkHander = null, params object[] args)
	{
        if (mInstance != null) mInstance.ClearWidgets();
		if (mInstance != null && mInstance.IsValid() && !string.IsNullOrEmpty(text))
		{
			IcGUILayout.BeginLayout(mInstance.mRoot, mInstance.borderX, -mInstance.borderY);
			IcRichText msg = IcGUILayout.DrawRichText(text, mInstance.textFiledWidth, 0, mInstance.fontSize);

			// Text narrower than the field is re-pivoted to its top centre and moved right by half
			// the field width, so with 700 it sits at x + 350, y 42 and z -30. That puts it in
			// front of the background at z 50. Wider text keeps its layout position.
			if (msg.size.x < mInstance.textFiledWidth)
			{
				msg.pivot = UIWidget.Pivot.Top;
				Transform msgTransform = msg.transform;
				Vector3 msgLocalPosition = msgTransform.localPosition;
				msgLocalPosition.x += mInstance.textFiledWidth >> 1;//右移半个文本框宽度

				msgLocalPosition.z = -30;
				msgLocalPosition.y = 42f;
				msgTransform.localPosition = msgLocalPosition;
			}

            //如下为按钮位置设置
			IcGUILayout.Spacing(45);
			
			mInstance.AddDelegate(OkHander, QuitHander, args);

			IcGUILayout.BeginHorizontal();
			//按钮框
            //按钮“确认”
            IcGUILayout.Spacing(mInstance.textFiledWidth >> 1);
			// Placed after a spacing of half the field width; a click on it runs OnClickOK.
			UIButton btnOK = IcGUILayout.DrawButton(mInstance.buttonAtlas, mInstance.buttonSprite, mInstance.font, Mathf.RoundToInt(mInstance.fontSize), ok);
            btnOK.hover = new Color(1,1,1);


			if (btnOK != null)
				UIEventListener.Get(btnOK.gameObject).onClick = mInstance.OnClickOK;
            
            //按钮“取消”
			if (!string.IsNullOrEmpty(quit))
			{
				UIButton btnQuit = IcGUILayout.DrawButton(mInstance.buttonAtlas, mInstance.buttonCancelSprite, mInstance.font, Mathf.RoundToInt(mInstance.fontSize), quit);

				if (btnQuit != null)
					UIEventListener.Get(btnQuit.gameObject).onClick = mInstance.OnClickQuit;
                btnQuit.hover = new Color(1, 1, 1);
				IcGUILayout.EndHorizontal();

                //设定背景
                UnityEngine.Transform okTransformBg = btnOK.transform.Find("Background");
                UnityEngine.Transform cancelTransformBG = btnQuit.transform.Find("Background");
                // Both button backgrounds and both colliders are set to 150 by 49, so the
                // clickable size equals the sprite size.
                okTransformBg.localScale = new Vector3(150, 49, 1);
                cancelTransformBG.localScale = new Vector3(150, 49, 1);
                UISprite spbg = okTransformBg.gameObject.GetComponent<UISprite>();
                spbg.color = new Color(1, 1, 1);
                spbg = cancelTransformBG.gameObject.GetComponent<UISprite>();
                spbg.color = new Color(1, 1, 1);
                btnOK.gameObject.GetComponent<BoxCollider>().size = new Vector3(150, 49, 1);
                btnQuit.gameObject.GetComponent<BoxCollider>().size = new Vector3(150, 49, 1);
                Vector3 btnpos = btnOK.transform.localPosition;
                // Quit is placed from the left: half the background width plus borderX plus
                // buttonSpace plus 80, which with defaults is 75 + 0 + 60 + 80 = 215, keeping its
                // own y and z.
                float posx = (okTransformBg.localScale.x / 2) + mInstance.borderX + mInstance.buttonSpace;
                posx = posx + 80;
                btnpos = btnQuit.transform.localPosition;
                btnpos.x = posx;
                btnQuit.transform.localPosition = btnpos;
                btnOK.gameObject.GetComponent<BoxCollider>().size = new Vector3(150, 49, 1);
                // OK mirrors that from the right end of the field and takes Quit's y and z through
                // btnpos: 700 + 0 - 75 - 60 - 80 = 485, so OK sits to the right of Quit.
                posx = (mInstance.textFiledWidth) + mInstance.borderX - (cancelTransformBG.localScale.x / 2) - mInstance.buttonSpace;
                posx = posx - 80;
                btnpos.x = posx;
                btnOK.transform.localPosition = btnpos;

			}
			else
			{
                //设定背景
                UnityEngine.Transform okTransformBg = btnOK.transform.Find("Background");
                okTransformBg.localScale = new Vector3(150, 49, 1);
                UISprite spbg = okTransformBg.gameObject.GetComponent<UISprite>();
                spbg.color = new Color(1, 1, 1);
                // A lone OK is centred on the frame and nudged 35 right, the same 35 the
                // background is pushed left with defaults: (770 - 150) / 2 + 35 = 345.
                float posx = (mInstance.frameWidth - okTransformBg.localScale.x) / 2;
                Vector3 pos = btnOK.transform.localPosition;
                pos.x = posx+35;
                btnOK.transform.localPosition = pos;
			}
			Rect r = IcGUILayout.EndLayout();

            int width = mInstance.frameWidth;
            // Measured layout height plus twice borderY; with the default -20, a 150-high layout
            // gives 110.
            int orgheight = (int)r.height + (mInstance.borderY << 1);

            // The 44 is extra room beyond the content, and the frame never drops below
            // frameHeight, so 110 gives max(177, 154) = 177.
            int height = Mathf.Max(mInstance.frameHeight, orgheight + 44);
          

            mInstance.mSize = new Vector2(width, orgheight);

            //以下设置的背景图片位置
            #region messagebg
		    GameObject groot = CUtil.AddChild(mInstance.mRoot, (Object)mInstance.background.gameObject);
		    UISprite sp = groot == null ? null : groot.GetComponent<UISprite>();

		    if(sp != null)
		    {
			    sp.pivot = UIWidget.Pivot.TopLeft;

			    // Matching the root's world position first puts the top-left corner at the layout
			    // origin before the local offsets are applied.
			    Vector3 pos = mInstance.mRoot.transform.position;
			    Transform sptrans = sp.transform;
			    sptrans.position = pos;

			    Vector3 lpos = sptrans.localPosition;
			    // With defaults the background moves left by (770 - 700) / 2 = 35 and its top
			    // rises by (177 - 110) / 2 = 33, spreading the extra width and height around the
			    // text.
			    lpos.x -= (mInstance.frameWidth - mInstance.textFiledWidth) >> 1;
                lpos.y += (height - orgheight) >> 1;
			    lpos.z = 50f;
			    sptrans.localPosition = lpos;
                sptrans.localScale = new Vector3(mInstance.frameWidth, height, 1);
		    }
            #endregion
            // Moves the whole box to x = -350 after every layout.
            mInstance.CalculatePosition();
		}
	}

	/// <summary>
	/// 显示信息框
	/// </summary>
	public static void ShowMessage(QueueInfo info)
	{
		if (info != null)
		{
			int len1 = info.labels.Length;
			int len2 = info.handlers.Length;
			object[] args = new object[len1 + len2];
			info.labels.CopyTo(args, 0);
			info.handlers.CopyTo(args, len1);

			// The first label and handler are the OK button's, the second the cancel button's.
			string quit = len1 > 1 ? info.labels[1] : string.Empty;
			// ShowMessage gets no extra args here, so the OK handler receives an empty array and
			// the Quit handler null.
			Callback okHandler = len2 > 0 ? new Callback(info.handlers[0]) : null;
			Callback quitHandler = len2 > 1 ? new Callback(info.handlers[1]) : null;
			ShowMessage(info.message, info.labels[0], quit, okHandler, quitHandler);
		}
	}

	/// <summary>
	/// 队列化的显示信息框（亦可支持回调），所有的QueueMessage回按先进先出的方式依次显示
	/// </summary>
	public static void PushMessage( string text )
	{
		// Queues one OK button with no handler.
		PushMessage( text, new object[]{Language.Get("OK")} );
	}

	/// <summary>
	/// 队列化的显示信息框（亦可支持回调，支持可传入中文），所有的QueueMessage回按先进先出的方式依次显示
	/// </summary> 
	public static void PushMessage( string text, params object[] args )
	{
		// Nothing is queued before Awake or for empty text.
		if (string.IsNullOrEmpty(text) || mInstance == null)
		{
			return;
		}

		List<string> strList = new List<string>();
		List<IcEventHandler.Handler> handlerList = new List<IcEventHandler.Handler>();

		// Arguments are sorted by type, keeping their order: non-empty strings become button
		// labels, Handler delegates become handlers, and anything else is dropped. For example,
		// ("Yes", h1, "No", 5) gives labels Yes and No and handler h1.
		foreach (object o in args)
		{
			if (o is string)
			{
				string str = o as string;
				if (str.Length > 0)
				{
					strList.Add(str);
				}
			}
			else if (o is IcEventHandler.Handler)
			{
				handlerList.Add(o as IcEventHandler.Handler);
			}
		}

		// Create returns null when no label survives, so a call with only handlers queues nothing.
		QueueInfo info = QueueInfo.Create(text, strList.ToArray(), handlerList.ToArray());

		if (info != null)
		{
			mInstance.mMessageQueue.Enqueue(info);
		}
		
		// An empty root means no box is up, so the new entry shows right away; otherwise it waits
		// for a click to call NextMessage.
		if (mInstance.mRootTrans != null && mInstance.mRootTrans.GetChildCount() == 0)
		{
			mInstance.NextMessage();
		}
	}
	#endregion

	/// <summary>
	/// Closes the visible box without advancing the queue; the entries left show once a later
	/// PushMessage finds the root empty.
	/// </summary>
	public static void CloseMessageBox()
	{
		mInstance.ClearWidgets();
	}

	void ClearWidgets()
	{
		ClearDelegate();

		CUtil.DeleteAllChildren(mRoot);
	}

	/// <summary>
	/// Reads mInstance's queue, so it relies on this being that instance.
	/// </summary>
	void NextMessage()
	{
		ClearWidgets();

		if (mInstance.mMessageQueue.Count > 0)
		{
			QueueInfo info = mInstance.mMessageQueue.Dequeue();
			ShowMessage(info);
		}
	}

	public delegate void Callback(object[] args);
	private Callback mOkCallback;
	private Callback mQuitCallback;
	/// <summary>
	/// Args given to ShowMessage, handed only to the OK callback.
	/// </summary>
	private object[] mArgs;

	public void OnClickOK(UnityEngine.GameObject go)
	{
		if (mOkCallback != null)
		{
			mOkCallback(mArgs);
        }

		NextMessage();
	}

	void CalculatePosition()
	{
		Vector3 pos = transform.localPosition;
        // Only x changes, to a fixed -350; y and z keep their scene values.
        transform.localPosition = new Vector3(-350, pos.y, pos.z);
    }

	/// <summary>
	/// Read-only record of one queued box, built only through Create.
	/// </summary>
	public class QueueInfo
	{
		#region Member

		private string mMessage;

		private string[] mLabels;
		
		private IcEventHandler.Handler[] mHandlers;

		private QueueInfo()
		{
		}

		public string message { get { return mMessage; } }

		public string[] labels { get { return mLabels; } }

		public IcEventHandler.Handler[] handlers { get { return mHandlers; } }

		#endregion

		#region Method

		public static QueueInfo Create(string message, string[] label, IcEventHandler.Handler[] handler)
		{
			// This check guarantees that labels[0] exists for ShowMessage(QueueInfo); handlers may
			// be any length.
			if (label != null && label.Length > 0 && !string.IsNullOrEmpty(message))
			{
				QueueInfo info = new QueueInfo();

				info.mMessage = message;
				info.mLabels = label;
				info.mHandlers = handler;

				return info;
			}

			return null;
		}

		#endregion
	}
}
