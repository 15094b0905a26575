/*
 * Wraps another IcSlotObject and adds an extra key and an integer value. It reports its own type
 * as Wrapped and forwards IconSprite and Text to the inner object, returning empty strings while
 * none is set.
 */
using UnityEngine;

public class IcWrappedObject : IcSlotObject
{
    private IcSlotObject mInnerObject;

    public enum ExtraKey
    {
        Count,			//!< label: Value
        CountDown,		//!< 时间显示. label: Value, format: 何秒(s)，
    }

    #region smeber

    public IcSlotObject inner
    {
        get
        {
            return mInnerObject;
        }
        set
        {
            // Wrapped objects are silently ignored, so wrappers never nest and the previous inner
            // object is kept.
            if (value is IcWrappedObject) return;
            mInnerObject = value;
        }
    }

    public ExtraKey Key
    {
        get;
        set;
    }

    public int Value
    {
        get;
        set;
    }

    #endregion


    #region IcSlotObject Members

    public eSlotType Type
    {
        get { return eSlotType.Wrapped; }
    }


    public string IconSprite
    {
        get { return mInnerObject != null ? mInnerObject.IconSprite : string.Empty; }
    }

    public string Text
    {
        get { return mInnerObject != null ? mInnerObject.Text : string.Empty; }
    }
    #endregion
}
