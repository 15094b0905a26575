// Stand-in for the NGUI plug-in (2.x): event listener, buttons, checkbox, slider, input, popup list and the UI camera's hover state.
using System.Collections.Generic;
using UnityEngine;

// NGUI's UICamera sends OnClick, OnPress, OnSelect and OnInput to the touched object; here the host or a test sends them.
public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);
	public delegate void StringDelegate(GameObject go, string text);
	// The game's own addition: the listener keeps an index, passed to onClickIndex.
	public delegate void VoidDelegateIndex(GameObject go, int index);

	public int index = -1;
	public VoidDelegate onClick;
	public VoidDelegateIndex onClickIndex;
	public BoolDelegate onPress;
	public BoolDelegate onSelect;
	public StringDelegate onInput;

	void OnClick()
	{
		if (onClick != null) onClick(gameObject);
		if (onClickIndex != null) onClickIndex(gameObject, index);
	}
	void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }
	void OnSelect(bool selected) { if (onSelect != null) onSelect(gameObject, selected); }
	void OnInput(string text) { if (onInput != null) onInput(gameObject, text); }

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}

	// Every call sets the index that onClickIndex receives (-1 for none).
	public static UIEventListener Get(GameObject go, int index)
	{
		UIEventListener listener = Get(go);
		listener.index = index;
		return listener;
	}
}

// NGUI's UIButtonMessage: a click on the object calls functionName on the target (this object when none is set),
// with the clicked object as the argument, as a prefab's button that names a screen's method does.
public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger { OnClick, OnMouseOver, OnMouseOut, OnPress, OnRelease, OnDoubleClick }

	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;
	public bool includeChildren = false;

	void OnClick() { if (enabled && trigger == Trigger.OnClick) Send(); }
	void OnPress(bool isPressed) { if (enabled && ((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease))) Send(); }

	void Send()
	{
		if (string.IsNullOrEmpty(functionName)) return;
		if (target == null) target = gameObject;
		if (includeChildren)
		{
			foreach (Transform t in target.GetComponentsInChildren<Transform>())
				t.gameObject.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
		}
		else target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}

public class UIButtonColor : MonoBehaviour
{
	public GameObject tweenTarget;
	public Color hover = new Color(0.6f, 1f, 0.2f, 1f);
	public Color pressed = Color.grey;

	protected Color mColor = Color.white;
	protected bool mInitDone;
	protected bool mHighlighted;

	protected void Init()
	{
		if (mInitDone) return;
		mInitDone = true;
		if (tweenTarget == null) tweenTarget = gameObject;
		UIWidget widget = tweenTarget.GetComponent<UIWidget>();
		if (widget != null) mColor = widget.color;
	}

	void Start() { Init(); }

	protected virtual void OnPress(bool isPressed)
	{
		if (!enabled) return;
		Init();
		SetColor(isPressed ? pressed : (mHighlighted ? hover : mColor));
	}

	protected virtual void OnHover(bool isOver)
	{
		if (!enabled) return;
		Init();
		SetColor(isOver ? hover : mColor);
		mHighlighted = isOver;
	}

	protected void SetColor(Color c)
	{
		UIWidget widget = tweenTarget != null ? tweenTarget.GetComponent<UIWidget>() : null;
		if (widget != null) widget.color = c;
	}
}

public class UIButton : UIButtonColor
{
	public Color disabledColor = Color.grey;
	[SerializeField] bool mEnabled = true;

	// As in NGUI, a button is enabled through its collider, which is what lets touches reach it;
	// a button without a collider keeps the state itself.
	public bool isEnabled
	{
		get
		{
			Collider col = GetComponent<Collider>();
			return col != null ? col.enabled : mEnabled;
		}
		set
		{
			Collider col = GetComponent<Collider>();
			if (col != null) col.enabled = value;
			mEnabled = value;
			Init();
			SetColor(value ? mColor : disabledColor);
		}
	}

	protected override void OnPress(bool isPressed) { if (isEnabled) base.OnPress(isPressed); }
	protected override void OnHover(bool isOver) { if (isEnabled) base.OnHover(isOver); }
}

public class UICheckbox : MonoBehaviour
{
	public delegate void OnStateChange(bool state);

	public UISprite checkSprite;
	public bool startsChecked = true;
	// Checkboxes under the same root form a radio group: checking one unchecks the others.
	public Transform radioButtonRoot;
	public bool optionCanBeNone = false;
	public OnStateChange onStateChange;
	// As in NGUI 2.x, a change is also sent to eventReceiver's functionName (with the state), as a prefab names it.
	public GameObject eventReceiver;
	public string functionName = "OnActivate";

	bool mChecked = true;
	bool mStarted;

	public bool isChecked
	{
		get { return mChecked; }
		set { if (radioButtonRoot == null || value || optionCanBeNone || !mStarted) Set(value); }
	}

	void Awake()
	{
		if (checkSprite != null) checkSprite.alpha = startsChecked ? 1f : 0f;
	}

	// As in NGUI, the start state is applied as a change, so onStateChange hears it.
	void Start()
	{
		mChecked = !startsChecked;
		mStarted = true;
		Set(startsChecked);
	}

	void OnClick() { if (enabled) isChecked = !isChecked; }

	void Set(bool state)
	{
		if (!mStarted)
		{
			mChecked = state;
			startsChecked = state;
			if (checkSprite != null) checkSprite.alpha = state ? 1f : 0f;
			return;
		}
		if (mChecked == state) return;
		if (radioButtonRoot != null && state)
		{
			foreach (UICheckbox cb in radioButtonRoot.GetComponentsInChildren<UICheckbox>(true))
				if (cb != this && cb.radioButtonRoot == radioButtonRoot) cb.Set(false);
		}
		mChecked = state;
		if (checkSprite != null) checkSprite.alpha = state ? 1f : 0f;
		if (eventReceiver != null && !string.IsNullOrEmpty(functionName)) eventReceiver.SendMessage(functionName, mChecked, SendMessageOptions.DontRequireReceiver);
		if (onStateChange != null) onStateChange(mChecked);
	}
}

public class UISlider : MonoBehaviour
{
	[SerializeField] float rawValue = 1f;
	// As in NGUI 2.x, a change of value is sent to eventReceiver's functionName (with the value).
	public GameObject eventReceiver;
	public string functionName = "OnSliderChange";

	public float sliderValue { get { return rawValue; } set { Set(value, false); } }

	// NGUI sends the value once at start, changed or not.
	void Start() { Set(rawValue, true); }

	void Set(float input, bool force)
	{
		float value = Mathf.Clamp01(input);
		if (value < 0.001f) value = 0f;
		bool changed = value != rawValue;
		rawValue = value;
		if ((force || changed) && eventReceiver != null && !string.IsNullOrEmpty(functionName))
			eventReceiver.SendMessage(functionName, rawValue, SendMessageOptions.DontRequireReceiver);
	}
}

public class UIInput : MonoBehaviour
{
	public delegate void OnSubmit(string inputString);

	public UILabel label;
	public OnSubmit onSubmit;

	string mText = "";
	string mDefaultText = "";
	bool mDoInit = true;

	// As in NGUI, the label's text when the input is first used becomes the default (hint) text.
	void Init()
	{
		if (!mDoInit) return;
		mDoInit = false;
		if (label == null) label = GetComponentInChildren<UILabel>();
		if (label != null) mDefaultText = label.text;
	}

	// The typed text; the label shows it, or the default text when it is empty.
	public string text
	{
		get { Init(); return mText; }
		set
		{
			Init();
			mText = value ?? "";
			if (label != null) label.text = string.IsNullOrEmpty(mText) ? mDefaultText : mText;
		}
	}

	public string defaultText
	{
		get { Init(); return mDefaultText; }
		set
		{
			Init();
			if (label != null && label.text == mDefaultText) label.text = value;
			mDefaultText = value;
		}
	}
}

public class UIPopupList : MonoBehaviour
{
	public delegate void OnSelectionChange(string item);

	public List<string> items = new List<string>();
	public UILabel textLabel;
	public OnSelectionChange onSelectionChange;
	// As in NGUI 2.x, a new selection is also sent to eventReceiver's functionName (with the item).
	public GameObject eventReceiver;
	public string functionName = "OnSelectionChange";

	[SerializeField] string mSelectedItem;

	public string selection
	{
		get { return mSelectedItem; }
		set
		{
			if (mSelectedItem == value) return;
			mSelectedItem = value;
			if (textLabel != null) textLabel.text = value;
			if (eventReceiver != null && !string.IsNullOrEmpty(functionName)) eventReceiver.SendMessage(functionName, mSelectedItem, SendMessageOptions.DontRequireReceiver);
			if (onSelectionChange != null) onSelectionChange(mSelectedItem);
		}
	}

	// With no selection the first item is selected; a preset selection is applied again so the label shows it.
	void Start()
	{
		if (string.IsNullOrEmpty(mSelectedItem))
		{
			if (items.Count > 0) selection = items[0];
		}
		else
		{
			string s = mSelectedItem;
			mSelectedItem = null;
			selection = s;
		}
	}
}

public class UICamera : MonoBehaviour
{
	// The object the pointer is over; the host or a test sets it when it sends OnHover.
	public static GameObject hoveredObject;

	public static bool IsHighlighted(GameObject go) { return hoveredObject != null && hoveredObject == go; }
}
