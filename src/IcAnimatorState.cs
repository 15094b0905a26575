using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hashes of the animator parameters and state tags that IcAnimator works with. A state's tag is
/// its eAnimatorState name, so a tag hash read from the animator maps back to the state.
/// </summary>
public static class IcAnimatorState
{
    public static readonly int state = Animator.StringToHash("state");
    public static readonly int dead = Animator.StringToHash("dead");

    private static readonly Dictionary<eAnimatorState, int> m_oHashByState = new Dictionary<eAnimatorState, int>();
    private static readonly Dictionary<int, eAnimatorState> m_oStateByHash = new Dictionary<int, eAnimatorState>();

    static IcAnimatorState()
    {
        foreach (eAnimatorState e in Enum.GetValues(typeof(eAnimatorState)))
        {
            int hash = Animator.StringToHash(e.ToString());
            m_oHashByState[e] = hash;
            m_oStateByHash[hash] = e;
        }
    }

    public static int GetHash(eAnimatorState eState)
    {
        int hash;
        return m_oHashByState.TryGetValue(eState, out hash) ? hash : Animator.StringToHash(eState.ToString());
    }

    /// <summary>
    /// An attack state: its tag is "atk" and its place in the combo (atk0, atk1, ...).
    /// </summary>
    public static bool IsAtkState(eAnimatorState eState)
    {
        return eState.ToString().StartsWith("atk");
    }

    /// <summary>
    /// A skill state: its tag is "skl" and the skill's place (skl0, skl1, ...).
    /// </summary>
    public static bool IsSklState(eAnimatorState eState)
    {
        return eState.ToString().StartsWith("skl");
    }

    /// <summary>
    /// The state whose tag hashes to hash, as its number; an unknown tag gives none.
    /// </summary>
    public static int GetState(int hash)
    {
        eAnimatorState eState;
        return (int)(m_oStateByHash.TryGetValue(hash, out eState) ? eState : eAnimatorState.none);
    }
}
