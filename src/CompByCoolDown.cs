/*
 * Orders skills by descending cooldown, placing null entries after every non-null one.
 */
using System;
using System.Collections.Generic;

public class CompByCoolDown : IComparer<CBaseSkill>
{
    public CompByCoolDown()
    {
    }

    public int Compare(CBaseSkill a, CBaseSkill b)
    {
        if (a == null)
            return 1;
        if (b == null)
            return -1;
        return -a.GetCoolDown().CompareTo(b.GetCoolDown());
    }
}
