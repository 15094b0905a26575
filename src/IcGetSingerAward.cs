using System.Collections;
using UnityEngine;

/// <summary>
/// The "you got" popup for a single award, shown large with its name. CreateInstance puts a copy
/// of prefab/getsingeraward over the screens; SetAward fills its one slot (a positive id is an
/// EAwardType, a negative id minus an item id); PlayAnimation shows it and the popup destroys itself
/// when the animation ends.
/// </summary>
public class IcGetSingerAward : MonoBehaviour
{
    private const string PREFAB_PATH = "prefab/getsingeraward";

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
    private IcSlot m_slot;

    private bool m_bHasAward = false;

    /// <summary>
    /// A new popup under the common UI root, in front of the windows (z -500, as the slot popups);
    /// null when there is no UI root or no view at prefab/getsingeraward.
    /// </summary>
    public static IcGetSingerAward CreateInstance()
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
        IcGetSingerAward award = go.GetComponent<IcGetSingerAward>();
        if (award == null)
        {
            IcLog.LogError("IcGetSingerAward component can not be found in the award popup.");
            CUtil.Destroy(go);
        }
        return award;
    }

    /// <summary>
    /// The popup has one slot, index 0; other indices are ignored. iType is a positive EAwardType
    /// or minus an item id; an award the slot rejects leaves the popup empty.
    /// </summary>
    public void SetAward(int index, int iType, int num)
    {
        if (index != 0 || m_slot == null)
        {
            return;
        }

        m_slot.IsEnable = false;
        m_bHasAward = m_slot.SetAwardSlot((EAwardType)iType, num, true);
    }

    /// <summary>
    /// Plays the popup: it grows to full size in scaleTime seconds, the award then appears and
    /// stays showTime plus stayTime, and the popup fades out in fadeTime and is destroyed; the same
    /// timing as IcGetAward with one award. bEffect also
    /// lights the slot's flowing-light effect (a hero award has it anyway).
    /// </summary>
    public void PlayAnimation(float scaleTime, float showTime, float stayTime, float fadeTime, bool bEffect)
    {
        if (m_slot != null)
        {
            m_slot.gameObject.SetActive(false);
            if (bEffect && m_bHasAward)
            {
                m_slot.ShowEffect = true;
            }
        }

        StopAllCoroutines();
        StartCoroutine(Play(scaleTime, showTime, stayTime, fadeTime));
    }

    IEnumerator Play(float scaleTime, float showTime, float stayTime, float fadeTime)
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

        if (m_slot != null && m_bHasAward)
        {
            m_slot.gameObject.SetActive(true);
        }
        yield return new WaitForSeconds(showTime);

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
