// Stand-in for the iTween plug-in: move, scale, value and colour tweens that run over time (Time.deltaTime) and send the
// onstart/onupdate/oncomplete messages; colours act on the NGUI widgets of the target, as nothing else is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	/// <summary>
	/// Only these seven of iTween's ease types exist here; any other ease name given as a string
	/// falls to linear in ParseEase.
	/// </summary>
	public enum EaseType { easeInQuad, easeInCubic, easeOutSine, easeOutExpo, easeOutBack, easeInOutBack, linear }

	static readonly List<iTween> s_tweens = new List<iTween>();

	string mType;
	Hashtable mArgs;
	float mTime = 1f;
	float mDelay;
	float mRunning;
	EaseType mEase = EaseType.easeOutExpo;
	bool mLocal;
	bool mStarted;

	Vector3 mFrom, mTo;
	float mFromValue, mToValue;
	UIWidget[] mWidgets;
	Color[] mFromColors, mToColors;

	public static Hashtable Hash(params object[] args)
	{
		var table = new Hashtable(args.Length / 2);
		if (args.Length % 2 != 0)
		{
			Debug.LogError("Tween Error: Hash requires an even number of arguments!");
			return null;
		}
		for (int i = 0; i < args.Length - 1; i += 2) table[args[i]] = args[i + 1];
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, "move"); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, "scale"); }
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, "value"); }
	public static void ColorTo(GameObject target, Hashtable args) { Launch(target, args, "color"); }

	// Jumps to the given scale at once and tweens back to the current one.
	public static void ScaleFrom(GameObject target, Hashtable args)
	{
		args = CleanArgs(args);
		Vector3 original = target.transform.localScale;
		target.transform.localScale = TargetVector(args, "scale", original);
		args["scale"] = original;
		Launch(target, args, "scale");
	}

	// Stops every tween in the scene.
	public static void Stop()
	{
		foreach (iTween tween in s_tweens.ToArray()) Destroy(tween);
	}

	public static void Stop(GameObject target)
	{
		foreach (iTween tween in target.GetComponents<iTween>()) Destroy(tween);
	}

	static void Launch(GameObject target, Hashtable args, string type)
	{
		if (target == null || args == null) return;
		args = CleanArgs(args);
		iTween tween = target.AddComponent<iTween>();
		tween.mType = type;
		tween.mArgs = args;
		// Only time, delay, easetype and islocal shape the run. Keys iTween also reads, such as
		// speed, looptype or ignoretimescale, are ignored here, so a looping tween runs once and
		// the timing always follows Time.deltaTime.
		if (args.Contains("time")) tween.mTime = Convert.ToSingle(args["time"]);
		if (args.Contains("delay")) tween.mDelay = Convert.ToSingle(args["delay"]);
		if (args.Contains("easetype")) tween.mEase = ParseEase(args["easetype"]);
		if (args.Contains("islocal")) tween.mLocal = (bool)args["islocal"];
		s_tweens.Add(tween);
	}

	// As iTween: keys are lower-cased and numbers become floats.
	static Hashtable CleanArgs(Hashtable args)
	{
		var clean = new Hashtable(args.Count);
		foreach (DictionaryEntry e in args)
		{
			object key = e.Key is string s ? s.ToLowerInvariant() : e.Key;
			object value = e.Value;
			if (value is int || value is double || value is long) value = Convert.ToSingle(value);
			clean[key] = value;
		}
		return clean;
	}

	static EaseType ParseEase(object value)
	{
		if (value is EaseType e) return e;
		return Enum.TryParse(value as string, true, out EaseType parsed) ? parsed : EaseType.linear;
	}

	// The vector key (or a Transform's value for it) wins; otherwise x, y and z replace parts of current.
	static Vector3 TargetVector(Hashtable args, string key, Vector3 current)
	{
		if (args.Contains(key))
		{
			object v = args[key];
			if (v is Transform t) return key == "scale" ? t.localScale : t.position;
			return (Vector3)v;
		}
		Vector3 r = current;
		if (args.Contains("x")) r.x = (float)args["x"];
		if (args.Contains("y")) r.y = (float)args["y"];
		if (args.Contains("z")) r.z = (float)args["z"];
		return r;
	}

	void OnDestroy() { s_tweens.Remove(this); }

	void Update()
	{
		if (!mStarted)
		{
			mDelay -= Time.deltaTime;
			if (mDelay > 0f) return;
			TweenStart();
			if (this == null) return;
		}
		mRunning += Time.deltaTime;
		if (mTime <= 0f || mRunning >= mTime) TweenComplete();
		else Apply(Ease(mEase, mRunning / mTime));
	}

	void TweenStart()
	{
		mStarted = true;
		Callback("onstart");
		if (this == null) return;
		// As iTween, a newer tween of the same kind replaces a running one on the same object (values never clash).
		if (mType != "value")
			foreach (iTween other in GetComponents<iTween>())
				if (other != this && other.mStarted && other.mType == mType) Destroy(other);

		Transform t = transform;
		switch (mType)
		{
			case "move":
				mFrom = mLocal ? t.localPosition : t.position;
				mTo = TargetVector(mArgs, "position", mFrom);
				break;
			case "scale":
				mFrom = t.localScale;
				mTo = TargetVector(mArgs, "scale", mFrom);
				break;
			case "value":
				mFromValue = mArgs.Contains("from") ? Convert.ToSingle(mArgs["from"]) : 0f;
				mToValue = mArgs.Contains("to") ? Convert.ToSingle(mArgs["to"]) : 0f;
				break;
			case "color":
				bool children = !mArgs.Contains("includechildren") || (bool)mArgs["includechildren"];
				mWidgets = children ? GetComponentsInChildren<UIWidget>() : GetComponents<UIWidget>();
				mFromColors = new Color[mWidgets.Length];
				mToColors = new Color[mWidgets.Length];
				for (int i = 0; i < mWidgets.Length; ++i)
				{
					Color c = mWidgets[i].color;
					mFromColors[i] = c;
					if (mArgs.Contains("color")) c = (Color)mArgs["color"];
					if (mArgs.Contains("r")) c.r = (float)mArgs["r"];
					if (mArgs.Contains("g")) c.g = (float)mArgs["g"];
					if (mArgs.Contains("b")) c.b = (float)mArgs["b"];
					if (mArgs.Contains("a")) c.a = (float)mArgs["a"];
					mToColors[i] = c;
				}
				break;
		}
	}

	void TweenComplete()
	{
		Apply(1f);
		Callback("oncomplete");
		Destroy(this);
	}

	void Apply(float f)
	{
		Transform t = transform;
		switch (mType)
		{
			case "move":
				Vector3 pos = mFrom + (mTo - mFrom) * f;
				if (mLocal) t.localPosition = pos; else t.position = pos;
				break;
			case "scale":
				t.localScale = mFrom + (mTo - mFrom) * f;
				break;
			case "value":
				Callback("onupdate", mFromValue + (mToValue - mFromValue) * f);
				return;
			case "color":
				for (int i = 0; i < mWidgets.Length; ++i)
					if (mWidgets[i] != null) mWidgets[i].color = mFromColors[i] + (mToColors[i] - mFromColors[i]) * f;
				break;
		}
		Callback("onupdate");
	}

	void Callback(string name) { Callback(name, mArgs[name + "params"]); }

	// Sends the named message to the "...target" object (the tween's own object by default).
	void Callback(string name, object value)
	{
		if (!(mArgs[name] is string method)) return;
		GameObject target = mArgs[name + "target"] as GameObject;
		if (target == null) target = gameObject;
		target.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
	}

	// Share of the way covered at time fraction v (may overshoot for the back eases).
	static float Ease(EaseType ease, float v)
	{
		const float s = 1.70158f;
		switch (ease)
		{
			case EaseType.linear: return v;
			case EaseType.easeInQuad: return v * v;
			case EaseType.easeInCubic: return v * v * v;
			case EaseType.easeOutSine: return Mathf.Sin(v * Mathf.PI * 0.5f);
			case EaseType.easeOutExpo: return 1f - Mathf.Pow(2f, -10f * v);
			case EaseType.easeOutBack:
				v -= 1f;
				return v * v * ((s + 1f) * v + s) + 1f;
			case EaseType.easeInOutBack:
				float s2 = s * 1.525f;
				v *= 2f;
				if (v < 1f) return 0.5f * (v * v * ((s2 + 1f) * v - s2));
				v -= 2f;
				return 0.5f * (v * v * ((s2 + 1f) * v + s2) + 2f);
		}
		return v;
	}
}
