using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Notices over the screens, on the UI root (IcCommonUIManager.TextEffectUIManage): lines of text
/// that rise and fade (what an upgrade gave), the bag-full box that leads to the bag, and the box
/// to buy stamina and endurance.
/// </summary>
public class IcTextEffectUIManage : MonoBehaviour
{
    /// <summary>
    /// Seconds a rising line shows, and how far it rises.
    /// </summary>
    private const float LINE_TIME = 1.5f;
    private const float LINE_RISE = 60f;
    /// <summary>
    /// Room between two lines, and the height the lines start at for each position (SetEffect).
    /// </summary>
    private const float LINE_SPACE = 30f;
    private const float POSITION_HEIGHT = 100f;

    /// <summary>
    /// The label each rising line is copied from.
    /// </summary>
    [SerializeField]
    private UILabel m_lineTemplate = null;
    [SerializeField]
    private GameObject m_fullBox = null;
    [SerializeField]
    private UILabel m_fullText = null;
    [SerializeField]
    private GameObject m_fullGoButton = null;
    [SerializeField]
    private GameObject m_fullCloseButton = null;
    /// <summary>
    /// The box to buy stamina and endurance (IcAddTiLiUI).
    /// </summary>
    [SerializeField]
    private GameObject m_addStuffBox = null;

    private string m_fullPanel = string.Empty;
    private EMaterialDefault m_fullTarget = EMaterialDefault.EMD_None;

    void Start()
    {
        if (m_fullGoButton != null)
        {
            UIEventListener.Get(m_fullGoButton).onClick = TriggerFullGoButton;
        }
        if (m_fullCloseButton != null)
        {
            UIEventListener.Get(m_fullCloseButton).onClick = TriggerFullCloseButton;
        }
    }

    /// <summary>
    /// Shows the lines one under the other, rising and fading out. iPosition is where they start: 1
    /// (the default) above the middle of the screen, 0 at the middle, -1 below it.
    /// </summary>
    public void SetEffect(List<string> lines, int iPosition = 1)
    {
        if (lines == null || m_lineTemplate == null)
        {
            return;
        }
        for (int i = 0; i < lines.Count; ++i)
        {
            GameObject go = CUtil.AddChild(gameObject, m_lineTemplate.gameObject);
            go.SetActive(true);
            go.transform.localPosition = new Vector3(0f, iPosition * POSITION_HEIGHT - i * LINE_SPACE, -600f);
            UILabel label = go.GetComponent<UILabel>();
            label.text = lines[i];
            StartCoroutine(RiseLine(label));
        }
    }

    /// <summary>
    /// The bag is full: shows the message with a button that hides the window the player is on
    /// (panel) and opens the screen of target (EMD_Back: the bag) to make room.
    /// </summary>
    public void SetItemOrJiangFull(string msg, string panel, EMaterialDefault target)
    {
        m_fullPanel = panel;
        m_fullTarget = target;
        if (m_fullText != null)
        {
            m_fullText.text = msg;
        }
        if (m_fullBox != null)
        {
            m_fullBox.SetActive(true);
        }
        else
        {
            IcMessageQueue.PushMessage(msg);
        }
    }

    /// <summary>
    /// Opens the box to buy stamina and endurance; iType is what ran short (3 endurance), which
    /// the box shows with the stamina.
    /// </summary>
    public void SetAddStuff(int iType)
    {
        if (m_addStuffBox != null)
        {
            m_addStuffBox.SetActive(true);
            UpdateAddStuff();
        }
    }

    /// <summary>
    /// A purchase went through: the open buy box shows the new amounts.
    /// </summary>
    public void UpdateAddStuff()
    {
        if (m_addStuffBox == null || !m_addStuffBox.activeInHierarchy)
        {
            return;
        }
        IcAddTiLiUI addUI = m_addStuffBox.GetComponentInChildren<IcAddTiLiUI>();
        if (addUI != null)
        {
            addUI.UpdateInfo();
        }
    }

    private IEnumerator RiseLine(UILabel label)
    {
        Vector3 from = label.transform.localPosition;
        float time = 0f;
        while (time < LINE_TIME && label != null)
        {
            time += Time.deltaTime;
            float t = Mathf.Clamp01(time / LINE_TIME);
            label.transform.localPosition = new Vector3(from.x, from.y + LINE_RISE * t, from.z);
            label.alpha = 1f - t;
            yield return null;
        }
        if (label != null)
        {
            CUtil.Destroy(label.gameObject);
        }
    }

    private void TriggerFullGoButton(GameObject go)
    {
        m_fullBox.SetActive(false);
        IcWindow win = CGameWorld.GetUIManager().GetWindow(m_fullPanel);
        CGameWorld.GetUIDataManager().HandleGradeGuide(win == null ? null : win.gameObject, (int)m_fullTarget);
    }

    private void TriggerFullCloseButton(GameObject go)
    {
        m_fullBox.SetActive(false);
    }
}
