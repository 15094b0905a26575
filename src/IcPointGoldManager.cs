/*
 * Runs the gold-buying minigame: three of five circles appear at random, and clicking one spends
 * gems through SendBuyGold. receiveBuyGold then plays the result on the clicked circle and redraws
 * a new set. Start hooks the close button and circles, draws the first set, shows the cost, and
 * registers this instance as IcCommonUIManager.PointGoldManager; OnDestroy clears that
 * registration. lastClickCircle carries the clicked circle from the click to the result.
 */
using UnityEngine;
using System.Collections.Generic;

public class IcPointGoldManager : MonoBehaviour {

    [SerializeField]
    private UILabel m_costDiamond;
    [SerializeField]
    private GameObject m_normaleffect;
    [SerializeField]
    private GameObject m_baojieffect;
    [SerializeField]
    private GameObject[] m_circelHots = new GameObject[5];
    [SerializeField]
    private GameObject m_TweenObj;

    [SerializeField]
    GameObject m_closeBtn;

    GameObject lastClickCircle;

    void Start()
    {
        UIEventListener.Get(m_closeBtn, -1).onClick += OnClickClose;
        for (int i = 0; i < m_circelHots.Length; ++i)
        {
           UIEventListener.Get(m_circelHots[i], -1).onClick +=OnClickGetGold;
        }
        showRandomCircle();
        updateCost();
        IcCommonUIManager.Instance.PointGoldManager = this;
    }

    public void OnDestroy()
    {
        IcCommonUIManager.Instance.PointGoldManager = null;
    }

    /// <summary>
    /// Toggles every circle's BoxCollider. Colliders are disabled while a purchase is pending and
    /// re-enabled by showRandomCircle.
    /// </summary>
    void disbaleBtn(bool isEnabled)
    {
        for (int i = 0; i < m_circelHots.Length; ++i)
        {
            BoxCollider collider = m_circelHots[i].GetComponent<BoxCollider>();
            collider.enabled = isEnabled;
        }
    }

    void updateCost()
    {
        int useNumByDay = CGameWorld.MainRole().GetUseNumByDay(EUseNumType.BuyGold);
        m_costDiamond.text = Language.Get("TextConsume") + " " + CGameWorld.MainRole().GetNeedGoldByBuyGold(useNumByDay);
    }

    /// <summary>
    /// Draws 3 distinct indices from 0 to 4 by removing each pick from the pool, then sorts them so
    /// the pop-in delays grow by 0.1 s in index order. E.g. picks 4, 1, 2 become 1, 2, 4, with
    /// delays 0, 0.1 and 0.2.
    /// </summary>
    void showRandomCircle()
    {
        disbaleBtn(true);
        // This loop runs a fixed 5 times, so m_circelHots must hold at least five entries.
        for (int i = 0; i < 5; ++i)
        {
            m_circelHots[i].SetActive(false);
        }
        List<int> temp = new List<int> { 0, 1, 2, 3, 4 };
        List<int> sorted = new List<int>();
        int random = 0;
        for (int i = 0; i < 3; ++i)
        {
            random = UnityEngine.Random.Range(0, temp.Count);
            sorted.Add(temp[random]);
            temp.RemoveAt(random);
        }
        sorted.Sort();
        for (int i = 0; i < sorted.Count; ++i)
        {
            m_circelHots[sorted[i]].SetActive(true);
            iTween.ScaleFrom(m_circelHots[sorted[i]].transform.parent.gameObject, iTween.Hash("x", 0.1, "y", 0.1, "time", 0.5f, "easeType", iTween.EaseType.easeOutBack, "delay", 0.1f * i));
        }
		
    }
    /// <summary>
    /// The cost is the gem price for today's purchase count. If gems are short, a message box
    /// offers gotoCharge instead. Otherwise the circles stay locked until the result arrives.
    /// </summary>
    void OnClickGetGold(GameObject go)
    {
        int useNum = CGameWorld.MainRole().GetUseNumByDay(EUseNumType.BuyGold);
        int vipMoney = CGameWorld.MainRole().GetNeedGoldByBuyGold(useNum);
        if (CGameWorld.MainRole().GetVipMoney() < vipMoney)
        {
            IcMessageBox.ShowMessage(Language.Get("TextDiamondNotEnough"), Language.Get("OK"), Language.Get("Cancel"), gotoCharge);
            return;
        }
        lastClickCircle = go;
        disbaleBtn(false);
        CGameWorld.MainRole().SendBuyGold(CGameWorld.MainRole().GetUseNumByDay(EUseNumType.BuyGold));
    }

    void gotoCharge(object[] paramms)
    {
		if (!IcOpActivityManager.IsOpenUI(EActivityUIType.EOpenChongZhi))
		{
			IcMessageQueue.PushMessage(Language.Get("TextPleaseWaitOpen"));
			return;
		}
        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
		IcCommonUIManager.Instance.ShowWindow("shopEurope", EWindowOpenType.EWT_None, false);
		IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_FuLi;
    }

	/// <summary>
	/// A type above 20000 picks the other effect, and either effect is destroyed after 1.5 s.
	/// showRandomCircle is called by name through Invoke after the same 1.5 s, so renaming it stops
	/// the redraw.
	/// </summary>
	public void receiveBuyGold(int type)
	{
		if(type > 20000)
		{
				GameObject baojieff = NGUITools.AddChild(lastClickCircle, m_baojieffect);
				Destroy(baojieff, 1.5f);
		}
		else
		{
			GameObject normaleff = NGUITools.AddChild(lastClickCircle, m_normaleffect);
	        Destroy(normaleff, 1.5f);
		}
        IcGetAward get = IcGetAward.CreateInstance();
        get.SetAward(0, 1, type);
        get.PlayAnimation(0.3f, 0.7f, 1.2f, 0.3f);
	    updateCost();
        m_TweenObj.transform.localScale = new Vector3(1, 1, 1);
        // iTween sends oncomplete to the tweened object by default, so OnTweenComplete runs only
        // if this component sits on m_TweenObj.
        iTween.ScaleFrom(m_TweenObj, iTween.Hash("x", 2, "y", 2, "time", 0.3f, "easeType", iTween.EaseType.easeOutSine,"oncomplete","OnTweenComplete"));
	    Invoke("showRandomCircle",1.5f);
	}

    void OnTweenComplete()
    {
        m_costDiamond.gameObject.transform.localScale = new Vector3(16, 16, 1);
    }

   void OnClickClose(GameObject go)
   {
       IcCommonUIManager.Instance.DeleteWindow("pointgold");
       CGameWorld.GetUIDataManager().CloseShowPanel("pointgold");
   }
}
