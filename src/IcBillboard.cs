using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The notice bar: pushed notices run across it from right to left, one at a time, each as many
/// times as it was pushed with. Notices wait in a queue shared by all bars, so a notice pushed
/// while no bar is on screen runs when one appears. The bar (m_barObj, a child of this object) is
/// hidden while nothing runs.
/// </summary>
public class IcBillboard : MonoBehaviour
{
    /// <summary>
    /// Where a notice queues: a higher priority runs before the lower ones already waiting.
    /// </summary>
    public enum Priority
    {
        System = 0,
    }

    private class stNotice
    {
        public string m_text;
        public Priority m_priority;
        public int m_times;
    }

    private static List<stNotice> s_queue = new List<stNotice>();

    [SerializeField]
    private GameObject m_barObj;
    [SerializeField]
    private UILabel m_label;
    /// <summary>
    /// Width of the visible part of the bar, in pixels; the text starts at its right end.
    /// </summary>
    [SerializeField]
    private float m_width = 600f;
    /// <summary>
    /// Pixels a second.
    /// </summary>
    [SerializeField]
    private float m_speed = 100f;

    private stNotice m_running;
    private float m_textWidth;

    /// <summary>
    /// Queues text to run times times (at least once). Empty text is ignored.
    /// </summary>
    public static void PushMessage(string text, Priority priority, int times)
    {
        if (string.IsNullOrEmpty(text))
        {
            return;
        }
        stNotice notice = new stNotice();
        notice.m_text = text;
        notice.m_priority = priority;
        notice.m_times = Mathf.Max(1, times);

        int index = s_queue.Count;
        while (index > 0 && s_queue[index - 1].m_priority < priority)
        {
            --index;
        }
        s_queue.Insert(index, notice);
    }

    void Start()
    {
        if (m_barObj != null)
        {
            m_barObj.SetActive(false);
        }
    }

    void Update()
    {
        if (m_label == null)
        {
            return;
        }
        if (m_running == null)
        {
            if (s_queue.Count == 0)
            {
                return;
            }
            m_running = s_queue[0];
            s_queue.RemoveAt(0);
            StartRun();
        }

        Transform t = m_label.cachedTransform;
        Vector3 pos = t.localPosition;
        pos.x -= m_speed * Time.deltaTime;
        t.localPosition = pos;
        if (pos.x + m_textWidth < -m_width / 2f)
        {
            --m_running.m_times;
            if (m_running.m_times > 0)
            {
                StartRun();
            }
            else
            {
                m_running = null;
                if (s_queue.Count == 0 && m_barObj != null)
                {
                    m_barObj.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Puts the running notice's text just past the bar's right end.
    /// </summary>
    private void StartRun()
    {
        if (m_barObj != null)
        {
            m_barObj.SetActive(true);
        }
        m_label.pivot = UIWidget.Pivot.Left;
        m_label.text = m_running.m_text;
        m_textWidth = m_label.relativeSize.x * m_label.cachedTransform.localScale.x;
        Vector3 pos = m_label.cachedTransform.localPosition;
        m_label.cachedTransform.localPosition = new Vector3(m_width / 2f, pos.y, pos.z);
    }
}
