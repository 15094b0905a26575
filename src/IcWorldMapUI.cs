/*
 * Controls the world map window. Start hides the land and map info panels, wires the checkbox and
 * buttons, and sets the tip and team texts. It then opens any pending navigation target, slides in
 * the star entries, and registers this component as IcCommonUIManager.Instance.WorldMapUIManage.
 * OnDestroy clears that registration. Several public methods forward packets or updates to child
 * panels, doing nothing when the panel is not assigned. BeginWait, CloseWait and EndWait track an
 * open world map wait with m_bWaiting.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using UnityEngine;

public class IcWorldMapUI : MonoBehaviour
{
	[SerializeField]
	private IcworldLandUI m_worldLandUI;

	[SerializeField]
	private IcMapInfoUI m_mapInfoUI;

	[SerializeField]
	private UnityEngine.GameObject m_effectParent;

	[SerializeField]
	private UnityEngine.GameObject m_effectPrefab;

	[SerializeField]
	private UnityEngine.GameObject m_starOpenState;

	[SerializeField]
	private UILabel m_tip;

	/// <summary>
	/// Size handed to the guide highlight created by SetGuideEffect.
	/// </summary>
	private int m_width = 170;

	private int m_height = 60;

	[SerializeField]
	private UnityEngine.GameObject m_checkBox;

	[SerializeField]
	private UnityEngine.GameObject[] m_starEventObjs = new UnityEngine.GameObject[3];

	[SerializeField]
	private IcRichText m_teamText;

	[SerializeField]
	private UnityEngine.GameObject m_teamButton;

	[SerializeField]
	private UnityEngine.GameObject m_teamChild;

	[SerializeField]
	private UnityEngine.GameObject m_zhuHunButton;

	/// <summary>
	/// Checkbox state: each click passes it to ShowAllLevel, then flips it, so clicks alternate
	/// true, false, true.
	/// </summary>
	private bool isTrue = true;

	/// <summary>
	/// Set by BeginWait and cleared by CloseWait or EndWait, so CloseWait calls WaitClose only
	/// while a wait is open.
	/// </summary>
	private bool m_bWaiting;

	[SerializeField]
	private IcMapSaoDangUI m_saoDangUI;

	[SerializeField]
	private IcMapSaoDangJieSuanUI m_saoDangJieSuanUI;

	[SerializeField]
	private IcMiJingUI m_mijingUI;

	private void ReturnToCity()
	{
		// "worldmapui" equals LorviVanDefine.WORLD_MAP_PANEL.
		IcCommonUIManager.Instance.DeleteWindow("worldmapui");
		CGameWorld.GetUIDataManager().CloseShowPanel("worldmapui");
		IcWorldMap.instance.Close();
	}

	private void Start()
	{
		if (this.m_checkBox != null)
		{
			UIEventListener.Get(this.m_checkBox, -1).onClick = new UIEventListener.VoidDelegate(this.OnActivate);
		}
		this.m_worldLandUI.gameObject.SetActive(false);
		this.m_mapInfoUI.gameObject.SetActive(false);
		this.UpdateTeamText();
		this.InitButtons();
		this.SetTip();
		this.InitTrigger();
		this.showStarAnimation();
		CGameWorld.GetGuildDataManage().LookXinYangCityInfo();
		IcCommonUIManager.Instance.WorldMapUIManage = this;
	}

	private void OnDestroy()
	{
		IcCommonUIManager.Instance.WorldMapUIManage = null;
	}

	private void InitTrigger()
	{
		// Set by other screens before the map opens; it is reset to EMD_None at the end, so it
		// applies only on this opening.
		EMaterialDefault gotoTarget = IcCommonUIManager.Instance.gotoTarget;
		switch (gotoTarget)
		{
		case EMaterialDefault.EMD_MapDIffMode:
		{
			int landId = 1;
			IcworldLandUI worldLandUI = this.WorldLandUI;
			if (worldLandUI != null)
			{
				// Inside the editor the second argument is false, otherwise true. EMD_DiffMap
				// outside the editor also passes 1 as the last argument.
				if (CGameWorld.GetApp().IsGameEditor())
				{
					worldLandUI.OpenLandByDir(landId, false, 0, 0, 0);
				}
				else
				{
					worldLandUI.OpenLandByDir(landId, true, 0, 0, 0);
				}
			}
			break;
		}
		case EMaterialDefault.EMD_DiffMap:
		{
			int fightLandId = IcCommonUIManager.Instance.FightLandId;
			if (this.WorldLandUI != null)
			{
				if (CGameWorld.GetApp().IsGameEditor())
				{
					this.WorldLandUI.OpenLandByDir(fightLandId, false, 0, 0, 0);
				}
				else
				{
					this.WorldLandUI.OpenLandByDir(fightLandId, true, 0, 0, 1);
				}
			}
			break;
		}
		case EMaterialDefault.EMD_MiJingAward:
			if (this.WorldLandUI != null)
			{
				// Finds the current mijing from the arena manager's m_iNowMiJingId; if found,
				// opens its land and selects it by iIndex.
				stMiJingData stMiJingData = CGameWorld.GetRoleManager().FindMiJing(CGameWorld.GetArenaDataManage().m_iNowMiJingId);
				if (stMiJingData != null)
				{
					int iLandId = stMiJingData.iLandId;
					if (CGameWorld.GetApp().IsGameEditor())
					{
						this.WorldLandUI.OpenLandByDir(iLandId, false, 0, 0, 0);
					}
					else
					{
						this.WorldLandUI.OpenLandByDir(iLandId, true, 0, 0, 0);
					}
					this.WorldLandUI.ClickMiJingIndex(stMiJingData.iIndex);
				}
			}
			break;
		case EMaterialDefault.EMD_ChapterBox:
		{
			// Opens the land whose id is the main role's ChapterBox id, when one is recorded.
			stMapNodeTrace chapterBox = CGameWorld.MainRole().ChapterBox;
			if (chapterBox != null)
			{
				this.WorldLandUI.OpenLandByDir(chapterBox.id, true, 0, 0, 0);
			}
			break;
		}
		}
		IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_None;
	}

	public void showStarAnimation()
	{
		if (this.m_starOpenState != null)
		{
			this.m_starOpenState.SetActive(true);
		}
		// Three passes, matching the default size of m_starEventObjs. Each entry starts at local x
		// -500 and moves to x 22 over 0.6 with easeInOutBack. The delays are 0, 0.2 and 0.4, so
		// the last entry arrives at 1.0.
		for (int i = 0; i < 3; i++)
		{
			this.m_starEventObjs[i].transform.localPosition = new Vector3(-500f, this.m_starEventObjs[i].transform.localPosition.y, this.m_starEventObjs[i].transform.localPosition.z);
			iTween.MoveTo(this.m_starEventObjs[i], iTween.Hash(new object[]
			{
				"islocal",
				true,
				"x",
				22,
				"time",
				0.6f,
				"easetype",
				iTween.EaseType.easeInOutBack,
				"delay",
				0.2f * i
			}));
		}
	}

	public void hideStar()
	{
		if (this.m_starOpenState)
		{
			this.m_starOpenState.SetActive(false);
		}
	}

	public void SetGuideEffect()
	{
		if (this.m_effectPrefab == null || this.m_effectParent == null)
		{
			return;
		}
		// Every call adds another copy at local (253,287,0), sized m_width by m_height (170 by
		// 60).
		GameObject effect = CUtil.AddChild(this.m_effectParent, this.m_effectPrefab);
		effect.transform.localPosition = new Vector3(253f, 287f, 0f);
		IcSelectedIdentificationUI identification = effect.GetComponent<IcSelectedIdentificationUI>();
		identification.SetEffect(this.m_width, this.m_height, 2);
	}

	private void InitButtons()
	{
		if (this.m_teamButton != null)
		{
			UIEventListener.Get(this.m_teamButton, -1).onClick = new UIEventListener.VoidDelegate(this.TriggerTeamButton);
		}
		if (this.m_zhuHunButton != null)
		{
			UIEventListener.Get(this.m_zhuHunButton, -1).onClick = new UIEventListener.VoidDelegate(this.TriggerZhuHunButton);
		}
	}

	private void OnActivate(GameObject go)
	{
		if (this.isTrue)
		{
			IcWorldMap.instance.ShowAllLevel(true);
		}
		else
		{
			IcWorldMap.instance.ShowAllLevel(false);
		}
		this.isTrue = !this.isTrue;
	}

	private string TeamText
	{
		set
		{
			if (this.m_teamText != null)
			{
				this.m_teamText.text = value;
			}
		}
	}

	private void UpdateTeamText()
	{
		// With int arguments Random.Range excludes the upper bound, so the shown number is 1 to
		// 15.
		int Level = UnityEngine.Random.Range(1, 16);
		this.TeamText = string.Format(Language.Get("FormatWaitTeamNum"), Level);
	}

	private void InitTeamButton()
	{
		if (this.m_teamButton != null)
		{
			UIEventListener.Get(this.m_teamButton, -1).onClick = new UIEventListener.VoidDelegate(this.TriggerTeamButton);
		}
	}

	private void TriggerTeamButton(GameObject go)
	{
		if (this.m_teamChild != null)
		{
			// Each click adds a new copy of m_teamChild under this window.
			UnityEngine.GameObject teamChild = CUtil.AddChild(base.gameObject, this.m_teamChild);
		}
	}

	private void InitZhuHunButton()
	{
		if (this.m_zhuHunButton != null)
		{
			UIEventListener.Get(this.m_zhuHunButton, -1).onClick = new UIEventListener.VoidDelegate(this.TriggerZhuHunButton);
		}
	}

	private void TriggerZhuHunButton(GameObject go)
	{
		// The window is deleted before "attributepanel" (LorviVanDefine.ROLEPANEL) opens. The
		// follow-up coroutine runs on CGameWorld's coroutine manager rather than on this
		// component.
		IcCommonUIManager.Instance.DeleteWindow("worldmapui");
		IcWorldMap.instance.Close();
		IcCommonUIManager.Instance.ShowWindow("attributepanel", EWindowOpenType.EWT_None, false);
		CGameWorld.GetCoroutineManager().StartCoroutine(this.HeroUiCoroutine());
	}

	private IEnumerator HeroUiCoroutine()
	{
		IcHeroUiManage manager = IcCommonUIManager.Instance.HeroUiManage;
		if (manager != null)
		{
			manager.ClickShowZhuHun();
		}
		else
		{
			// When the hero UI manager is not registered yet, it is polled once per frame until it
			// appears or 5 of accumulated Time.deltaTime pass. On timeout ClickShowZhuHun is never
			// called.
			float timeOut = 5f;
			float acTime = 0f;
			while (manager == null && acTime < timeOut)
			{
				yield return null;
				acTime += Time.deltaTime;
				manager = IcCommonUIManager.Instance.HeroUiManage;
			}
			if (manager != null)
			{
				manager.ClickShowZhuHun();
			}
		}
		yield break;
	}

	public IcMapInfoUI MapInfoUI
	{
		get
		{
			return this.m_mapInfoUI;
		}
	}

	public void FriendZhuZhanReturn(CG_CmdPacket pPacket)
	{
		if (null != this.m_mapInfoUI)
		{
			this.m_mapInfoUI.FriendZhuZhanReturn(pPacket);
		}
	}

	public IcworldLandUI WorldLandUI
	{
		get
		{
			return this.m_worldLandUI;
		}
	}

	public void OpenLandByLvl(int landId, int mode = 0, int lvl = -1)
	{
		if (this.m_worldLandUI != null)
		{
			// Start leaves the land panel inactive, so it is activated before forwarding; the star
			// entries are hidden once a land opens.
			this.m_worldLandUI.gameObject.SetActive(true);
			this.m_worldLandUI.OpenLandByLvl(landId, mode, lvl);
			this.hideStar();
		}
	}

	public void OpenLandByDir(int landId, int mode = 0, int gp = 0)
	{
	}

	public void UpdateFromServer()
	{
		if (this.WorldLandUI != null)
		{
			this.WorldLandUI.UpdateFromServer();
		}
	}

	private string Tip
	{
		set
		{
			if (this.m_tip != null)
			{
				this.m_tip.text = value;
			}
		}
	}

	private void SetTip()
	{
		this.Tip = Language.Get("TextOpenMapInfo");
	}

	public void BeginWait()
	{
		this.m_bWaiting = true;
		// EndWait is handed to WaitStart as its end callback.
		CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeWorldMap, new IcWaitConnect.EndWait(this.EndWait));
	}

	public void CloseWait()
	{
		if (this.m_bWaiting)
		{
			CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeWorldMap);
		}
		this.m_bWaiting = false;
	}

	public void EndWait()
	{
		// Clearing the flag keeps a later CloseWait from calling WaitClose for this wait; the user
		// sees the "TextSaoDangFail" text.
		this.m_bWaiting = false;
		IcMessageQueue.PushMessage(Language.Get("TextSaoDangFail"));
	}

	public void ReadQuickFight(CG_CmdPacket pPacket)
	{
		if (this.m_saoDangUI != null)
		{
			this.m_saoDangUI.ReadQuickFight(pPacket);
		}
	}

	public void ReadMiJingSaoDang(int mijingId)
	{
		if (this.m_saoDangJieSuanUI != null)
		{
			this.m_saoDangJieSuanUI.gameObject.SetActive(true);
			this.m_saoDangJieSuanUI.SetMiJingSaoDangInfo(mijingId);
		}
	}

	public void SetFightMiJing(int iFightIdx)
	{
		if (this.m_mijingUI != null)
		{
			this.m_mijingUI.SetFightMijing(iFightIdx);
		}
	}

	public void UpdateMapInfoUI()
	{
		if (null != this.m_mapInfoUI)
		{
			this.m_mapInfoUI.UpdateInfo();
		}
	}

	public void SetXinYangCity()
	{
		// Looks up land 33 in IcWorldMap and applies its XinYang info when that land exists.
		IcWorldLand icWorldLand = IcWorldMap.instance.SearchLand(33);
		if (icWorldLand != null)
		{
			icWorldLand.SetXinYangInfo();
		}
	}
}
