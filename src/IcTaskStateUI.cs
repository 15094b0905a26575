/*
 * Shows a task state icon, plays short fade effects when it changes, and hides it again after a
 * fixed delay. SetIconState feeds the StateIcon setter, which fades the icon in and out and
 * schedules RemoveState to clear it m_effectTime later. SetAutoRout only records a request. Update
 * turns that request into the auto route display once no icon is showing. The route appears after
 * a half delay and then loops Moving over m_moveObjs.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using UnityEngine;

public class IcTaskStateUI : MonoBehaviour
{
	/// <summary>
	/// Start point of the finished effect; UpdateFinishedEffect mirrors x for the end point, so
	/// (-115,142,-10) slides to (115,142,-10).
	/// </summary>
	private Vector3 m_startPos = new Vector3(-115f, 142f, -10f);

	[SerializeField]
	private GameObject m_winds;

	[SerializeField]
	private UISprite m_lWind;

	[SerializeField]
	private UISprite m_rWind;

	[SerializeField]
	private UISprite m_stateIcon;

	[SerializeField]
	private UISprite m_effect;

	[SerializeField]
	private Transform m_finishedEffect;

	private GameObject m_taskFinishedEffect;

	[SerializeField]
	private Transform m_autoRout;

	private bool m_autoRoutEnable;

	[SerializeField]
	private float m_effectTime = 1.5f;

	/// <summary>
	/// True while an icon is shown; Update holds back the auto route display until it clears.
	/// </summary>
	private bool m_iconBool;

	private bool m_autoRoutBool;

	[SerializeField]
	private float m_time = 0.1f;

	[SerializeField]
	private Transform[] m_moveObjs;

	/// <summary>
	/// Loop counter shared by Moving's hide and reveal passes.
	/// </summary>
	private int m_index;

	private bool WindsEnable
	{
        set
		{
			if (this.m_winds != null)
			{
				this.m_winds.SetActive(value);
			}
		}
	}

	private string StateIcon
	{
		set
		{
			if (this.m_stateIcon != null)
			{
				if (value == null)
				{
					this.m_stateIcon.enabled = false;
					this.m_iconBool = false;
				}
				else
				{
					this.m_iconBool = true;
					this.m_stateIcon.enabled = true;
					this.m_stateIcon.spriteName = value;
					// Starts RemoveState, so each icon set here clears itself m_effectTime later,
					// about when its Fade ends.
					this.RemoveIconState(false);
					// Same string as LorviVanDefine.TASK_FINISHED; only this icon also fades the
					// wind and glow sprites and spawns the sliding effect.
					if (string.Equals("city_icon_task_finish", value))
					{
						this.DoFade(this.m_lWind, this.m_effectTime);
						this.DoFade(this.m_rWind, this.m_effectTime);
						this.DoFade(this.m_effect, this.m_effectTime);
						this.UpdateFinishedEffect();
					}
					this.DoFade(this.m_stateIcon, this.m_effectTime);
				}
			}
		}
	}

	private void UpdateEffectObj()
	{
		if (this.m_effect != null)
		{
			this.m_effect.gameObject.SetActive(true);
			// Alpha rises over a third of m_effectTime; iTween's oncomplete on this object then
			// runs EffectCompleted and, after it, EffectCompletedEnd.
			iTween.ColorTo(this.m_effect.gameObject,
				iTween.Hash(new object[]
				{
					"a",
					1f,
					"time",
					this.m_effectTime * 0.33f,
					"oncomplete",
					"EffectCompleted",
					"oncompletetarget",
					base.gameObject
				}));
		}
	}

	private void DoFade(UISprite sp, float time)
	{
		base.StopCoroutine("Fade");
		base.StartCoroutine(this.Fade(sp, time));
	}

	/// <summary>
	/// Fades in, holds, and fades out, each phase a third of time; the default 1.5 gives 0.495 per
	/// phase, about 1.49 in all. A time of zero or less just leaves the sprite transparent.
	/// </summary>
	private IEnumerator Fade(UISprite sp, float time)
	{
        if (sp == null) yield break;
		if (time <= 0f)
		{
			sp.alpha = 0f;
			yield break;
		}
		sp.alpha = 0f;
		float elapsed = 0f;
		float phaseTime = time * 0.33f;
		while (elapsed < phaseTime)
		{
			yield return null;
			elapsed += Time.deltaTime;
			if (null != sp)
			{
				float alpha = Mathf.Lerp(0f, 1f, elapsed / phaseTime);
				sp.alpha = alpha;
			}
		}
		sp.alpha = 1f;
		yield return new WaitForSeconds(phaseTime);
		elapsed = 0f;
		while (elapsed < phaseTime)
		{
			yield return null;
			elapsed += Time.deltaTime;
			if (null != sp)
			{
				float alpha = Mathf.Lerp(1f, 0f, elapsed / phaseTime);
				sp.alpha = alpha;
			}
		}
		sp.alpha = 0f;
		yield break;
	}

	private void EffectCompleted()
	{
		// Holds full alpha for a third of m_effectTime, fades to 0 over another third, then
		// EffectCompletedEnd deactivates the object.
		iTween.ColorTo(this.m_effect.gameObject,
			iTween.Hash(new object[]
			{
				"a",
				0f,
				"time",
				this.m_effectTime * 0.33f,
				"delay",
				this.m_effectTime * 0.33f,
				"oncomplete",
				"EffectCompletedEnd",
				"oncompletetarget",
				base.gameObject
			}));
	}

	private void EffectCompletedEnd()
	{
		this.m_effect.gameObject.SetActive(false);
	}

	private void UpdateFinishedEffect()
	{
		if (this.m_finishedEffect != null)
		{
			// Each finish icon gets a fresh clone, destroyed by OnFinishedTweenPos when its tween
			// ends.
			this.m_taskFinishedEffect = CUtil.AddChild(base.gameObject, this.m_finishedEffect.gameObject);
			this.m_taskFinishedEffect.transform.localPosition = this.m_startPos;
			var tween = TweenPosition.Begin(this.m_taskFinishedEffect,
				this.m_effectTime, new Vector3(-this.m_startPos.x, this.m_startPos.y, this.m_startPos.z));
			tween.onFinished = OnFinishedTweenPos;
		}
	}

	private void OnFinishedTweenPos(UITweener tween)
	{
		if (tween != null && tween.gameObject != null)
		{
			CUtil.Destroy(tween.gameObject);
		}
	}

	private IEnumerator RemoveState()
	{
		yield return new WaitForSeconds(this.m_effectTime);
		this.StateIcon = null;
		yield break;
	}

	public void SetIconState(string state)
	{
		this.StateIcon = state;
	}

	private void RemoveIconState(bool isImmediately)
	{
		if (isImmediately)
		{
			this.m_stateIcon = null;
		}
		else
		{
			base.StartCoroutine("RemoveState");
		}
	}

	private bool AutoRoutEnable
	{
		get
		{
			return this.m_autoRoutEnable;
		}
		set
		{
			if (this.m_autoRout != null)
			{
				this.m_autoRoutEnable = value;
				if (this.m_autoRoutEnable)
				{
					base.StartCoroutine("PutOffShow", value);
				}
				else
				{
					this.m_autoRout.gameObject.SetActive(value);
					base.StopCoroutine("Moving");
				}
			}
		}
	}

	private IEnumerator PutOffShow(bool isShow)
	{
		if (this.m_autoRout != null)
		{
			yield return new WaitForSeconds(this.m_effectTime * 0.5f);
			// The manager's setting is checked again after the wait, so a request withdrawn during
			// the delay shows nothing.
			if (IcCommonUIManager.Instance.TaskStateAutoRoutEnable == isShow)
			{
				this.m_autoRout.gameObject.SetActive(isShow);
				// Started by name, which lets the disable branch of AutoRoutEnable stop it with
				// StopCoroutine("Moving").
				base.StartCoroutine("Moving");
			}
		}
		yield break;
	}

	public void SetAutoRout(bool isShow)
	{
		this.m_autoRoutBool = isShow;
		if (!isShow)
		{
			this.AutoRoutEnable = isShow;
		}
	}

	private void Update()
	{
		// Example: SetAutoRout(true) while an icon is up waits until RemoveState clears
		// m_iconBool; the next frame enables the route and drops the request.
		if (this.m_autoRoutBool && !this.m_iconBool)
		{
			this.AutoRoutEnable = this.m_autoRoutBool;
			this.m_autoRoutBool = false;
		}
	}

	private void Start()
	{
		// IsNull returns false for an empty m_moveObjs or any element without a game object, and
		// that case is logged.
		if (!this.IsNull())
		{
			IcLog.LogError("is null", null);
		}
	}

	private IEnumerator Moving()
	{
		// Each cycle hides all objects, waits m_time, then reveals one per m_time; three objects
		// at 0.1 take about 0.4 per cycle. Runs until stopped.
		for (; ; )
		{
			this.m_index = 0;
			while (this.m_index < this.m_moveObjs.Length)
			{
				this.m_moveObjs[this.m_index].gameObject.SetActive(false);
				this.m_index++;
			}
			yield return new WaitForSeconds(this.m_time);
			this.m_index = 0;
			while (this.m_index < this.m_moveObjs.Length)
			{
				this.m_moveObjs[this.m_index].gameObject.SetActive(true);
				this.m_index++;
				yield return new WaitForSeconds(this.m_time);
			}
			yield return new WaitForSeconds(0f);
		}
	}

	private bool IsNull()
	{
		int i = 0;
		if (i == this.m_moveObjs.Length)
		{
			return false;
		}
		while (i < this.m_moveObjs.Length)
		{
			if (this.m_moveObjs[i].gameObject == null)
			{
				return false;
			}
			i++;
		}
		return true;
	}
}
