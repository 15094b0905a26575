/*
 * Renders one arena battle record row: result text and colour, opponent icon, name, level, rank
 * change and how long ago the battle was. UpdateInfo always calls Clear first, so a null record
 * leaves the row blank with the state sprite hidden.
 */
using UnityEngine;

public class IcArenaJiLu : MonoBehaviour
{
    [SerializeField]
    private UISprite m_pState;
    [SerializeField]
    private UISprite m_pHeroIcon;
    [SerializeField]
    private UILabel m_pResult;
    [SerializeField]
    private UILabel m_pChangeNum;
    [SerializeField]
    private UILabel m_pName;
    [SerializeField]
    private UILabel m_pLevel;
    [SerializeField]
    private UILabel m_pTime;

    public void UpdateInfo(stJiLuData pData)
    {
        Clear();
        if (pData == null)
        {
            return;
        }
        // A win shows yellow text with sprite "icon_038", and a loss shows green text with
        // "icon_037".
        if (pData.m_bWin)
        {
            m_pResult.text = Language.Get("TextWin");
            m_pResult.color = Color.yellow;
            m_pState.spriteName = "icon_038";
        }
        else
        {
            m_pResult.text = Language.Get("TextFail");
            m_pResult.color = Color.green;
            m_pState.spriteName = "icon_037";
        }
        m_pHeroIcon.spriteName = pData.m_iTarTypeId.ToString();
        // The state sprite becomes visible only for a positive rank change, because Clear disabled
        // it.
        if (pData.m_iChangeNum > 0)
        {
            m_pState.enabled = true;
            m_pChangeNum.text = pData.m_iChangeNum.ToString();
        }
        m_pName.text = pData.m_szName;
        m_pLevel.text = string.Format(Language.Get("LvlFormat"), pData.m_iTarLevel);
        // The elapsed time is passed in, e.g. server time 1000 and record time 400 give 600.
        m_pTime.text = CUtil.GetBeginTime(CGameWorld.GetApp().serverTime - pData.m_iTime);
    }

    private void Clear()
    {
        m_pState.enabled = false;
        m_pChangeNum.text = string.Empty;
        m_pName.text = string.Empty;
        m_pLevel.text = string.Empty;
        m_pTime.text = string.Empty;
    }
}
