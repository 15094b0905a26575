/*
 * Data for one delayed event: timing, values, position, a skill, and a delegate that CallDelayFunc
 * invokes with the stored position.
 */
using UnityEngine;

public struct IcDelayEvent
{
    public eDelayEventType eEventType;
    public float iStartTime;
    public float iDelayTime;
    public long iValue;
    public long iExtraValue;
    public Vector3 position;
    public string strValue;
    public CBaseSkill skill;
    public delegate bool DelayFunc(Vector3 vValue);
    public eDelayFuncType eFuncType;

    public event DelayFunc delayFunc;

    public void CallDelayFunc()
    {
        delayFunc(position);
    }
}
