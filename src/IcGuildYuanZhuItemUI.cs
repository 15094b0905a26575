using UnityEngine;

/// <summary>
/// Item component with no behaviour of its own yet.
/// </summary>
public class IcGuildYuanZhuItemUI : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
