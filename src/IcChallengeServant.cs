/*
 * Shows one pairing row of a challenge: the own servant on one side, the target's on the other,
 * and the VS mark only once both are present. UpdateInfo fills one side per call, so the panel
 * calls it once per side. UpdateFightEndInfo fills both sides and the win or loss text.
 */
using UnityEngine;

public class IcChallengeServant : MonoBehaviour
{
    [SerializeField]
    private IcChallengeServantItem m_myServant;
    [SerializeField]
    private IcChallengeServantItem m_tarServant;
    [SerializeField]
    private UILabel m_fightResult;
    [SerializeField]
    private UISprite m_spriteVS;

    public void UpdateInfo(CBaseCreature pRole, bool bMy, int iEndTime, bool bMySelect)
    {
        m_spriteVS.enabled = false;
        if (bMy)
        {
            m_myServant.UpdateInfo(pRole, bMy, iEndTime, bMySelect);
        }
        else
        {
            m_tarServant.UpdateInfo(pRole, bMy, iEndTime, bMySelect);
        }

        if (m_myServant.IsHave && m_tarServant.IsHave)
        {
            m_spriteVS.enabled = true;
        }

    }

    public void UpdateFightEndInfo(CBaseCreature pRole, CBaseCreature pTarRole, bool bWin)
    {
        m_spriteVS.enabled = true;
        m_myServant.UpdateInfo(pRole);
        m_tarServant.UpdateInfo(pTarRole);

        if (bWin)
        {
            m_fightResult.text = Language.Get("TextWinner");
        }
        else
        {
            m_fightResult.text = Language.Get("TextFailure");
        }
    }
}
