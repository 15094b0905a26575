/*
 * Loads a window prefab at runtime and hosts its instance as a child, driven by a state field from
 * Start and Update. StartLoad takes the prefab at ui/window/<name>/<name> from the resource cache
 * when asset-bundle loading is on. Loaded instantiates it, optionally records atlases and
 * post-processes widgets, and can fade widgets in over alphaIn seconds. Update later turns
 * loaded_success into Initialized, and IsLoaded accepts either state; recorded atlases are
 * released in OnDestroy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IcWindow : MonoBehaviour
{
	private string m_name;
	private eInitProcess m_eInitProcess = eInitProcess.init;
	private long m_loaderId = 0;
	private IcAssetRequest m_assetRequest = null;
	private List<string>  m_atlasList = new List<string>();

	Dictionary<UIWidget, float> m_cachedAlpha = new Dictionary<UIWidget, float>();
    /// <summary>
    /// Fade-in time in seconds; zero or less skips the fade. Loaded reads it once.
    /// </summary>
    public float alphaIn
    { 
        get; set;
    }
    public float alphaOut
    { 
        get; set;
    }

	void Start()
	{
		StartLoad();
	}

	void Update()
	{
		if (eInitProcess.init == m_eInitProcess)
		{
			StartLoad();
		}

		if (m_eInitProcess == eInitProcess.loading)
		{
			LoopLoad();
		}

		if (m_eInitProcess == eInitProcess.loaded_success)
		{
			Init();
		}
	}

	/// <summary>
	/// Releases only the atlases that CacheAtlasList recorded; windows loaded from the cache record
	/// none.
	/// </summary>
	void OnDestroy()
	{
		foreach (string atlasPath in m_atlasList)
		{
			CGameWorld.GetResources().RemoveAtlas(atlasPath);
		}
	}

	public string GetName()
	{
		return m_name;
	}

	public void SetName(string name)
	{
		m_name = name;
	}


	private void Init()
	{
		m_eInitProcess = eInitProcess.Initialized;
	}

	private void StartLoad()
	{
		// The state is marked failed first, so if asset-bundle loading is off or there is no
		// cached prefab, the window stays loaded_fail and is not retried.
		m_eInitProcess =  eInitProcess.loaded_fail ;

		string path = GetWindowPath();
		if (CGameWorld.GetResourceManager().IsLoadAssetBundle())
		{
			GameObject prefab = CGameWorld.GetResources().GetPrefab(path) as GameObject;
			if (prefab != null)
			{
				Loaded(prefab, false);
			}
		}
	}

	private void LoopLoad()
	{
		bool isError = false;
		// A null result means the load is still running; an error or a result both free the loader
		// entry.
		UnityEngine.Object res = CGameWorld.GetResourceManager().GetResource(m_loaderId, out isError);
		if (isError)
		{
			CGameWorld.GetResourceManager().RemoveLoadedResource(m_loaderId);
			m_eInitProcess = eInitProcess.loaded_fail;
			return;
		}
		if (res == null)
		{
			return;
		}

		CGameWorld.GetResourceManager().RemoveLoadedResource(m_loaderId);
		Loaded(res, true);
	}

	private void Loaded(UnityEngine.Object asset, bool bNeedPostPrecess)
	{
		m_eInitProcess = eInitProcess.loaded_fail;


		if (asset != null)
		{
			GameObject go = Instantiate(asset) as GameObject;

			if (go != null)
			{

					
				if (bNeedPostPrecess)
				{
					IcAssetBundle  setting = go.GetComponent<IcAssetBundle>();
					if (setting != null)
					{
						CacheAtlasList(setting);
						CGameWorld.GetResources().ProcessUIWidget(go, setting);
					}
					else
					{
						IcLog.LogWarning(string.Format("IcAssetBundle not found at {0}", go.name) );
					}
				}
					
				CUtil.AddChild(gameObject.transform, go.transform);

				if (alphaIn > 0)
				{
					CachedAlphaValues();
					StartCoroutine(ExecAlpha(true, alphaIn));
				}
				m_eInitProcess = eInitProcess.loaded_success;
                // name is the GameObject name that LoadWindow gave, so the waiting panel is turned
                // off once the reconnect panel is built.
                if (name == "reconnection_panel")
                    CGameWorld.GetUIManager().ShowWaiting(false);
			}
			else
			{
				IcLog.LogWarning(string.Format("instantiate asset failed." ));
			}
		}
	}

	public bool IsLoaded()
	{
		return m_eInitProcess == eInitProcess.loaded_success || m_eInitProcess == eInitProcess.Initialized;
	}

	private void CacheAtlasList(IcAssetBundle setting)
	{
		// Atlases flagged as cached are not recorded, so they outlive this window; duplicates are
		// skipped so each atlas is removed once.
		if (setting == null || setting.m_CacheUIAtlasResource == true)
		{
			return;
		}

		foreach (string atlasPath in setting.m_sripteAtlas)
		{
			if (!m_atlasList.Contains(atlasPath))
			{
				m_atlasList.Add(atlasPath);
			}
		}
	}

	private string GetWindowPath()
	{
		// m_name "cityui" gives ui/window/cityui/cityui.
		string path = string.Format("ui/window/{0}/{1}", m_name, m_name);
		return path;
	}

	void CachedAlphaValues()
	{
		m_cachedAlpha.Clear();

		UIWidget[] widgets = GetComponentsInChildren<UIWidget>();
		
		if (widgets == null || widgets.Length == 0)
		{
			return;
		}

		for (int i = 0; i < widgets.Length; ++i)
		{
			UIWidget w = widgets[i];
			if (w != null)
			{
				m_cachedAlpha.Add(w, w.alpha);
			}
		}
	}
	
	/// <summary>
	/// After one end-of-frame wait, lerps each widget from 0 to its cached alpha (or back to 0) by
	/// time summed from Time.deltaTime; with duration 1 and cached alpha 0.8, the widget shows 0.4
	/// at 0.5 seconds.
	/// </summary>
	System.Collections.IEnumerator ExecAlpha(bool alphaIn, float duration)
	{
		UIWidget[] wdgs = GetComponentsInChildren<UIWidget>();

		if (wdgs == null || wdgs.Length == 0)
		{
			yield break;
		}
		yield return new WaitForEndOfFrame();

		float acTime = 0;
		while (acTime < duration)
		{
			for (int i = 0; i < wdgs.Length; ++i)
			{
				UIWidget w = wdgs[i];
				if (w != null)
				{
					float targetAlpha = alphaIn ? m_cachedAlpha[w] : 0.0f;
					float startAlpha = alphaIn ? 0.0f : m_cachedAlpha[w];
					float alpha = Mathf.Lerp(startAlpha, targetAlpha, acTime/duration);
					w.alpha = alpha;
				}
			}
			acTime += Time.deltaTime;
			yield return null;
		}
		
	}

}
