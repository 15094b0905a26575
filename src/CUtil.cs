using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// Helpers shared by the game's scripts: building and clearing object trees, and small string tools.
/// </summary>
public static class CUtil
{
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
}
