// Stand-in for the unity-webview plug-in (WebViewObject): keeps the URL, visibility, margins and background; shows nothing.
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	public delegate void Callback(string message);

	Callback mCallback;

	public string url { get; private set; }
	public bool visibility { get; private set; }
	public bool transparentBackground { get; private set; }
	public int marginLeft { get; private set; }
	public int marginTop { get; private set; }
	public int marginRight { get; private set; }
	public int marginBottom { get; private set; }

	/// <summary>
	/// Keeps the callback but never calls it; the plug-in passes it messages from the page.
	/// </summary>
	public void Init(Callback cb = null) { mCallback = cb; }

	public void SetMargins(int left, int top, int right, int bottom)
	{
		marginLeft = left;
		marginTop = top;
		marginRight = right;
		marginBottom = bottom;
	}

	public void SetVisibility(bool v) { visibility = v; }

	public void MakeTransparentWebViewBackground() { transparentBackground = true; }

	public void LoadURL(string url) { this.url = url; }
}
