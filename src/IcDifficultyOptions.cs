using UnityEngine;

/// <summary>
/// options类.
/// </summary>
public class IcDifficultyOptions : MonoBehaviour
{
	/// <summary>
	/// Object that will receive the notification.
	/// </summary>

	public GameObject target;

	/// <summary>
	/// Name of the function to call on the target.
	/// </summary>

	public string functionName;

	/// <summary>
	/// How the click event is triggered.
	/// </summary>
	public enum Trigger
	{
		OnClick,
		OnMouseOver,
		OnMouseOut,
		OnPress,
		OnRelease,
		OnDoubleClick,
	}

	/// <summary>
	/// Only the event type chosen here calls Send. All other input events are ignored.
	/// </summary>
	public Trigger trigger = Trigger.OnClick;

	public bool includeChildren = false;

	/// <summary>
	/// This difficulty value is the single argument passed to the target function.
	/// </summary>
	public eDungeonDifficulty dungeon = eDungeonDifficulty.hard;

	bool mStarted = false;
	/// <summary>
	/// Remembers the hover state, so re-enabling while still highlighted sends the hover state
	/// again.
	/// </summary>
	bool mHighlighted = false;

	/// <summary>
	/// Start is called upon initialization.
	/// </summary>

	void Start () {mStarted = true;}

	/// <summary>
	/// If the object is highlighted, we should also update the state.
	/// </summary>
        
	void OnEnable () { if (mStarted && mHighlighted) OnHover(UICamera.IsHighlighted(gameObject)); }

	/// <summary>
	/// Handle the specified trigger.
	/// </summary>

	void OnHover (bool isOver) { if (enabled) { if (((isOver && trigger == Trigger.OnMouseOver) || (!isOver && trigger == Trigger.OnMouseOut))) Send(); mHighlighted = isOver; } }

	/// <summary>
	/// Handle the specified trigger.
	/// </summary>

	void OnPress (bool isPressed) { if (enabled) { if ((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease)) Send(); } }

	/// <summary>
	/// Handle the specified trigger.
	/// </summary>

	void OnClick () { if (enabled && trigger == Trigger.OnClick) Send(); }

	/// <summary>
	/// Handle the specified trigger.
	/// </summary>

	void OnDoubleClick () { if (enabled && trigger == Trigger.OnDoubleClick) Send(); }

	/// <summary>
	/// Send the notification.
	/// </summary>

	void Send ()
	{
		if (string.IsNullOrEmpty(functionName)) 
			return;
		
		// With no target set, the message goes to this object. The fallback is stored, so it stays
		// for later sends.
		if (target == null) 
			target = gameObject;
			
		if (includeChildren)
		{
			// GetComponentsInChildren includes the target itself, so the target also gets the
			// message.
			Transform[] children = target.GetComponentsInChildren<Transform>();
			
			for (int i = 0, imax = children.Length; i < imax; ++i)
			{
				Transform t = children[i];
				// DontRequireReceiver means objects without the named function are skipped
				// silently.
				t.gameObject.SendMessage(functionName, dungeon, SendMessageOptions.DontRequireReceiver);
			}
		}
		else
		{
			target.SendMessage(functionName, dungeon, SendMessageOptions.DontRequireReceiver);
		}
	}
}
