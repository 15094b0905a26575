/*
 * One day's award entry. UpdateInfo shows the day number, rebuilds one reward slot from the
 * award's first type and value, then sets the claimed or claimable look from the main player.
 * UpdateOnReceive reruns UpdateInfo with the stored values. A click checks TryDayAward and, if it
 * returns true, sends the claim through Qiandaomanager.
 */
using UnityEngine;

//每日登陆item
public class IcMeiRiDengLuItem : MonoBehaviour 
{
    [SerializeField]
    UILabel     m_txtDay;

    [SerializeField]
    GameObject  m_items;

    [SerializeField]
    GameObject  m_templateSlot;

    [SerializeField]
    GameObject  m_button;

    [SerializeField]
    GameObject  m_hasDone;

    [SerializeField]
    GameObject  m_effect;

    UIButton button;

    /// <summary>
    /// Set only by UpdateInfo with a non-null award. Until then, clicks just log an error.
    /// </summary>
    stDayAward  pDayAward;

    /// <summary>
    /// Index passed to TryDayAward and IsDayAward, and sent as an sbyte.
    /// </summary>
    int         dayIndex;


   void Awake()
   {
        if (m_button != null)
        {
            // Plain assignment replaces any other click handler on that object.
            UIEventListener.Get(m_button).onClick = OnClickAward;

            // Cached UIButton used to enable or disable claiming; it may be null.
            button = m_button.GetComponentInChildren<UIButton>();
        }
   }

	//点击领取
   void OnClickAward(GameObject go)
   {
        // The global click gate is checked before anything else.
        if (!CGameWorld.CanClick)
        {
            return;
        }

        if (pDayAward != null)
        {
            IcPlayer player = CGameWorld.MainRole();
            if (player == null)
            {
                return;
            }

            // TryDayAward is called with true here and with false in UpdateInfo. The request is
            // sent only when it returns true.
            if (player.TryDayAward(this.dayIndex, true) == true)
            {
                // The index is narrowed to sbyte, so values above 127 would wrap.
                IcCommonUIManager.Instance.Qiandaomanager.SendGetDayAward((sbyte)this.dayIndex);       

            }
        }
        else
        {
            IcLog.LogError("Day award info not found.");
        }
   }
   public void UpdateOnReceive()
   {
       UpdateInfo(this.dayIndex, this.pDayAward);
   }

   /// <summary>
   /// 更新每日登陆数据
   /// </summary>
   /// <param name="iIndex"></param>
   /// <param name="pInfo"></param>
    public void UpdateInfo(int iIndex, stDayAward pInfo)
    {
        // The day label is written before the null check, so a null award updates only the label
        // and leaves the old slot and state.
        m_txtDay.text = iIndex.ToString();
        if (pInfo == null)
        {
            return;
        }
        this.dayIndex = iIndex;
        this.pDayAward = pInfo;


        int iItemType = 0;
        int iValue = 0;

        int nCount = 0;
        GameObject goSlot = null;
        IcSlot slot = null;

       //删掉Items组件下面的全部子物体
        CUtil.DeleteAllChildren(m_items);   

		
        // Only award entry 0 is read. Because nCount starts at 0, a slot is created on that pass.
        for (int k = 0; k < 1; k++)
        {
            iItemType = pInfo.m_iAwardType[k];
            iValue = pInfo.m_iAwardValue[k];
            if (k == nCount)
            {
                goSlot = CUtil.AddChild(m_items, m_templateSlot);//增加模板接触每日登陆奖品
                if (null != goSlot)
                {
                    // x is k times 150, so the single slot sits at the origin.
                    goSlot.transform.localPosition = new Vector3(k * 150, 0, 0);
                    slot = goSlot.GetComponent<IcSlot>();
					
                    slot.ShowName(false);
                }
            }

            slot.SetFont(20, UILabel.Effect.Outline);

            //给每日登陆领取奖励处赋值游戏奖品ID和类型
            if (slot.SetAwardSlot((EAwardType)iItemType, iValue))  
            {
                ++nCount;
            }
            else
            {
                // An award the slot cannot show is hidden rather than destroyed.
                goSlot.SetActive(false);
            }
        }

        IcPlayer player = CGameWorld.MainRole();
        if (player != null)
        {
            bool bCheck = player.IsDayAward(iIndex);
            if (bCheck)
            {
                // Once claimed, the localized Got text in red is appended in parentheses after the
                // day number, the done marker is shown and the effect is hidden.
                string msg = m_txtDay.text;
                msg = string.Format("{0}({1})", msg, IcColorDB.GetColorFormatStr(Color.red, Language.Get("Got")));//如果已经领了就显示已领取
                m_txtDay.text = msg;
                m_hasDone.SetActive(true);  //显示已领取字样
                m_effect.SetActive(false);  //取消特效

                if (button != null)
                {
                    button.isEnabled = false; //领取按钮不响应
                }
            }
            else
            {
                m_hasDone.SetActive(false);

                if (button != null)
                {
                    // The button and the effect both follow TryDayAward(iIndex, false).
                    button.isEnabled = CGameWorld.MainRole().TryDayAward(iIndex, false);//如果满足情况
                }

                m_effect.SetActive(CGameWorld.MainRole().TryDayAward(iIndex, false));

                if (goSlot)
                {
                    BoxCollider col = goSlot.GetComponent<BoxCollider>();
                    if (col)
                    {
                        // The slot collider is the inverse: it is disabled while the award is
                        // claimable.
                        col.enabled = !CGameWorld.MainRole().TryDayAward(iIndex, false);
                    }
                }
            }
        }
    }
}
