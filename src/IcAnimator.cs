/*
 * Wraps a Unity Animator found under this object and drives it through an integer state parameter
 * and a dead flag. InitAnimator must run first: it locates the Animator, refuses curve-driven
 * parameters, resets them to idle and not dead, and records the starting controller. On every
 * frame, Update calls LoopState, which reads the state actually playing on layer 0 from its tag
 * hash. GetState therefore reports what the Animator shows, not what SetState last asked for. Stop
 * and resume switch playback speed off and on while keeping the chosen speed for later.
 */
using System;
using UnityEngine;

public class IcAnimator : MonoBehaviour
{
	#region variable

	protected IcRole m_owner;
	/// <summary>
	/// Last state read back from layer 0 by LoopState; SetState compares each request against it.
	/// </summary>
	protected eAnimatorState m_curAnimatorState = eAnimatorState.await;
	/// <summary>
	/// State seen on the previous LoopState; when it differs from the current one, ChangeState is
	/// called.
	/// </summary>
	protected eAnimatorState m_prevAnimatorState = eAnimatorState.await;
	protected Animator m_animator;
	protected bool m_bInTransition;
	protected bool m_bAnimationStop;
	protected bool m_curDead;
	/// <summary>
	/// Requested playback speed, kept so ResumeAnimation can restore it after StopAnimation sets
	/// the Animator speed to 0.
	/// </summary>
	protected float m_animatorSpeed = 1.0f;
	private RuntimeAnimatorController m_originalAnimatorController;
	private RuntimeAnimatorController m_curAnimatorController;

	#endregion

	#region function

	public RuntimeAnimatorController GetOriginalAnimController()
	{
		return m_originalAnimatorController;
	}

	public RuntimeAnimatorController GetCurrentAnimController()
	{
		return m_curAnimatorController;
	}

	public AnimatorStateInfo GetCurrentAnimatorStateInfo()
	{
		// Requires InitAnimator to have set m_animator, and reads layer 0 only.
		AnimatorStateInfo info = m_animator.GetCurrentAnimatorStateInfo(0);
		return info;
	}

	void Update()
	{
		LoopState();
	}

	public void SetOwner(IcRole role)
	{
		m_owner = role;
	}

	public void SetAnimatorEnabled(bool enable)
	{
		if (m_animator != null)
		{
			m_animator.enabled = enable;
		}
	}

	public bool IsAnimatorEnabled()
	{
		return m_animator != null ? m_animator.enabled : false;
	}

	public bool IsAnimationStop()
	{
		return m_bAnimationStop;
	}

	public void StopAnimation()
	{
		// The flag makes repeated calls harmless: a second stop does nothing, and one resume is
		// enough.
		if (m_animator != null && !m_bAnimationStop)
		{
			m_bAnimationStop = true;
			m_animator.speed = 0;
		}
	}

	public void ResumeAnimation()
	{
		if (m_animator != null && m_bAnimationStop)
		{
			m_bAnimationStop = false;
			m_animator.speed = m_animatorSpeed;
		}
	}

	public void SetAnimationSpeed(float speed)
	{
		// While stopped, a new speed is dropped rather than stored, so ResumeAnimation brings back
		// the speed set before the stop.
		if (m_animatorSpeed != speed && m_animator != null && !m_bAnimationStop)
		{
			m_animatorSpeed = speed;
			m_animator.speed = m_animatorSpeed;
		}
	}

	public bool IsInTransition(int layerIndex)
	{
		return m_animator != null ? m_animator.IsInTransition(layerIndex) : false;
	}

	public virtual void SetState(eAnimatorState eState)
	{
		if (null == m_animator)
		{
			string logName = m_owner != null ? m_owner.GetLogName() : gameObject.name;
			IcLog.LogError(string.Format("{0} SetState failed, m_animator is null.", logName), null);
			return;
		}

		// Skips the write when the Animator already plays this state, as read back by the last
		// LoopState.
		if (eState == m_curAnimatorState)
		{
			return;
		}

		m_animator.SetInteger(IcAnimatorState.state, (int)eState);
	}

	//更高性能的Play方法,第二个参数跟AnimatorState更配合,play("idle")虽然性能不好,但是方便移植代码
	public void PlayAnimatorState(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
	{
		if (m_animator != null)
		{
			// Play forces the state at once, and the integer parameter is then set to match so
			// parameter-driven transitions agree with it.
			m_animator.Play(stateName, layer, normalizedTime);
			// Enum.Parse is case-sensitive and throws ArgumentException when stateName is not an
			// eAnimatorState member name, after Play has already run.
			eAnimatorState stateParam = (eAnimatorState)Enum.Parse(typeof(eAnimatorState), stateName);
			m_animator.SetInteger(IcAnimatorState.state, (int)stateParam);
		}
	}

	//更高性能的Play方法
	public void PlayAnimatorState(eAnimatorState state, int layer = -1, float normalizedTime = float.NegativeInfinity)
	{
		if (m_animator != null)
		{
			// Gets the hash from IcAnimatorState instead of hashing a name, then syncs the state
			// parameter the same way as the string overload.
			var hash = IcAnimatorState.GetHash(state);
			m_animator.Play(hash, layer, normalizedTime);
			m_animator.SetInteger(IcAnimatorState.state, (int)state);
		}
	}

	public eAnimatorState GetState()
	{
		return m_curAnimatorState;
	}

	public void SetParam_dead(bool bDead)
	{
		if (null == m_animator)
			return;

		// m_curDead caches the last value sent and starts false, matching what InitAnimator
		// writes, so redundant SetBool calls are skipped.
		if (bDead == m_curDead)
			return;
		
		m_animator.SetBool(IcAnimatorState.dead, bDead);
		m_curDead = bDead;
	}

	public bool InitAnimator()
	{
		// Searches this object and its children, and the first Animator found is used.
		m_animator = GetComponentInChildren<Animator>();
		if (null == m_animator)
		{
			IcLog.LogWarning(string.Format("Animator not found."), this);
			return false;
		}

		// Parameters driven by animation curves cannot be set from script, so setup is refused if
		// either parameter is curve-controlled.
		if (m_animator.IsParameterControlledByCurve(IcAnimatorState.state))
		{
			IcLog.LogWarning(string.Format("roleAction cann't be curve controlled paramer."), this);
			return false;
		}

		// The state is set to idle before the dead check; if that check fails, m_animator stays
		// assigned but the original controller is not recorded.
		m_animator.SetInteger(IcAnimatorState.state, (int)eAnimatorState.idle);

		if (m_animator.IsParameterControlledByCurve(IcAnimatorState.dead))
		{
			IcLog.LogWarning(string.Format("dead cann't be curve controlled paramer."), this);
			return false;
		}

		m_animator.SetBool(IcAnimatorState.dead, false);
		// Recorded once here so RestoreAnimatorController can undo later SetAnimatorController
		// swaps.
		m_originalAnimatorController = m_animator.runtimeAnimatorController;
		return true;
	}

	protected virtual void LoopState()
	{
		if (null == m_animator)
			return;

		// The state is identified by the tag hash of the playing state, not its name hash, so each
		// tracked Animator state needs a tag that IcAnimatorState.GetState recognizes.
		AnimatorStateInfo asi = m_animator.GetCurrentAnimatorStateInfo(0);
		int hash = asi.tagHash;
		m_curAnimatorState = (eAnimatorState)IcAnimatorState.GetState(hash);
		m_bInTransition = m_animator.IsInTransition(0);

		// ChangeState copies current into previous, so each switch is seen once.
		if (m_prevAnimatorState != m_curAnimatorState)
		{
			ChangeState();
		}
	}

	protected void ChangeState()
	{
		m_prevAnimatorState = m_curAnimatorState;
	}

	public bool RestoreAnimatorController()
	{
		// Returns false and changes nothing when InitAnimator did not run or failed before
		// recording the controller.
		if (m_animator != null && m_originalAnimatorController != null)
		{
			m_animator.runtimeAnimatorController = m_originalAnimatorController;
			return true;
		}
		return false;
	}

	public bool SetAnimatorController(RuntimeAnimatorController controller)
	{
		// A null controller is refused with false, and the previous controller stays.
		if (controller != null)
		{
			m_animator.runtimeAnimatorController = controller;
			return true;
		}
		return false;
	}

	#endregion
}
