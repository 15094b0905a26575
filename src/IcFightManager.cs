using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fights the server runs: the ids of the fights the current role watches, and whether one is
/// being shown now. The server's fight packets (skills, hp changes, kills) come through here and
/// act on the roles the role manager keeps under the packet's data ids; a role it does not keep is
/// not on this client, so its part of the packet is read and dropped. Damage shows as a number
/// over the role (LorviVanManager.ShowDamage) in the style of its kind: DAMAGE_* below.
/// </summary>
public class IcFightManager
{
    public const sbyte DAMAGE_NORMAL = 0;   // a plain hit
    public const sbyte DAMAGE_SKILL = 1;    // a skill's hit
    public const sbyte DAMAGE_ABSORB = 2;   // damage a shield took (hp unchanged)
    public const sbyte DAMAGE_SPECIAL = 3;  // a special change: heal when positive
    public const sbyte DAMAGE_REFLECT = 4;  // damage turned back on the attacker

    /// <summary>
    /// r2c_show_type and r2c_show_other_type: how a role is shown.
    /// </summary>
    private const sbyte SHOW_HIDDEN = 0;    // out of the player's view: off the scene
    private const sbyte SHOW_VISIBLE = 1;   // in view: back in the scene

    private List<int> m_oSeeFightIds = new List<int>();
    private bool m_bSeeing = false;

    public IcFightManager()
    {
    }

    /// <summary>
    /// Starts with no fight watched; it reads no table, so it cannot fail.
    /// </summary>
    public bool InitAll()
    {
        m_oSeeFightIds.Clear();
        m_bSeeing = false;
        return true;
    }

    /// <summary>
    /// r2c_use_skill. Packet: int caster data id, short skill id, int target data id (0 none).
    /// The caster turns to its target.
    /// </summary>
    public void RecvUseSkill(CG_CmdPacket pPacket)
    {
        int iCasterId = pPacket.ReadInt();
        int iSkillId = pPacket.ReadShort();
        int iTargetId = pPacket.ReadInt();

        IcRole caster = GetRole(iCasterId);
        IcRole target = iTargetId > 0 ? GetRole(iTargetId) : null;
        if (caster == null || target == null || caster == target)
        {
            return;
        }
        caster.transform.LookAt(target.GetPosition());
    }

    /// <summary>
    /// r2c_effect_list: where one skill hit. Packet: int caster data id, short skill id, sbyte
    /// count, then count x (int target data id, sbyte DAMAGE_* kind, int damage). Each target
    /// loses the damage (a shield's absorbed damage takes none).
    /// </summary>
    public void RecvEffectList(CG_CmdPacket pPacket)
    {
        int iCasterId = pPacket.ReadInt();
        int iSkillId = pPacket.ReadShort();
        int iCount = pPacket.ReadSByte();
        for (int i = 0; i < iCount; ++i)
        {
            int iTargetId = pPacket.ReadInt();
            sbyte kind = pPacket.ReadSByte();
            int iDamage = pPacket.ReadInt();
            ApplyDamage(GetRole(iTargetId), kind, iDamage);
        }
    }

    /// <summary>
    /// r2c_show_other_type: how other roles are shown. Packet: sbyte count, then count x (int
    /// data id, sbyte SHOW_* type).
    /// </summary>
    public void RecvShowOtherType(CG_CmdPacket pPacket)
    {
        int iCount = pPacket.ReadSByte();
        for (int i = 0; i < iCount; ++i)
        {
            int iRoleId = pPacket.ReadInt();
            sbyte type = pPacket.ReadSByte();
            SetShowType(GetRole(iRoleId), type);
        }
    }

    /// <summary>
    /// r2c_relive. Packet: int data id, int hp it comes back with. The role stands again with that
    /// hp.
    /// </summary>
    public void RecvRelive(CG_CmdPacket pPacket)
    {
        int iRoleId = pPacket.ReadInt();
        int iHp = pPacket.ReadInt();

        IcRole role = GetRole(iRoleId);
        if (role == null)
        {
            return;
        }
        role.m_bDeadAni = false;
        role.SetAttr(CRoleDefine.ATTR_HP, iHp);
        role.gameObject.SetActive(true);
    }

    /// <summary>
    /// r2c_update_state_attr: an attribute a fight state changed. Packet: int data id, sbyte
    /// attribute id (CRoleDefine), int value.
    /// </summary>
    public void RecvUpdateStateAttr(CG_CmdPacket pPacket)
    {
        int iRoleId = pPacket.ReadInt();
        int iAttr = pPacket.ReadSByte();
        int iValue = pPacket.ReadInt();

        IcRole role = GetRole(iRoleId);
        if (role != null)
        {
            role.SetAttr(iAttr, iValue);
        }
    }

    /// <summary>
    /// r2c_skill_hp: a skill's hit. Packet: int attacker data id, int target data id, short skill
    /// id, int damage.
    /// </summary>
    public void RecvSkillHp(CG_CmdPacket pPacket)
    {
        int iAttackerId = pPacket.ReadInt();
        int iTargetId = pPacket.ReadInt();
        int iSkillId = pPacket.ReadShort();
        int iDamage = pPacket.ReadInt();
        ApplyDamage(GetRole(iTargetId), DAMAGE_SKILL, iDamage);
    }

    /// <summary>
    /// r2c_dixiao_hp: damage a shield absorbed. Packet: int target data id, int damage absorbed.
    /// The number shows; the hp stays.
    /// </summary>
    public void RecvDixiaoHp(CG_CmdPacket pPacket)
    {
        int iTargetId = pPacket.ReadInt();
        int iDamage = pPacket.ReadInt();
        ApplyDamage(GetRole(iTargetId), DAMAGE_ABSORB, iDamage);
    }

    /// <summary>
    /// r2c_teshu_hp: a special hp change. Packet: int target data id, int change (positive heals,
    /// negative hurts).
    /// </summary>
    public void RecvTeshuHp(CG_CmdPacket pPacket)
    {
        int iTargetId = pPacket.ReadInt();
        int iChange = pPacket.ReadInt();
        ApplyDamage(GetRole(iTargetId), DAMAGE_SPECIAL, -iChange);
    }

    /// <summary>
    /// r2c_fanshan_hp: damage turned back on the attacker. Packet: int attacker data id, int
    /// damage it takes.
    /// </summary>
    public void RecvFanshanHp(CG_CmdPacket pPacket)
    {
        int iAttackerId = pPacket.ReadInt();
        int iDamage = pPacket.ReadInt();
        ApplyDamage(GetRole(iAttackerId), DAMAGE_REFLECT, iDamage);
    }

    /// <summary>
    /// r2c_fight_hp: a plain hit. Packet: int attacker data id, int target data id, int damage.
    /// </summary>
    public void RecvFightHp(CG_CmdPacket pPacket)
    {
        int iAttackerId = pPacket.ReadInt();
        int iTargetId = pPacket.ReadInt();
        int iDamage = pPacket.ReadInt();
        ApplyDamage(GetRole(iTargetId), DAMAGE_NORMAL, iDamage);
    }

    /// <summary>
    /// r2c_killed. Packet: int dead role's data id, int killer's data id (0 none). The dead role's
    /// hp drops to 0 and it plays its death.
    /// </summary>
    public void RecvKilled(CG_CmdPacket pPacket)
    {
        int iDeadId = pPacket.ReadInt();
        int iKillerId = pPacket.ReadInt();

        IcRole dead = GetRole(iDeadId);
        if (dead == null)
        {
            return;
        }
        dead.SetAttr(CRoleDefine.ATTR_HP, 0);
        dead.m_bDeadAni = true;

        IcRole killer = iKillerId > 0 ? GetRole(iKillerId) : null;
        IcLog.Log(string.Format("{0} killed{1}", dead.GetLogName(), killer != null ? " by " + killer.GetLogName() : string.Empty));
    }

    /// <summary>
    /// r2c_begin_see: the role starts watching a fight. Packet: int fight id. False when that
    /// fight is watched already.
    /// </summary>
    public bool RecvBeginSee(CG_CmdPacket pPacket)
    {
        int iFightId = pPacket.ReadInt();
        if (m_oSeeFightIds.Contains(iFightId))
        {
            return false;
        }
        m_oSeeFightIds.Add(iFightId);
        m_bSeeing = true;
        return true;
    }

    /// <summary>
    /// r2c_end_see: the role stops watching a fight. Packet: int fight id. False when that fight
    /// was not watched.
    /// </summary>
    public bool RecvEndSee(CG_CmdPacket pPacket)
    {
        int iFightId = pPacket.ReadInt();
        if (!m_oSeeFightIds.Remove(iFightId))
        {
            return false;
        }
        m_bSeeing = m_oSeeFightIds.Count > 0;
        return true;
    }

    /// <summary>
    /// r2c_show_type: how one role is shown. Packet: int data id, sbyte SHOW_* type. False when
    /// the role is not on this client or the type is unknown.
    /// </summary>
    public bool RecvShowType(CG_CmdPacket pPacket)
    {
        int iRoleId = pPacket.ReadInt();
        sbyte type = pPacket.ReadSByte();
        return SetShowType(GetRole(iRoleId), type);
    }

    private static IcRole GetRole(int iDataId)
    {
        return CGameWorld.GetRoleManager().GetRole(iDataId);
    }

    /// <summary>
    /// The role loses iDamage hp (none for absorbed damage), and the number shows over it in the
    /// kind's style.
    /// </summary>
    private static void ApplyDamage(IcRole role, sbyte kind, int iDamage)
    {
        if (role == null)
        {
            return;
        }
        if (kind != DAMAGE_ABSORB)
        {
            role.AddHp(-iDamage);
        }
        CGameWorld.GetUIManager().ShowDamage(role.GetPosition(), kind, Mathf.Abs(iDamage));
    }

    private static bool SetShowType(IcRole role, sbyte type)
    {
        if (role == null || (type != SHOW_HIDDEN && type != SHOW_VISIBLE))
        {
            return false;
        }
        role.gameObject.SetActive(type == SHOW_VISIBLE);
        return true;
    }
}
