// Stand-in for the NGUI plug-in (2.x): widgets, sprites, labels, textures, atlases, fonts, panels and the UI root; they keep their state and draw nothing.
using System.Collections.Generic;
using UnityEngine;

public abstract class UIWidget : MonoBehaviour
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mDepth = 0;

	public Color color { get { return mColor; } set { mColor = value; } }
	public float alpha { get { return mColor.a; } set { Color c = mColor; c.a = value; mColor = c; } }
	public Pivot pivot { get { return mPivot; } set { mPivot = value; } }
	public int depth { get { return mDepth; } set { mDepth = value; } }
	public Transform cachedTransform { get { return transform; } }

	// Size of the widget in its own (scaled) space: NGUI 2.x widgets are one unit wide, scaled by the transform.
	public virtual Vector2 relativeSize { get { return Vector2.one; } }

	// Where the widget's rectangle starts relative to its transform: x is 0, -0.5 or -1, y is 0, 0.5 or 1.
	internal Vector2 pivotOffset
	{
		get
		{
			Vector2 v = Vector2.zero;
			if (mPivot == Pivot.Top || mPivot == Pivot.Center || mPivot == Pivot.Bottom) v.x = -0.5f;
			else if (mPivot == Pivot.TopRight || mPivot == Pivot.Right || mPivot == Pivot.BottomRight) v.x = -1f;
			if (mPivot == Pivot.Left || mPivot == Pivot.Center || mPivot == Pivot.Right) v.y = 0.5f;
			else if (mPivot == Pivot.BottomLeft || mPivot == Pivot.Bottom || mPivot == Pivot.BottomRight) v.y = 1f;
			return v;
		}
	}

	public virtual void MakePixelPerfect()
	{
		Transform t = cachedTransform;
		Vector3 pos = t.localPosition;
		t.localPosition = new Vector3(Mathf.Round(pos.x), Mathf.Round(pos.y), Mathf.Round(pos.z));
		Vector3 ls = t.localScale;
		t.localScale = new Vector3(Mathf.Round(ls.x), Mathf.Round(ls.y), 1f);
	}
}

public class UISprite : UIWidget
{
	public enum Type { Simple, Sliced, Tiled, Filled }

	[SerializeField] UIAtlas mAtlas;
	[SerializeField] string mSpriteName = "";
	[SerializeField] Type mType = Type.Simple;
	[SerializeField] float mFillAmount = 1f;

	public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }
	public string spriteName { get { return mSpriteName; } set { mSpriteName = value ?? ""; } }
	public Type type { get { return mType; } set { mType = value; } }
	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }

	// Simple and filled sprites take the pixel size of their atlas sprite; the others only round their transform.
	public override void MakePixelPerfect()
	{
		UIAtlas.Sprite sp = mAtlas != null ? mAtlas.GetSprite(mSpriteName) : null;
		if (sp != null && (mType == Type.Simple || mType == Type.Filled) && sp.outer.width > 0f && sp.outer.height > 0f)
		{
			Transform t = cachedTransform;
			Vector3 pos = t.localPosition;
			t.localPosition = new Vector3(Mathf.Round(pos.x), Mathf.Round(pos.y), Mathf.Round(pos.z));
			t.localScale = new Vector3(Mathf.Round(sp.outer.width), Mathf.Round(sp.outer.height), 1f);
			return;
		}
		base.MakePixelPerfect();
	}
}

public class UILabel : UIWidget
{
	public enum Effect { None, Shadow, Outline }

	[SerializeField] string mText = "";
	[SerializeField] Effect mEffectStyle = Effect.None;
	[SerializeField] int mLineWidth = 0;

	// As in NGUI, a null text is ignored.
	public string text { get { return mText; } set { if (value != null) mText = value; } }
	public Effect effectStyle { get { return mEffectStyle; } set { mEffectStyle = value; } }
	public int lineWidth { get { return mLineWidth; } set { mLineWidth = value; } }
	// The game's own NGUI kept on a chat label what its names stand for (the game's ENameType: nothing,
	// a player, an item); the stand-in keeps the value it is given.
	public System.Enum mNameType;

	// Printed size in font units (one unit per line of height): wide (CJK) characters count 1, others 0.5,
	// NGUI colour tags ([rrggbb], [-]) count nothing, and lines wrap at lineWidth pixels over the label's scale.
	public override Vector2 relativeSize
	{
		get
		{
			float scale = cachedTransform.localScale.x;
			float maxWidth = (mLineWidth > 0 && scale > 0f) ? mLineWidth / scale : float.MaxValue;
			float widest = 0f;
			int lines = 0;
			foreach (string line in StripTags(mText).Split('\n'))
			{
				float width = 0f;
				int rows = 1;
				foreach (char ch in line)
				{
					float w = ch >= 0x2E80 ? 1f : 0.5f;
					if (width + w > maxWidth && width > 0f) { ++rows; widest = maxWidth; width = 0f; }
					width += w;
				}
				widest = Mathf.Max(widest, width);
				lines += rows;
			}
			return new Vector2(Mathf.Max(widest, 1f), Mathf.Max(lines, 1));
		}
	}

	internal static string StripTags(string text)
	{
		var sb = new System.Text.StringBuilder(text.Length);
		for (int i = 0; i < text.Length; ++i)
		{
			if (text[i] == '[')
			{
				if (i + 2 < text.Length && text[i + 1] == '-' && text[i + 2] == ']') { i += 2; continue; }
				if (i + 7 < text.Length && text[i + 7] == ']' && IsHex(text, i + 1, 6)) { i += 7; continue; }
			}
			sb.Append(text[i]);
		}
		return sb.ToString();
	}

	static bool IsHex(string s, int start, int count)
	{
		for (int i = start; i < start + count; ++i)
			if (!System.Uri.IsHexDigit(s[i])) return false;
		return true;
	}
}

public class UITexture : UIWidget
{
	[SerializeField] Texture mTexture;
	[SerializeField] Rect mRect = new Rect(0f, 0f, 1f, 1f);

	public Texture mainTexture { get { return mTexture; } set { mTexture = value; } }
	public Rect uvRect { get { return mRect; } set { mRect = value; } }
}

public class UIAtlas : MonoBehaviour
{
	[System.Serializable]
	public class Sprite
	{
		public string name = "Unity Bug";
		public Rect outer = new Rect(0f, 0f, 1f, 1f);
		public Rect inner = new Rect(0f, 0f, 1f, 1f);
	}

	[SerializeField] Material material;
	[SerializeField] List<Sprite> sprites = new List<Sprite>();

	public Material spriteMaterial { get { return material; } set { material = value; } }
	public List<Sprite> spriteList { get { return sprites; } set { sprites = value ?? new List<Sprite>(); } }

	public Sprite GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name)) return null;
		foreach (Sprite s in sprites)
			if (s != null && s.name == name) return s;
		return null;
	}
}

public class UIFont : MonoBehaviour
{
	[SerializeField] Font mDynamicFont;

	public Font dynamicFont { get { return mDynamicFont; } set { mDynamicFont = value; } }
}

public class UIPanel : MonoBehaviour
{
	[SerializeField] float mAlpha = 1f;
	[SerializeField] Vector4 mClipRange = Vector4.zero;

	public float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
	// x, y: centre of the clipped area in panel space; z, w: its width and height.
	public Vector4 clipRange { get { return mClipRange; } set { mClipRange = value; } }
	public Transform cachedTransform { get { return transform; } }
}

public class UIRoot : MonoBehaviour
{
	// Automatic: the UI is pixel-perfect at the screen height, kept within minimumHeight..maximumHeight.
	// Otherwise the screen always counts manualHeight virtual pixels.
	public bool automatic = true;
	public int manualHeight = 720;
	public int minimumHeight = 320;
	public int maximumHeight = 1536;

	public int activeHeight
	{
		get
		{
			int height = Mathf.Max(2, Screen.height);
			if (!automatic) return manualHeight;
			if (height < minimumHeight) return minimumHeight;
			if (height > maximumHeight) return maximumHeight;
			return height;
		}
	}

	public float pixelSizeAdjustment
	{
		get
		{
			int height = Mathf.Max(2, Screen.height);
			if (!automatic) return (float)manualHeight / height;
			if (height < minimumHeight) return (float)minimumHeight / height;
			if (height > maximumHeight) return (float)maximumHeight / height;
			return 1f;
		}
	}
}

// Anchoring to the screen edges only; the stand-in has no screen to stretch over.
public class UIStretch : MonoBehaviour
{
}
