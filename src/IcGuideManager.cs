using System.Collections.Generic;

/// <summary>
/// The new-player guide: its steps from the guide table, and KeyId, the step the guide stands on
/// (0 before the first; login sets it back to 0).
/// </summary>
public class IcGuideManager
{
    private class stGuideStep
    {
        public int m_iId;
        public int m_iNextId;
        public int m_iNeedLevel;
        public string m_strWindow;
    }

    private Dictionary<int, stGuideStep> m_oAllStep = new Dictionary<int, stGuideStep>();

    public int KeyId { get; set; }

    /// <summary>
    /// The step the guide stands on, as an EGuideStep (whose numbers are the table's step ids).
    /// </summary>
    public EGuideStep GuideStep
    {
        get { return (EGuideStep)KeyId; }
    }

    public IcGuideManager()
    {
    }

    /// <summary>
    /// Reads otherdata/attrres/guide: id, next id (0 ends the guide), role level needed, window the
    /// step points at. Every next id must be a step of the table.
    /// </summary>
    public bool Load()
    {
        m_oAllStep.Clear();

        int iCount;
        IcCSVFile p = CGameWorld.GetResources().GetTable("otherdata/attrres/guide", out iCount);
        if (p == null) return false;
        for (int i = 0; i < iCount; ++i)
        {
            stGuideStep step = new stGuideStep();
            if (!p.TextGetInt(out step.m_iId, IcCSVFile.NEXTWORD) || step.m_iId < 1
                || !p.TextGetInt(out step.m_iNextId, IcCSVFile.NEXTWORD)
                || !p.TextGetInt(out step.m_iNeedLevel, IcCSVFile.NEXTWORD)
                || !p.TextGetString(out step.m_strWindow, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            m_oAllStep[step.m_iId] = step;
            p.NextLine();
        }

        foreach (stGuideStep step in m_oAllStep.Values)
        {
            if (step.m_iNextId != 0 && !m_oAllStep.ContainsKey(step.m_iNextId))
            {
                IcLog.LogError(string.Format("guide step {0} leads to missing step {1}", step.m_iId, step.m_iNextId));
                return false;
            }
        }

        KeyId = 0;
        return true;
    }

    /// <summary>
    /// The step the guide starts on: the lowest id that no step leads to; 0 with no steps.
    /// </summary>
    public int GetFirstId()
    {
        int first = 0;
        foreach (stGuideStep step in m_oAllStep.Values)
        {
            bool bLedTo = false;
            foreach (stGuideStep other in m_oAllStep.Values)
            {
                if (other.m_iNextId == step.m_iId)
                {
                    bLedTo = true;
                    break;
                }
            }
            if (!bLedTo && (first == 0 || step.m_iId < first))
            {
                first = step.m_iId;
            }
        }
        return first;
    }

    /// <summary>
    /// The step after id; 0 after the last step or for an unknown id.
    /// </summary>
    public int GetNextId(int id)
    {
        stGuideStep step;
        return m_oAllStep.TryGetValue(id, out step) ? step.m_iNextId : 0;
    }

    /// <summary>
    /// The role level from which step id is shown; 0 for an unknown id.
    /// </summary>
    public int GetNeedLevel(int id)
    {
        stGuideStep step;
        return m_oAllStep.TryGetValue(id, out step) ? step.m_iNeedLevel : 0;
    }

    /// <summary>
    /// The window step id leads the player to; null for an unknown id.
    /// </summary>
    public string GetWindow(int id)
    {
        stGuideStep step;
        return m_oAllStep.TryGetValue(id, out step) ? step.m_strWindow : null;
    }
}
