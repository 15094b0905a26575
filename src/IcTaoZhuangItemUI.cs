/*
 * Shows a four-piece set as a 2x2 grid of slots plus three bonus tiers. UpdateTaoZhuang rebuilds
 * the slots grayed out, then lights the pieces the role wears, or only the given item's position
 * when there is no role. It colors the tier labels by the role's set count and fills in the tier
 * texts. Gray versions of both atlases are cloned with a gray shader when the panel is enabled,
 * swapped onto sprites per slot, and destroyed with the component.
 */
using UnityEngine;
using System.Collections.Generic;

public class IcTaoZhuangItemUI : MonoBehaviour
{
    [SerializeField]
    private GameObject m_templateSlot;

    [SerializeField]
    private GameObject m_items;

    [SerializeField]
    private UILabel m_taozhuangName;

    /// <summary>
    /// Element i describes the bonus labelled i + 2 pieces.
    /// </summary>
    [SerializeField]
    private UILabel[] m_taozhuangPro = new UILabel[3];

    [SerializeField]
    private UILabel[] m_taozhuangProName = new UILabel[3];

    [SerializeField]
    private UIAtlas normalItemAtlas;

    [SerializeField]
    private UIAtlas normalShareAtlas;

    /// <summary>
    /// Built at runtime by UpdateGrayAtlas. While either is null, both atlas swaps are skipped.
    /// </summary>
    private UIAtlas grayItemAtlas;
    private UIAtlas grayShareAtlas;
    private void OnEnable()
    {
        Cache();
    }
    private string TaoZhuangName
    {
        set
        {
            if (m_taozhuangName != null)
            {
                m_taozhuangName.text = value;
            }
        }

    }

    //port物品已经装在合适的位置了
    public void UpdateTaoZhuang(CIsItem pItem, IcRole role = null)
    {
        if (pItem == null)
            return;

        CUtil.DeleteAllChildren(m_items);
        // One list per set position; the code indexes positions 0 to 3.
        List<List<CIsItem>> items = CGameWorld.GetItemManager().GetTaoZhuangItem((short)pItem.m_pTaoZhuang.m_iId);

        IcSlot[] ics = new IcSlot[4];

        for (int i = 0; i < 4; i++)
        {
            GameObject obj = CUtil.AddChild(m_items, m_templateSlot);
            if (obj != null)
            {
                // Positions: i 0 at (-70, 100), 1 at (70, 100), 2 at (-70, 5), 3 at (70, 5).
                obj.transform.localPosition = new Vector3(-70 + (i%2)*140, 100-(i/2)*95, 0);

                IcSlot slot = obj.GetComponent<IcSlot>();
                if (slot != null)
                {
                    if (items[i].Count > 0)
                        slot.ServedObj = items[i][0];

                    // Every slot starts gray, non-interactive and without effect; the steps below
                    // light the matching ones.
                    SetGrayAtlas(obj);
                    slot.IsEnable = false;                    
                    slot.ShowEffect = false;

                    ics[i] = slot;
                }
            }
        }

        //判断套装是否已经穿全
        if (role == null)
        {
            // With no role, only the given item is lit, at its set index, which must be 0 to 3.
            int port = pItem.GetTaoZhuangIndex();
            ics[port].ServedObj = pItem;
            ics[port].ShowEffect = true;
            SetNormalAtlas(ics[port].gameObject);
            
        }
        else
        {
            CIsObject obj = null;
            //检查是否已经有物品在该位置
            for (int i = 0; i < 4; ++i)
            {
                if (items[i].Count > 0)
                {
                    // The role's item in that part is lit only if its id matches one of the items
                    // listed for that position.
                    obj = role.GetEquipBox().FindPetItemByPort(items[i][0].m_ePart);
                    if (obj == null)
                        continue;

                    for (int j = 0; j < items[i].Count; j++)
                    {
                        if (obj.QueryItem().m_iItemID == items[i][j].m_iItemID)
                        {
                            ics[i].ServedObj = obj.QueryItem();
                            ics[i].ShowEffect = true;
                            SetNormalAtlas(ics[i].gameObject);
                        }
                    }
                }
            }
        }        

        int count = 0;
        if (role != null)
        {
            // For example, a return of 3 gives count 2, so tiers 0 and 1 turn green.
            count = role.GetEquipBox().UpTaoZhuang(pItem.m_pTaoZhuang) - 2 + 1;
        }

        // Out-of-range values light no tier; with no role, count stays 0.
        if (count < 0 || count > 3)
            count = 0;
        for (int i = 0; i < 3; i++)
        {
            if (m_taozhuangPro[i] != null)
            {
                if (i < count)
                    m_taozhuangPro[i].color = IcColorDB.green;
                else
                    m_taozhuangPro[i].color = new Color(0.5f, 0.5f, 0.5f);
            }
        }

        stTaoZhuang targ = pItem.m_pTaoZhuang;


        TaoZhuangName = targ.GetName();

        for (int i = 0; i < 3; i++)
        {
            if (m_taozhuangPro[i] != null)
            {
                m_taozhuangProName[i].text = string.Format(Language.Get("TextTaozhuang"), i+2);
                m_taozhuangPro[i].text = string.Format("{0} + {1}", CRoleDefine.GetRoleAttrString(targ.m_pInfo[i].m_iIndex), targ.m_pInfo[i].m_iValid);
            }
        }
    }

    /// <summary>
    /// Swaps only sprites that use a normal atlas; it needs all four atlases set.
    /// </summary>
    private void SetGrayAtlas(GameObject go)
    {
        if (normalItemAtlas == null || normalShareAtlas == null ||
           grayItemAtlas == null || grayShareAtlas == null)
            return;

        UISprite[] sprs = go.GetComponentsInChildren<UISprite>();
        foreach (UISprite spr in sprs)
        {
            if (spr.atlas == normalItemAtlas)
                spr.atlas = grayItemAtlas;
            if (spr.atlas == normalShareAtlas)
                spr.atlas = grayShareAtlas;
        }
    }

    /// <summary>
    /// Reverse of SetGrayAtlas: gray atlas sprites get the normal atlas back.
    /// </summary>
    private void SetNormalAtlas(GameObject go)
    {
        if (normalItemAtlas == null || normalShareAtlas == null ||
           grayItemAtlas == null || grayShareAtlas == null)
            return;
        UISprite[] sprs = go.GetComponentsInChildren<UISprite>();
        foreach (UISprite spr in sprs)
        {
            if (spr.atlas == grayItemAtlas)
                spr.atlas = normalItemAtlas;
            if (spr.atlas == grayShareAtlas)
                spr.atlas = normalShareAtlas;
        }
    }

    /// <summary>
    /// Gray atlases can be built only when both normal atlases are assigned.
    /// </summary>
    private void Cache()
    {
        if (normalItemAtlas == null || normalShareAtlas == null)
        {
            return;
        }

        UpdateGrayAtlas();
    }
    /**
 * <summary>生成灰色的Atlas</summary>
 */
    private void UpdateGrayAtlas()
    {
        // Each gray atlas is a clone of the normal atlas whose material copies the original's
        // properties but uses the gray shader, so the normal atlas itself is not changed.
        Shader GrayShader = Shader.Find("Unlit/Transparent Colored (Gray)");
        if (grayItemAtlas == null)
        {
            if (GrayShader != null)
            {
                Material nmMaterial = new Material(GrayShader);
                nmMaterial.CopyPropertiesFromMaterial(normalItemAtlas.spriteMaterial);
                nmMaterial.shader = GrayShader;
                grayItemAtlas = Instantiate(normalItemAtlas) as UIAtlas;
                grayItemAtlas.spriteMaterial = nmMaterial;
            }
            else
                IcLog.LogError("Custom/Transparent Colored (Gray) shader not found!");

            if (grayShareAtlas == null)
            {
                if (GrayShader != null)
                {
                    Material nmMaterial = new Material(GrayShader);
                    nmMaterial.CopyPropertiesFromMaterial(normalShareAtlas.spriteMaterial);
                    nmMaterial.shader = GrayShader;
                    grayShareAtlas = Instantiate(normalShareAtlas) as UIAtlas;
                    grayShareAtlas.spriteMaterial = nmMaterial;
                }
                else
                    IcLog.LogError("Custom/Transparent Colored (Gray) shader not found!");
            }
        }
    }

    /// <summary>
    /// Sets every tier label back to gray when the panel is disabled.
    /// </summary>
    private void OnDisable()
    {
        for (int i = 0; i < 3; i++)
        {
            if (m_taozhuangPro[i] != null)
            {
                m_taozhuangPro[i].color = new Color(0.5f, 0.5f, 0.5f);
            }
        }
    }

    /// <summary>
    /// Destroys the cloned gray atlases made in UpdateGrayAtlas.
    /// </summary>
    private void OnDestroy()
    {
        if (grayItemAtlas != null)
        {
            CUtil.Destroy(grayItemAtlas.gameObject);
        }
        if (grayShareAtlas != null)
        {
            CUtil.Destroy(grayShareAtlas.gameObject);
        }

    }
}
