/*
 * Makes this object's UISprite blink by tweening its alpha with iTween and restarting the tween in
 * the other direction whenever one finishes. Init(true) starts at full alpha, and Init(false)
 * stops the tweens and leaves the alpha where it is.
 */
using System.Collections;
using System.Runtime.CompilerServices;
using UnityEngine;

public class IcToolsTwinkling : MonoBehaviour
{
	public float m_twinkTime = 0.5f;

	private Color m_color;

	private float m_alpha;

	private float m_val;

	public void Init(bool isShow)
	{
        if(isShow)
        {
            this.SetTwinklingValue(1, 0);
        }
        else
        {
            // iTween.Stop with this object stops only this object's tweens.
            iTween.Stop(base.gameObject);
        }
	}

	private void SetTwinklingValue(float fro, float to)
	{
		Hashtable args = new Hashtable();
		args.Add("time", this.m_twinkTime);
		args.Add("from", fro);
		args.Add("to", to);
		args.Add("oncomplete", "ItweenColorFinished");
		args.Add("onupdate", "OnUpdate");
		iTween.ValueTo(base.gameObject, args);
	}

	private void OnUpdate(float val)
	{
		this.m_color = new Color(1f, 1f, 1f, val);
		base.GetComponent<UISprite>().color = this.m_color;
	}

	private void ItweenColorFinished()
	{
		iTween.Stop(base.gameObject);
		this.m_alpha = 0f;
		this.m_val = base.GetComponent<UISprite>().color.a;
		// An alpha near 0 means a fade-out just ended, so the next tween goes back up to 1.
		if (Mathf.Approximately(this.m_alpha, this.m_val))
		{
			this.SetTwinklingValue(this.m_val, 1f);
		}
		else
		{
			this.SetTwinklingValue(this.m_val, this.m_alpha);
		}
	}
}
