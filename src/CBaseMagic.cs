/*
 * Resolves a magic skill on one target: when IsOtherEven(35) holds it revives a dead target,
 * otherwise it applies SkillDamage and then AddLifeMpFirst.
 */
using UnityEngine;

public class CBaseMagic : CBaseSkill
{
    public CBaseMagic()
	{
	}

    public override int UseSkillTaget(IcRole pCaster, IcRole pTaget, bool bHost = false)
    {
        bool bRevive = IsOtherEven(35);
        // A dead caster may still act if the skill is usable while dead or is in revive mode.
        if (pCaster == null || (!pCaster.IsAlive() && !pCaster.IsDeadSkill(m_iTypeId) && !bRevive))
            return -1;

        if (bRevive)
        {
            if (pTaget.IsAlive())
                return -1;

            int iRate = GetValidAttr(9);
            // Per-thousand rate, e.g. attribute 1 of 2000 with rate 500 gives 2000*500/1000 =
            // 1000.
            int iHp = pTaget.GetAttr(1) * iRate / 1000;
            pTaget.Resurrect();
            pTaget.SetAttr(14, iHp);
            return 0;
        }

        int dam = SkillDamage(pCaster, pTaget, true);
        if (dam == 3) return 0;             // 受技能反弹，不再受伤害
        if (dam == 0)
            pTaget.AddHpEvent(eHpEventType.none, dam, 0, 0f, pCaster, this);
        AddLifeMpFirst(pCaster, pTaget);

        return 0;
    }
}
