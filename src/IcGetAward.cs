using System.Collections;
using UnityEngine;

/// <summary>
/// The "you got" popup for up to four awards. CreateInstance puts a copy of prefab/getaward over the
/// screens; SetAward fills slot 0 to 3 with an award (a positive id is an EAwardType, a negative id
/// minus an item id, as IcSlot.SetAwardSlot reads them); PlayAnimation shows it and the popup
/// destroys itself when the animation ends.
/// </summary>
public class IcGetAward : MonoBehaviour
{
    /// <summary>
    /// The popup shows at most this many awards.
    /// </summary>
    private const int MAX_AWARD_NUM = 4;

    private const string PREFAB_PATH = "prefab/getaward";

    /// <summary>
    /// Horizontal distance between two award slots.
    /// </summary>
    private const float SLOT_SPACE = 130.0f;

    /// <summary>
    /// Scaled in at the start of the animation.
    /// </summary>
    [SerializeField]
    private GameObject m_root;

    /// <summary>
    /// Faded out at the end of the animation.
    /// </summary>
    [SerializeField]
    private UIPanel m_panel;

    [SerializeField]
    private GameObject m_items;

    [SerializeField]
    private GameObject m_templateSlot;

    private IcSlot[] m_slots = new IcSlot[MAX_AWARD_NUM];

    /// <summary>
    /// A new popup under the common UI root, in front of the windows (z -500, as the slot popups);
    /// null when there is no UI root or no view at prefab/getaward.
    /// </summary>
    public static IcGetAward CreateInstance()
    {
        if (IcCommonUIManager.Instance == null)
        {
            return null;
        }

        Object prefab = CGameWorld.GetResources().GetPrefab(PREFAB_PATH);
        if (prefab == null)
        {
            IcLog.LogError(string.Format("award popup {0} not found.", PREFAB_PATH));
            return null;
        }

        GameObject go = CUtil.AddChild(IcCommonUIManager.Instance.gameObject, prefab);
        go.transform.localPosition = new Vector3(0, 0, -500.0f);
        IcGetAward award = go.GetComponent<IcGetAward>();
        if (award == null)
        {
            IcLog.LogError("IcGetAward component can not be found in the award popup.");
            CUtil.Destroy(go);
        }
        return award;
    }

    /// <summary>
    /// Fills slot index (0 to 3) with num of the award iType: a positive EAwardType or minus an item
    /// id. An award the slot rejects (unknown item, type 0) leaves that slot out.
    /// </summary>
    public void SetAward(int index, int iType, int num)
    {
        if (index < 0 || index >= MAX_AWARD_NUM || m_items == null || m_templateSlot == null)
        {
            return;
        }

        if (m_slots[index] != null)
        {
            CUtil.Destroy(m_slots[index].gameObject);
            m_slots[index] = null;
        }

        GameObject goSlot = CUtil.AddChild(m_items, m_templateSlot);
        IcSlot slot = goSlot.GetComponent<IcSlot>();
        if (slot == null)
        {
            CUtil.Destroy(goSlot);
            return;
        }

        slot.IsEnable = false;
        slot.SetFont(20, UILabel.Effect.Outline);
        if (!slot.SetAwardSlot((EAwardType)iType, num, true))
        {
            CUtil.Destroy(goSlot);
            return;
        }
        m_slots[index] = slot;
    }

    /// <summary>
    /// Lays the filled slots out in a centred row and plays the popup: it grows to full size in
    /// scaleTime seconds, the awards then appear one after another within showTime, everything
    /// stays stayTime, and the popup fades out in fadeTime and is destroyed. For example
    /// (0.3, 0.7, 1.2, 0.3) takes 2.5 seconds.
    /// </summary>
    public void PlayAnimation(float scaleTime, float showTime, float stayTime, float fadeTime)
    {
        int count = 0;
        for (int i = 0; i < MAX_AWARD_NUM; ++i)
        {
            if (m_slots[i] != null)
            {
                ++count;
            }
        }

        // Centred row: with 3 awards x is -130, 0, 130; with 2 it is -65, 65.
        float startX = -(count - 1) * SLOT_SPACE / 2.0f;
        int shown = 0;
        for (int i = 0; i < MAX_AWARD_NUM; ++i)
        {
            if (m_slots[i] != null)
            {
                m_slots[i].cachedTransform.localPosition = new Vector3(startX + shown * SLOT_SPACE, 0, 0);
                m_slots[i].gameObject.SetActive(false);
                ++shown;
            }
        }

        StopAllCoroutines();
        StartCoroutine(Play(count, scaleTime, showTime, stayTime, fadeTime));
    }

    IEnumerator Play(int count, float scaleTime, float showTime, float stayTime, float fadeTime)
    {
        Transform root = (m_root != null) ? m_root.transform : transform;
        if (m_panel != null)
        {
            m_panel.alpha = 1.0f;
        }

        float time = 0;
        while (time < scaleTime)
        {
            float scale = Mathf.Lerp(0.1f, 1.0f, time / scaleTime);
            root.localScale = new Vector3(scale, scale, 1);
            yield return null;
            time += Time.deltaTime;
        }
        root.localScale = Vector3.one;

        // The awards come in one at a time, evenly spread over showTime.
        float step = (count > 0) ? showTime / count : showTime;
        for (int i = 0; i < MAX_AWARD_NUM; ++i)
        {
            if (m_slots[i] != null)
            {
                m_slots[i].gameObject.SetActive(true);
                yield return new WaitForSeconds(step);
            }
        }
        if (count == 0)
        {
            yield return new WaitForSeconds(showTime);
        }

        yield return new WaitForSeconds(stayTime);

        time = 0;
        while (time < fadeTime)
        {
            if (m_panel != null)
            {
                m_panel.alpha = 1.0f - time / fadeTime;
            }
            yield return null;
            time += Time.deltaTime;
        }

        CUtil.Destroy(gameObject);
    }
}
