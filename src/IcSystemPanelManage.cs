/*
 * Manages a settings panel whose child pages under m_panels are shown one at a time, plus a
 * quality popup and sound controls. Start reads the audio system into the sliders and mute boxes,
 * opens the update page and copies IcSystemConfig.Quality into index; OnEnable, which Unity calls
 * before Start, selects the popup item at that quality. Sound handlers push values to
 * IcAudioSystem and cache them in properties that SavePlayerPref writes to PlayerPrefs when
 * ClosePanel runs.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class IcSystemPanelManage : LorviVanPanelInfoManager 
{

	public Transform m_panels;

	public Transform m_updatePanel;

	public Transform m_performancePanel;

	public Transform m_landPanel;

	public Transform m_forumPanel;

	public Transform m_gmPanel;

	/// <summary>
	/// Zero-based position of the chosen quality item in the popup list, set from
	/// IcSystemConfig.Quality in Start and by OnSelectionChange.
	/// </summary>
	private int index;

	private float m_musicVolume { get; set; }

	private float m_effectVolume { get; set; }

	private int m_musicMute { get; set; }

	private int m_effectMute { get; set; }

	void Start()
	{
		InitSoundData();
		SetUpdateSelection();
		index = IcSystemConfig.Quality;
	}

	private void ClosePanel()
	{
		// The base class closes the named panel before the sound settings are saved.
		this.ClosePanel("systempanel");
		this.SavePlayerPref();
	}

	private void SS(string s)
	{
		IcLog.Log(s);
	}

	#region select,enable

	private void SetUpdateSelection()
	{
		SetUpdateSelection(null);
	}

	private void SetUpdateSelection(GameObject go)
	{
		if (m_updatePanel != null)
		{
			ShowCurrentPanel(m_updatePanel);
		}
		if (go != null)
		{
		}
	}

	private void SetPerformanceSelection(GameObject go)
	{
		if (m_performancePanel != null)
		{
			ShowCurrentPanel(m_performancePanel);
		}
	}

	private void SetLandSelection(GameObject go)
	{
		if (m_landPanel != null)
		{
			ShowCurrentPanel(m_landPanel);
		}
	}

	private void SetForumSelection(GameObject go)
	{
		if (m_forumPanel != null)
		{
			ShowCurrentPanel(m_forumPanel);
		}
	}

	private void SetGMSelection(GameObject go)
	{
		if (m_gmPanel != null)
		{
			ShowCurrentPanel(m_gmPanel);
		}
	}

	private void SetAllPanelClose()
	{
		if (m_panels == null)
		{
			return;
		}
		foreach (Transform transform in m_panels)
		{
			transform.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Does nothing if t is already visible; otherwise every child of m_panels is hidden first and
	/// then t is shown, so t ends up the only active page when it lives under m_panels. t must not
	/// be null, which the selection methods above check.
	/// </summary>
	private void ShowCurrentPanel(Transform t)
	{
		if (!t.gameObject.activeSelf)
		{
			SetAllPanelClose();
			t.gameObject.SetActive(true);
		}
	}

	private void SetCurrentShadow(GameObject go)
	{

	}

	/// <summary>
	/// m_performancePanel must be assigned, since it is used without a check; selection changes are
	/// then logged through SS.
	/// </summary>
	private void OnEnable()
	{
		SetOptionSelection();
		UIPopupList list = m_performancePanel.GetComponentInChildren<UIPopupList>();
		if (list == null)
		{
			return;
		}
		list.onSelectionChange += SS;
	}

	private void SetOptionSelection()
	{
		UIPopupList list = m_performancePanel.GetComponentInChildren<UIPopupList>();
		if (list == null)
		{
			return;
		}
		List<string> items = GetPopupList();
		if (items == null)
		{
			return;
		}
		int value = IcSystemConfig.Quality;
		// Quality is used as a zero-based item index: with Quality 2 and three items the third
		// item is selected, and a value outside the list leaves the selection as it was.
		for(int i = 0, cnt = items.Count; i < cnt; ++i)
		{
			if(i == value)
			{
				list.selection = items[i];
			}
		}
	}

	private List<string> GetPopupList()
	{
		UIPopupList list = m_performancePanel.GetComponentInChildren<UIPopupList>();
		if (list == null)
		{
			return null;
		}
		List<string> items = new List<string>();
		items = list.items;
		return items;
	}

	private void OnSelectionChange(string s)
	{
		List<string> items = GetPopupList();
		if (items == null)
		{
			return;
		}
		// With duplicate item text the last match wins; text not in the list leaves index
		// unchanged.
		for(int i = 0, cnt = items.Count; i < cnt; ++i)
		{
			if(s == items[i])
			{
				index = i;
			}
		}
	}

	#endregion
	
	private void UpdatePerformanceOption()
	{

	}

	#region sound page

	private void OnSliderChangeMusic(float val)
	{
		// The music slider covers five times the stored volume: a slider value of 1 sets volume
		// 0.2, and InitSoundData multiplies by 5 to show it again.
		IcAudioSystem.Instance.SetVolume(eAudioType.Music, val * 0.2f);
		m_musicVolume = val;
	}

	private void OnSliderChangeEffect(float val)
	{
		IcAudioSystem.Instance.SetVolume(eAudioType.SoundEffect, val);
		IcAudioSystem.Instance.SetVolume(eAudioType.SoundUI, val);
		m_effectVolume = val;
	}

	private void OnActivateMusic(bool mChecked)
	{
		// Here a checked box means muted, and the flag is cached as 1 or 0 for PlayerPrefs.SetInt.
		IcAudioSystem.Instance.SetMute(eAudioType.Music, mChecked);
		m_musicMute = mChecked ? 1 : 0;
	}

	private void OnActivateEffect(bool mChecked)
	{
		IcAudioSystem.Instance.SetMute(eAudioType.SoundEffect, mChecked);
		IcAudioSystem.Instance.SetMute(eAudioType.SoundUI, mChecked);
		m_effectMute = mChecked ? 1 : 0;
	}

	public UISlider m_musicVolumeSlider;

	public UISlider m_effectVolumeSlider;

	public UICheckbox m_musicMuteChecked;

	public UICheckbox m_effectMuteChecked;

	private void InitSoundData()
	{
		// If any of the four widgets is missing, none of them is initialized.
		if (m_musicVolumeSlider == null || m_effectVolumeSlider == null || m_musicMuteChecked == null || m_effectMuteChecked == null)
		{
			return;
		}
		m_musicVolumeSlider.sliderValue = IcAudioSystem.Instance.GetVolume(eAudioType.Music) * 5f;
		
		// The effect slider maps one to one and is read from the SoundUI channel, which
		// OnSliderChangeEffect sets to the same value as SoundEffect.
		m_effectVolumeSlider.sliderValue = IcAudioSystem.Instance.GetVolume(eAudioType.SoundUI);

		m_musicMuteChecked.isChecked = IcAudioSystem.Instance.GetMute(eAudioType.Music);

		m_effectMuteChecked.isChecked = IcAudioSystem.Instance.GetMute(eAudioType.SoundUI);
	}
	
	/// <summary>
	/// Writes the cached values under four keys; any exception is logged and reported as false.
	/// </summary>
	private bool SavePlayerPref()
	{
		try
		{
			PlayerPrefs.SetFloat("musicVolume", m_musicVolume);
			PlayerPrefs.SetFloat("effectVolume", m_effectVolume);
			PlayerPrefs.SetInt("musicMute", m_musicMute);
			PlayerPrefs.SetInt("effectMute", m_effectMute);
		}
		catch(Exception)
		{ 
			IcLog.LogError("Failed to save player preference data.");
			return false;
		}
		return true;
	}

	#endregion

	private void ReturnToAccount()
	{
		// Account reselection is only requested while the game is online, whereas ReturnToLogin
		// calls LoginAgain unconditionally.
		if (CGameWorld.IsGameOnline())
		{
            CGameWorld.GetGameHandler().LoginSelectAgain();
		}
	}

	private void ReturnToLogin()
	{
        CGameWorld.GetGameHandler().LoginAgain();
	}

}
