/// <summary>
/// Shows one item as a material entry in a polishing panel and tracks how many of it have been
/// added, from zero up to the item's GetAttr(0). UpdateInfo must run first, because it binds the
/// item and the parent IcNewPolishedUI that every change depends on. Holding the press adds one
/// right away and one more each second. AutoClick adds one when the item's quality is below purple,
/// and the remove icon takes one away. Each change goes through the parent's ChangeMaterial, and
/// the local count changes only when the parent accepts it.
/// </summary>
public class IcPolishedItem : UnityEngine.MonoBehaviour {

    [UnityEngine.SerializeField]
    private UnityEngine.GameObject m_slot;

    [UnityEngine.SerializeField]
    private UnityEngine.GameObject m_templateSlot;

    [UnityEngine.SerializeField]
    private UnityEngine.GameObject m_removeIcon;

    private CIsObject m_object;
    private IcNewPolishedUI m_parent;
    private IcSlot m_pNowSlot;
	int tt;

    int m_iAddNum;

    #region Mono构造
    void Start()
    {
        UIEventListener.Get(m_removeIcon, -1).onClick = this.ClickRemove;
    }

    #endregion

    public	void	UpdateInfo( CIsObject pObject, IcNewPolishedUI parent )
	{
		// Clearing first removes the old slot and resets the count, so a null argument leaves the
		// entry empty.
		Clear();

		if ( null == pObject || null == parent )
		{
			return;
		}

        m_object = pObject;
        m_parent = parent;

        m_pNowSlot = CUtil.AddChild(m_slot, this.m_templateSlot).GetComponent<IcSlot>();
		if ( null!=m_pNowSlot )
		{
			m_pNowSlot.ServedObj = pObject;
            m_pNowSlot.IsEnable = false;
            // The slot's number reads as added/maximum, starting at 0.
            m_pNowSlot.NumStr = string.Format("0/{0}", pObject.QueryData().GetAttr(0));
		}

	}

	private	void	Clear()
	{
        CUtil.DeleteAllChildren(m_slot);
		m_removeIcon.SetActive(false);

		m_iAddNum = 0;
	}

    void OnPress(bool bDown)
    {
        if (bDown)
        {
            // The repeat runs until the press is released, the maximum is reached or the parent
            // refuses a change.
            this.InvokeRepeating("AddMaterial", 0f, 1f);
        }
        else
        {
            this.CancelInvoke("AddMaterial");
        }
    }

    void AddMaterial()
    {
        if (m_object == null)
        {
            return;
        }

        if (m_iAddNum >= m_object.QueryData().GetAttr(0))
        {
            this.CancelInvoke("AddMaterial");
            return;
        }
        if (this.ChangeMaterial(true) == false)
        {
            this.CancelInvoke("AddMaterial");
        }
    }

    public void AutoClick()
    {
        if (m_iAddNum >= m_object.QueryData().GetAttr(0))
        {
            return;
        }

        if (m_object.QueryItem() == null || m_object.QueryItem().m_eQLvl >= EIsQuality.EIS_Purple )
        {
            return;
        }

        this.ChangeMaterial(true);
    }
    private void ClickRemove(UnityEngine.GameObject go)
    {
        // Below one there is nothing to remove, so the parent is not called.
        if (m_iAddNum < 1)
        {
            IcLog.Log("已经没有了，不能减了！");
            return;
        }
        this.ChangeMaterial(false);
    }

    private bool ChangeMaterial(bool bAdd)
    {
        if (m_object == null || null == m_parent || null == m_pNowSlot)
        {
            return false;
        }

        if (m_parent.ChangeMaterial(m_object, bAdd))
        {
            if (bAdd)
            {
                m_iAddNum++;
            }
            else
            {
                m_iAddNum--;
            }

            // The remove icon is visible only while at least one item is added.
            m_removeIcon.SetActive(m_iAddNum > 0);
            m_pNowSlot.NumStr = string.Format("{0}/{1}", m_iAddNum, m_object.QueryData().GetAttr(0));

            return true;
        }

        return false;
    }
}
