/*
 * Mirrors Unity log output into an on-screen label when the app's m_showScreenLog is set. Each
 * callback appends a colour-prefixed line to m_logText, and SetText pushes the whole buffer into
 * the label. SetText clears the buffer once the label reaches 150 in height and resizes the box
 * collider to the text. InitLog must run before the callback is registered, because it sets m_log
 * and saves the clip range. OnActivate switches the callback and the IcLog flags together.
 */
using UnityEngine;
using System.Text;

//显示log的日志文件
public class IcShowRegisterLog : MonoBehaviour
{
    //输出的log
    private UILabel m_log = null;
    /// <summary>
    /// Clip range captured in InitLog and restored by ReDate.
    /// </summary>
    private Vector4 m_logPanning;
    private Vector3 m_logBoxcolliderSize;
    public StringBuilder m_logText = new StringBuilder();
    void Start()
    {
        CGameWorld pApp = CGameWorld.GetApp();
        if (pApp == null)
        {
            return;
        }
        if (pApp.m_showScreenLog == true)
        {
            InitLog();

            // Registered after InitLog so that m_log exists when the first message arrives.
            Application.RegisterLogCallback(LogCallBackHandler);

        }
    }

    /// <summary>
    /// 初始化log信息打印框
    /// </summary>
    void InitLog()
    {
        m_log = (UILabel)gameObject.GetComponentInChildren(typeof(UILabel));
        // Fixed line width, reused in SetText for the collider width.
        m_log.lineWidth = 700;
        m_logPanning = gameObject.GetComponent<UIPanel>().clipRange;
        m_logBoxcolliderSize = m_log.GetComponent<BoxCollider>().size;
    }


    /// <summary>
    /// 打印脚本回调
    /// </summary>
    /// <param name="condition"></param>
    /// <param name="stackTrace"></param>
    /// <param name="type"></param>
    void LogCallBackHandler(string condition, string stackTrace, LogType type)
    {
        if (m_log == null)
        {
            return;
        }

        if (type == LogType.Warning)
        {
            // NGUI colour prefixes: warnings are yellow, errors red, exceptions blue, everything
            // else white. Only errors and exceptions add their stack trace.
            m_logText.AppendLine("[ffff00]" + condition);
        }
        else if (type == LogType.Error)
        {
            m_logText.AppendLine("[ff0000]" + condition); ;
            m_logText.AppendLine(stackTrace);
        }
        else if (type == LogType.Exception)
        {
            m_logText.AppendLine("[0000ff]" + condition);
            m_logText.AppendLine(stackTrace);
        }
        else
        {
            m_logText.AppendLine("[ffffff]" + condition);
        }
        SetText();
    }


    /// 设置log界面信息,节约出来一个专门用于设置界面信息的函数
    public void SetText()
    {
        m_log.text = m_logText.ToString();
        // Once the label height reaches 150, the buffer and label are emptied, and the collider
        // below is sized to the empty text.
        if (m_log.relativeSize.y >= 150f)
        {
            ReDate();
        }
        // Width is lineWidth divided by the x scale, giving local units; for example 700 at scale
        // 20 gives 35. The centre is half the size, so the box starts at the label's origin.
        m_logBoxcolliderSize = new Vector3(m_log.lineWidth / m_log.transform.localScale.x, m_log.relativeSize.y, 0);
        m_log.GetComponent<BoxCollider>().size = m_logBoxcolliderSize;
        m_log.GetComponent<BoxCollider>().center = new Vector3(m_logBoxcolliderSize.x / 2, m_logBoxcolliderSize.y / 2, 0);
    }

    /// <summary>
    /// 打印数据重置
    /// </summary>
    void ReDate()
    {
        // Setting Length to 0 empties the builder while keeping its capacity.
        m_logText.Length = 0;
        m_log.text = m_logText.ToString();
        gameObject.GetComponent<UIPanel>().clipRange = m_logPanning;
        // Moves this object to y equal to half the saved clip range height.
        transform.localPosition = new Vector3(0, m_logPanning.w / 2, 0);
    }

    /// <summary>
    /// 激活脚本
    /// </summary>
    /// <param name="mCheck"></param>
    void OnActivate(bool mCheck)
    {
        if (!mCheck)
        {
            // Unregistering comes before clearing, so no further messages refill the buffer.
            Application.RegisterLogCallback(null);
            ReDate();
        }
        else
        {
            InitLog();
            Application.RegisterLogCallback(LogCallBackHandler);
        }

        // All five IcLog flags follow the toggle state.
        IcLog.m_bLogDevelop = mCheck;
        IcLog.m_bLogError = mCheck;
        IcLog.m_bLogException = mCheck;
        IcLog.m_bLogMessage = mCheck;
        IcLog.m_bLogWarning = mCheck;
    }
}
