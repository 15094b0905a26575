using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Helpers shared by the game's scripts: building and clearing object trees, and small string and
/// time tools.
/// </summary>
public static class CUtil
{
    /// <summary>
    /// The layer mask of the scene's ground (layer 8), which the maps' height and bounds are taken
    /// from.
    /// </summary>
    public const int GroundLayer = 1 << 8;

    /// <summary>
    /// A new empty object under parent, on the parent's layer, at its origin.
    /// </summary>
    public static GameObject AddChild(GameObject parent)
    {
        GameObject go = new GameObject();
        if (parent != null)
            AddChild(parent.transform, go.transform);
        return go;
    }

    /// <summary>
    /// A copy of prefab under parent, at its origin. A null prefab gives null.
    /// </summary>
    public static GameObject AddChild(GameObject parent, Object prefab)
    {
        if (prefab == null)
            return null;
        GameObject go = Object.Instantiate(prefab) as GameObject;
        if (go != null && parent != null)
            AddChild(parent.transform, go.transform);
        return go;
    }

    public static void AddChild(Transform parent, Transform child)
    {
        AddChild(parent, child, true);
    }

    /// <summary>
    /// Puts child under parent on the parent's layer. With resetLocal it sits at the parent's origin,
    /// unrotated and at unit scale; without, it keeps its local position, rotation and scale.
    /// </summary>
    public static void AddChild(Transform parent, Transform child, bool resetLocal)
    {
        if (child == null)
            return;
        Vector3 position = child.localPosition;
        Quaternion rotation = child.localRotation;
        Vector3 scale = child.localScale;
        child.parent = parent;
        if (parent != null)
            child.gameObject.layer = parent.gameObject.layer;
        if (resetLocal)
        {
            child.localPosition = Vector3.zero;
            child.localRotation = Quaternion.identity;
            child.localScale = Vector3.one;
        }
        else
        {
            child.localPosition = position;
            child.localRotation = rotation;
            child.localScale = scale;
        }
    }

    public static void DeleteAllChildren(GameObject parent)
    {
        if (parent == null)
            return;
        Transform trans = parent.transform;
        for (int i = trans.childCount - 1; i >= 0; --i)
            Destroy(trans.GetChild(i).gameObject);
    }

    public static void Destroy(Object obj)
    {
        if (obj != null)
            Object.Destroy(obj);
    }

    /// <summary>
    /// The bounds of every renderer in go and its children; empty (all zero) when there is none.
    /// </summary>
    public static Bounds CaculateBounds(GameObject go)
    {
        Bounds bounds = new Bounds(Vector3.zero, Vector3.zero);
        bool first = true;
        foreach (Renderer r in go.GetComponentsInChildren<Renderer>())
        {
            Bounds b = r.bounds;
            if (first)
            {
                bounds = b;
                first = false;
            }
            else
            {
                bounds.Encapsulate(b.min);
                bounds.Encapsulate(b.max);
            }
        }
        return bounds;
    }

    public static GameObject CreateDebugGameObject()
    {
        GameObject go = new GameObject("debug");
        go.AddComponent<MeshRenderer>();
        return go;
    }

    public static GameObject CreateCube()
    {
        GameObject go = CreateDebugGameObject();
        go.name = "Cube";
        go.AddComponent<BoxCollider>();
        return go;
    }

    public static GameObject CreateSphere()
    {
        GameObject go = CreateDebugGameObject();
        go.name = "Sphere";
        go.AddComponent<Collider>();
        return go;
    }

    /// <summary>
    /// The MD5 of the UTF-8 text, as 32 lower-case hex digits.
    /// </summary>
    public static string Md5(string text)
    {
        using (MD5 md5 = MD5.Create())
        {
            byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text ?? string.Empty));
            StringBuilder sb = new StringBuilder(32);
            foreach (byte b in hash)
                sb.Append(b.ToString("x2"));
            return sb.ToString();
        }
    }

    /// <summary>
    /// True when the text holds a Chinese character.
    /// </summary>
    public static bool IsHasCHZN(string text)
    {
        if (string.IsNullOrEmpty(text))
            return false;
        foreach (char c in text)
        {
            if (c >= '\u4e00' && c <= '\u9fa5')
                return true;
        }
        return false;
    }

    /// <summary>
    /// The url with a random number added as a query parameter, so no cache answers for it.
    /// </summary>
    public static string UrlWithRandomSeed(string url)
    {
        string seed = Random.Range(0, int.MaxValue).ToString();
        return url + (url.Contains("?") ? "&" : "?") + "seed=" + seed;
    }

    /// <summary>
    /// The first T on go or one of its parents, nearest first; null when there is none.
    /// </summary>
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        if (go == null)
            return null;
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            T comp = t.GetComponent<T>();
            if (comp != null)
                return comp;
        }
        return null;
    }

    /// <summary>
    /// Puts go and every object under it on the layer.
    /// </summary>
    public static void SetLayerRecursively(GameObject go, int layer)
    {
        if (go == null)
            return;
        go.layer = layer;
        foreach (Transform child in go.transform)
            SetLayerRecursively(child.gameObject, layer);
    }

    /// <summary>
    /// Seconds as a clock: "01:02:03" for 3723. With bHideZeroHour, a time under an hour leaves the
    /// hours out ("02:03"). A negative time counts as 0.
    /// </summary>
    public static string GetFromTimeNum(int iSeconds, bool bHideZeroHour = true)
    {
        if (iSeconds < 0)
            iSeconds = 0;
        int hour = iSeconds / 3600;
        int minute = iSeconds % 3600 / 60;
        int second = iSeconds % 60;
        if (bHideZeroHour && hour == 0)
            return string.Format("{0:D2}:{1:D2}", minute, second);
        return string.Format("{0:D2}:{1:D2}:{2:D2}", hour, minute, second);
    }

    /// <summary>
    /// Seconds in words, e.g. "1 h 2 min 3 s" for 3723 (texts TimeHour, TimeMinute, TimeSecond);
    /// parts that are 0 are left out. Without bShowSecond the seconds are rounded up into the
    /// minutes. A time of 0 (or less) gives the seconds (or minutes) part with 0.
    /// </summary>
    public static string GetChineseTime(int iSeconds, bool bShowSecond = true)
    {
        if (iSeconds < 0)
            iSeconds = 0;
        if (!bShowSecond)
            iSeconds = (iSeconds + 59) / 60 * 60;
        int hour = iSeconds / 3600;
        int minute = iSeconds % 3600 / 60;
        int second = iSeconds % 60;
        StringBuilder sb = new StringBuilder();
        if (hour > 0)
            sb.Append(string.Format(Language.Get("TimeHour"), hour));
        if (minute > 0 || (!bShowSecond && hour == 0))
        {
            if (sb.Length > 0)
                sb.Append(' ');
            sb.Append(string.Format(Language.Get("TimeMinute"), minute));
        }
        if (bShowSecond && (second > 0 || sb.Length == 0))
        {
            if (sb.Length > 0)
                sb.Append(' ');
            sb.Append(string.Format(Language.Get("TimeSecond"), second));
        }
        return sb.ToString();
    }

    /// <summary>
    /// Seconds from now to the next midnight, on the server's clock (bServerTime) or on this
    /// device's; e.g. 23:00:00 gives 3600.
    /// </summary>
    public static int GetDistanceZeroTime(bool bServerTime)
    {
        System.DateTime now = bServerTime ? CGameWorld.GetApp().GetServerTime() : System.DateTime.Now;
        return (int)(now.Date.AddDays(1) - now).TotalSeconds;
    }

    /// <summary>
    /// Puts child under parent (as AddChild does, at unit scale and unrotated) at the idx-th place
    /// of a row or column that starts at startPos, interval apart: going down in a column
    /// (bVertical), to the right in a row.
    /// </summary>
    public static void AddChild(Transform parent, Transform child, Vector3 startPos, int idx, float interval, bool bVertical)
    {
        if (child == null)
            return;
        AddChild(parent, child, true);
        Vector3 offset = bVertical ? new Vector3(0f, -interval * idx, 0f) : new Vector3(interval * idx, 0f, 0f);
        child.localPosition = startPos + offset;
    }

    /// <summary>
    /// The number of pages count entries fill at pageSize a page (13 at 6 a page gives 3); at least
    /// one page, empty.
    /// </summary>
    public static int GetMaxPage(int count, int pageSize)
    {
        if (pageSize < 1 || count < 1)
            return 1;
        return (count + pageSize - 1) / pageSize;
    }

    /// <summary>
    /// How long ago something happened, from its age in seconds: just now (under a minute), then
    /// minutes, hours, or days ago (texts TimeBeginJustNow, TimeBeginMinute, TimeBeginHour,
    /// TimeBeginDay).
    /// </summary>
    public static string GetBeginTime(int iSeconds)
    {
        if (iSeconds < 60)
            return Language.Get("TimeBeginJustNow");
        if (iSeconds < 3600)
            return string.Format(Language.Get("TimeBeginMinute"), iSeconds / 60);
        if (iSeconds < 86400)
            return string.Format(Language.Get("TimeBeginHour"), iSeconds / 3600);
        return string.Format(Language.Get("TimeBeginDay"), iSeconds / 86400);
    }

    /// <summary>
    /// The length of the text as the server counts it: one for each ASCII character, two for any
    /// other (a Chinese character), e.g. "ab" is 2 and two Chinese characters are 4.
    /// </summary>
    public static int GetServerEncodingLength(string text)
    {
        if (string.IsNullOrEmpty(text))
            return 0;
        int length = 0;
        foreach (char c in text)
            length += c < 0x80 ? 1 : 2;
        return length;
    }

    /// <summary>
    /// The apex of the isosceles triangle built on the base from-to with the apex angle (degrees),
    /// on the left of the way from "from" to "to"; e.g. (0,0)-(2,0) with 90 gives (1,1).
    /// </summary>
    public static Vector2 GetIsoscelesTriangleTopPostion(Vector2 from, Vector2 to, float apexAngle)
    {
        Vector2 mid = new Vector2((from.x + to.x) * 0.5f, (from.y + to.y) * 0.5f);
        Vector2 dir = new Vector2(to.x - from.x, to.y - from.y);
        float baseLength = Mathf.Sqrt(dir.x * dir.x + dir.y * dir.y);
        if (baseLength <= 0f)
            return mid;
        float height = baseLength * 0.5f / Mathf.Tan(apexAngle * 0.5f * Mathf.Deg2Rad);
        Vector2 normal = new Vector2(-dir.y / baseLength, dir.x / baseLength);
        return new Vector2(mid.x + normal.x * height, mid.y + normal.y * height);
    }
}
