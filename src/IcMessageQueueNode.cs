/*
 * Wraps one queued message: a rich-text label, an optional background, and coroutines that slide
 * or fade it. Alpha changes reach the text directly and the background scaled by its starting
 * alpha, which Awake reads, so Awake has to run before alpha is set.
 */
using UnityEngine;
using System.Collections;

//IcMessageQueue的节点信息
public class IcMessageQueueNode : MonoBehaviour
{
	public UISprite background;
	public IcRichText richtext;
	
	public Transform cachedTrans { get; private set; }

	public float lifeTime { get; set; }

	/// <summary>
	/// Background alpha as authored, or 0 when there is no background.
	/// </summary>
	float mBGAlpha = 0f;
	float mAlpha = 1f;
	public float alpha
	{
		get { return mAlpha; }
		set
		{
			// Unchanged values are skipped, so setting 1 on a fresh node touches nothing.
			if (mAlpha != value)
			{
				if (richtext != null) richtext.alpha = value;
				backgroundAlpha = value;
				mAlpha = value;
			}
		}
	}

	private float backgroundAlpha
	{
		set
		{
			if (background != null)
			{
				// With an authored alpha of 0.6, node alpha 0.5 gives the background 0.3.
				background.alpha = value * mBGAlpha;
			}
		}
	}

	public bool visible { get { return this.gameObject.activeSelf; } set { gameObject.SetActive(value); } }
	
	public string content { get { return richtext != null ? richtext.text : null; } set { if (richtext != null) richtext.text = value; } }

	void Awake()
	{
		cachedTrans = transform;

		mBGAlpha = (background != null ? background.alpha : 0);
	}
	
	public void Initialize(float fontSize)
	{
		if (richtext != null)
		{
			richtext.CheckLabel();
			richtext.pivot = UIWidget.Pivot.Center;
			// Text size comes from the label transform's x and y scale.
			richtext.label.cachedTransform.localScale =  new Vector3(fontSize , fontSize, 1.0f);
			lifeTime = 0;
		}
	}

	IEnumerator mMoveRoutine;
	IEnumerator mFadeRoutine;

	public void CancelMove()
	{
		if (mMoveRoutine != null) StopCoroutine(mMoveRoutine);
		mMoveRoutine = null;
	}

	public void CancelFadeOut()
	{
		if (mFadeRoutine != null) StopCoroutine(mFadeRoutine);
		mFadeRoutine = null;
	}

	public void Move(Vector3 amount, float time)
	{
		// Only the latest routine is kept for CancelMove; starting a second move leaves the
		// earlier one running.
		mMoveRoutine = MoveCoroutine(amount, time);
		StartCoroutine(mMoveRoutine);
	}

	public void FadeOut(float time, OnFadeFinish callback)
	{
		mFadeRoutine = FadeCoroutine(time, callback);
		StartCoroutine(mFadeRoutine);
	}

	IEnumerator MoveCoroutine(Vector3 amount, float time)
	{
		// The start is captured once, so the move is relative to where the node was when it began.
		Vector3 lp = this.cachedTrans.localPosition;
		
		if (time > 0)
		{
			float acTime = 0f;
			
			while (acTime < time)
			{
				yield return null;
				acTime += Time.deltaTime;
				float ratio = acTime / time;
				this.cachedTrans.localPosition = lp + ratio * amount;
			}
		}

		// Snaps to the exact end, overriding any overshoot of the last step in the same frame;
		// with time 0 or less this is the only step.
		this.cachedTrans.localPosition = lp + amount;
	}

	IEnumerator FadeCoroutine(float time, OnFadeFinish callback)
	{
		if (time > 0)
		{
			float acTime = 0f;
			
			while (acTime < time)
			{
				yield return null;
				acTime += Time.deltaTime;
				float ratio = acTime / time;
				this.alpha = 1f - ratio;
			}
		}
		
		// Ends fully transparent, overriding any overshoot, before handing the node to the
		// callback.
		this.alpha = 0;

		if (callback != null)
		{
			callback(this);
		}
	}

	public delegate void OnFadeFinish(IcMessageQueueNode node);
}
