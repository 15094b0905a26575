/*
 * Loading-screen component kept in a static singleton: Awake registers the instance and OnDestroy
 * clears it only if it is still this one. Start fills a shared table of localized tips. Each
 * enable sends a LoadStart event, shows one of four background textures chosen at random and
 * scaled to the screen, then picks a tip. Update spins m_quan, and SetProgress drives the slider.
 */
using UnityEngine;

public class IcLoading : MonoBehaviour
{
	#region Member variable
	
	public UISprite m_quan;
	
	[SerializeField]
	private UISlider m_progress;
	
	private static IcLoading mInstance;
	
	public string[] m_bgNames;
	
	public float m_speed = 5.0f;
	
	/// <summary>
	/// Count of TextLoading_N keys read in Start. It must not exceed the six slots of m_tips.
	/// </summary>
	private const int   MAX_TEXT_NUM      = 6;
	
	[SerializeField]
	private UILabel m_text;
	
	private const string STATIC_TIP = "TextLoading_Tip";
	
	private string[] m_texs = new string[]
	{
		"ui/loading/loading_001",
		"ui/loading/loading_002",
		"ui/loading/loading_003",
		"ui/loading/loading_004"
	};
	
	/// <summary>
	/// Static, so tips filled by one instance's Start remain for later instances.
	/// </summary>
	private static string[] m_tips = new string[6];
	
	[SerializeField]
	private UITexture m_loadingBg;
	#endregion

	#region Static Members

	public static IcLoading Instance
	{
		get
		{
			return mInstance;
		}
	}

	#endregion

	#region Component Callbacks
    void Awake()
	{
		mInstance = this;
	}
	
	void Start()
	{
        for(int i=0; i < MAX_TEXT_NUM; ++i)
        {
            // Reads keys TextLoading_0 through TextLoading_5.
            m_tips[i]   = Language.Get(string.Format("TextLoading_{0}", i));
        }
	}

	
	void OnDestroy()
	{
		// The static is cleared only if it still points here, so destroying an older object does
		// not unset a newer instance registered in its Awake.
		if (mInstance == this)
		{
			mInstance = null;
		}
	}

	private string TextTip
	{
		set
		{
			if (null != m_text)
			{
				m_text.text = value;
			}
		}
	}
	
	void OnEnable()
	{
		try
		{
			// Wrapped so that a failed send is pushed as a message instead of stopping the rest of
			// OnEnable.
			CGameWorld.GetScribeManage().sendBiMessage(E_Event_Progress.LoadStart);
		}
		catch (System.Exception ex)
		{	//log error exception.
			IcMessageQueue.PushMessage(ex.Message);
		}
		
		if (m_loadingBg != null)
		{
			IcResources resource = CGameWorld.GetResources();
			// Returning here also skips SetDownTip, so no tip is chosen on this enable.
			if (resource == null)
			{
				return;
			}
			
            // The integer Random.Range excludes its upper bound, so the index is 0 to 3.
            Texture2D temp = Resources.Load(m_texs[Random.Range(0, m_texs.Length)]) as Texture2D;
			m_loadingBg.mainTexture = temp;
			Vector2 size = CGameWorld.GetUIDataManager().GetScreenVector();
			// Scale is taken directly from the UI data manager's screen vector.
			m_loadingBg.cachedTransform.localScale = new Vector3(size.x, size.y, 1);
		}
		
		SetDownTip();
	}
	
	private void SetDownTip()
	{
		IcPlayer player = CGameWorld.MainRole();
		if (player == null)
		{
			return;
		}
		
		// A random general tip is set first and is replaced when a level-specific entry exists.
		TextTip = m_tips[Random.Range(0, m_tips.Length)];

        int level = CGameWorld.MainRole().GetLevel();

	    stLogingData data = null;
        if (CGameWorld.GetRuleConfig().GetLoadingContents(level, out data))
        {
            // Picks only among the first iCount entries of the level's contents.
            TextTip = data.contents[Random.Range(0, data.iCount)];
        }
	}
	
	void Update()
	{
		if (null != m_quan)
		{
			// Rotates by m_speed degrees per frame, so the spin rate follows the frame rate.
			m_quan.cachedTransform.Rotate(Vector3.back * m_speed, Space.Self);
		}
	}
	
	public void SetProgress(float fillAmount)
	{
	    if (m_progress != null)
        {
			// Values outside 0..1 are clamped, for example 1.3 becomes 1.
			fillAmount = Mathf.Clamp01(fillAmount);
            m_progress.sliderValue = fillAmount;
		}
	}
	#endregion
}
