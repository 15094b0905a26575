/*
 * Draws debug shapes in the scene. Spheres and cubes are primitive GameObjects cached under a key
 * built from an id, a gizmo type and a shape type, so repeated calls move and recolour the same
 * object. Line data is kept per key, titles are attached as children of target objects, and static
 * helpers draw lines, circles and arcs that remove themselves after a lifetime. Keys for
 * role-related gizmo types are also recorded per role id, which lets ClearByRole remove one role's
 * objects. In play mode OnDrawGizmos asks the map to draw its assist data.
 */
using UnityEngine;
using System.Collections.Generic;

public class IcDebugGizmos : MonoBehaviour
{
    /// <summary>
    /// 绘制不可行走节点
    /// </summary>
    public static Color UnwalkableNode = new Color(1f, 0.0f, 0.0f, 0.5f);
    /// <summary>
    /// 绘制可行走节点
    /// </summary>
    public static Color WalkableNode = new Color(0.5f, 0.5f, 0.5f, 0.5f);

    #region Fields

    /// <summary>
    /// 绘制AI参数
    /// </summary>
    public bool m_drawAssist = true;

    /// <summary>
    /// 绘制所有调试日志
    /// </summary>
    public bool m_drawDebug = true;

    /// <summary>
    /// 绘制技能日志
    /// </summary>
    public bool m_drawSkill = true;

    /// <summary>
    /// 绘制buf日志
    /// </summary>
    public bool m_drawBuf = true;

    /// <summary>
    /// 绘制战斗日志
    /// </summary>
    public bool m_drawFight = true;

    /// <summary>
    /// 绘制寻路
    /// </summary>
    public bool m_drawAtarPath = false;


    /// <summary>
    /// Each title created by AddTitle is added here.
    /// </summary>
    private List<Transform> m_titleTrans = new List<Transform>();

    private Material lineMaterial;
    #endregion

    #region 存储

    /// <summary>
    /// Key from GetDebugGoId mapped to its cached object; reusing the same arguments reuses the
    /// same object.
    /// </summary>
    private Dictionary<long, GameObject> m_debugGos = new Dictionary<long, GameObject>();

    /// <summary>
    /// Role id mapped to the keys created for it, used only by ClearByRole.
    /// </summary>
    private Dictionary<long, List<long>> m_roleGOs = new Dictionary<long, List<long>>();
    /// <summary>
    /// Key mapped to the latest points and colour; a new DrawLines call with the same key replaces
    /// the entry.
    /// </summary>
    private Dictionary<long, stGLline> m_lines = new Dictionary<long, stGLline>();
    #endregion

    void OnDrawGizmos()
    {
        if (!Application.isPlaying)
            return;

        // Assist drawing needs both roles and the map to exist.
        if (CGameWorld.MainRole() == null || CGameWorld.FightRole() == null) return;

        if (m_drawAssist && CGameWorld.GetMap() != null)
        {
            CGameWorld.GetMap().DrawAssist();
        }
    }

    #region Draw Shape

    /// <summary>
    /// 绘制球
    /// </summary>
    public void DrawSphere(eDebugGizmosType eType, long id, Vector3 position, float radius, Color color)
    {
        GameObject go = GetDebugGo(eType, id, eDebugGizmosGoType.sphere);
        if (go != null)
        {
            go.transform.position = position;
            // The unit primitive has a diameter of 1, so the scale is twice the radius.
            go.transform.localScale = new Vector3(radius * 2f, radius * 2f, radius * 2f);
            SetDebugGoColor(go, color);
        }
    }

    /// <summary>
    /// The title is parented to go so it follows it, then placed at go's world position plus
    /// offset.
    /// </summary>
    public void AddTitle(GameObject go, string text, Vector3 offset)
    {
        if (go == null || string.IsNullOrEmpty(text))
            return;

        GameObject titleGo = new GameObject("title");

        Transform fuqinTansform = go.transform;
        Transform childTransform = titleGo.transform;
        CUtil.AddChild(fuqinTansform, childTransform);

        titleGo.layer = go.layer;
        IcTitle icTitle = titleGo.AddComponent<IcTitle>();
        icTitle.assetPath = "ui/hudTitle.prefab";
        icTitle.text = text;

        Vector3 pos = fuqinTansform.position + offset;
        childTransform.position = pos;

        m_titleTrans.Add(childTransform);
    }



    public void AddTitle(GameObject go, string text)
    {
        if (go == null || string.IsNullOrEmpty(text))
            return;

        GameObject titleGo = new GameObject("title");

        Transform fuqinTansform = go.transform;
        Transform childTransform = titleGo.transform;
        CUtil.AddChild(fuqinTansform, childTransform);

        titleGo.layer = go.layer;
        IcTitle icTitle = titleGo.AddComponent<IcTitle>();
        icTitle.assetPath = "ui/hudTitle.prefab";
        icTitle.text = text;

        Vector3 pos = fuqinTansform.position + Vector3.up;
        // The title defaults to one unit above the pivot; with bounds of centre (0,1,0) and height
        // 2 it goes to (0, 1 + 1 + 1, 0) = (0,3,0), one unit above the top.
        Bounds bounds = CUtil.CaculateBounds(go);

        // Both centre and size must be non-zero, so an object whose bounds are centred exactly at
        // the world origin falls back to pivot plus up.
        if (bounds.center != Vector3.zero && bounds.size != Vector3.zero)
        {
            pos = bounds.center + (bounds.size.y * 0.5f + 1f) * Vector3.up;
        }

        childTransform.position = pos;

        m_titleTrans.Add(childTransform);
    }

    /// <summary>
    /// 绘制方块
    /// </summary>
    public void DrawCube(eDebugGizmosType eType, long id, Vector3 position, Vector3 size, Color color)
    {
        GameObject go = GetDebugGo(eType, id, eDebugGizmosGoType.cube);
        if (go != null)
        {
            go.transform.position = position;
            go.transform.localScale = size;
            SetDebugGoColor(go, color);
        }
    }

    /// <summary>
    /// 绘制线段
    /// </summary>
    public void DrawLines(eDebugGizmosType eType, long id, Vector3[] points, Color color)
    {
        if (points == null || points.Length < 2)
        {
            return;
        }

        // Lines create no GameObject here; only the keyed points are stored.
        long goId = GetDebugGoId(eType, id, eDebugGizmosGoType.line);
        AddLine(goId, points, color);

        // Each call appends the key again, so a role's list can hold the same key several times;
        // ClearByRole copes because removing a missing key does nothing.
        AddToRoleGo(eType, id, goId);
    }

    private void AddLine(long goId, Vector3[] points, Color color)
    {
        stGLline line = new stGLline(points, color);

        // Removing first lets Add replace an existing entry instead of throwing on a duplicate
        // key.
        m_lines.Remove(goId);
        m_lines.Add(goId, line);
    }


    /// <summary>
    /// 绘制线段，绘制出来的线段有宽度，不会像OnDrawGizmos画出的线只有1个像素的宽度
    /// </summary>
    /// <param name="points">线段经过的点</param>
    /// <param name="color">线段颜色</param>
    /// <param name="lifeTime">存在时间</param>
    public static void DrawLines(List<Vector3> points, Color color, float lifeTime)
    {
        // Each call makes a new object that IcDestroySelf removes after lifeTime, so lines are not
        // reused like the keyed shapes.
        if (points == null || points.Count < 2)
        {
            return;
        }

        GameObject go = CUtil.CreateDebugGameObject();
        go.name = string.Format("line_{0}", lifeTime);
        if (go != null)
        {
            IcDestroySelf des = go.AddComponent<IcDestroySelf>();
            des.lifeTime = lifeTime;

            LineRenderer lineRenderer = go.AddComponent<LineRenderer>();
            lineRenderer.castShadows = false;
            lineRenderer.receiveShadows = false;
            lineRenderer.material = new Material(Shader.Find("Custom/Line"));
            lineRenderer.SetWidth(0.03f, 0.03f);
            lineRenderer.useWorldSpace = true;

            lineRenderer.SetVertexCount(points.Count);

            for (int i = 0; i < points.Count; i++)
            {
                lineRenderer.SetPosition(i, points[i]);
            }

            SetDebugGoColor(go, color);
        }
    }

    /// <summary>
    /// 绘制圆
    /// </summary>
    public static void DrawCircle(Vector3 center, float radius)
    {
        // Defaults: purple, half a second, width 1.
        DrawCircle(center, radius, IcColorDB.purple, 0.5f, 1f);
    }

    public static void DrawCircle(Vector3 center, float radius, Color color, float lifeTime, float lineWidth)
    {
        // A circle of 100 points in the plane whose normal is Vector3.up.
        Vectrosity.VectorLine circle = new Vectrosity.VectorLine("line", new Vector3[100], color, null, lineWidth);
        circle.MakeCircle(center, Vector3.up, radius);
        circle.Draw3DAuto(lifeTime);
    }

    /// <summary>
    /// 绘制圆弧
    /// </summary>
    /// <param name="center">圆心</param>
    /// <param name="radius">半径</param>
    /// <param name="angle">度数</param>
    public static void DrawArc(Vector3 center, Vector3 forward, float radius, float angle)
    {
        List<Vector3> points = new List<Vector3>();
        // Turns forward by minus half the angle about Y to get the arc's start edge, so the arc is
        // centred on forward.
        Vector3 direction = Quaternion.Euler(0, -(angle / 2), 0) * forward;

        points.Add(center);
        points.Add(center + direction.normalized * radius);

        // One point per degree; a 90° arc gives centre, start edge, 90 points and centre again, 93
        // in all, closing the outline. A fractional angle such as 45.5 runs 46 steps and ends at
        // 46°.
        for (float i = 0; i < angle; i++)
        {
            Vector3 dir = Quaternion.Euler(0, i + 1, 0) * direction;
            points.Add(center + dir.normalized * radius);
        }

        points.Add(center);
        DrawLines(points, IcColorDB.purple, 1f);
    }

    #endregion

    #region Remove
    /// <summary>
    /// 清除所有标记
    /// </summary>
    public void ClearAll()
    {
        // Destroys every cached sphere, cube and line object and empties the cache.
        foreach (GameObject go in m_debugGos.Values)
        {
            CUtil.Destroy(go);
        }

        m_debugGos.Clear();
    }


    /// <summary>
    /// 移除某个角色的调试
    /// </summary>
    /// <param name="roleId"></param>
    public void ClearByRole(long roleId)
    {
        List<long> list;
        // A role with no entry leaves list null and nothing is destroyed.
        m_roleGOs.TryGetValue(roleId, out list);
        if (list != null && list.Count > 0)
        {
            foreach (long goId in list)
            {
                GameObject go = null;
                if (m_debugGos.TryGetValue(goId, out go))
                {
                    CUtil.Destroy(go);
                }

                // Keys are dropped from both maps whether or not an object was found for them.
                m_debugGos.Remove(goId);

                m_lines.Remove(goId);
            }
        }

        m_roleGOs.Remove(roleId);
    }
    #endregion

    private long GetDebugGoId(eDebugGizmosType eType, long id, eDebugGizmosGoType eGoType)
    {
        // Key = id*1000 + type*10 + shape; id 7, type 3, shape 1 gives 7031. Keys stay distinct
        // only while type*10 + shape stays below 1000 and shape below 10.
        long goId = id * 1000;
        long typeId = ((int)eType) * 10;
        long goType = (int)eGoType;
        goId = goId + typeId + goType;
        return goId;
    }

    public GameObject GetDebugGo(eDebugGizmosType eType, long id, eDebugGizmosGoType eGoType)
    {
        long goId = GetDebugGoId(eType, id, eGoType);

        GameObject go = null;
        if (!m_debugGos.TryGetValue(goId, out go))
        {
            if (eGoType == eDebugGizmosGoType.sphere)
            {
                go = CUtil.CreateSphere();
            }
            else if (eGoType == eDebugGizmosGoType.cube)
            {
                go = CUtil.CreateCube();
            }
            else
            {
                go = CUtil.CreateDebugGameObject();
            }

            if (go != null)
            {

                // The primitive's collider is removed so the debug object takes no part in physics
                // or raycasts.
                CUtil.Destroy(go.collider);
                go.name = string.Format("{0}_{1}_{2}", eGoType, eType, id);
                m_debugGos.Add(goId, go);

                AddToRoleGo(eType, id, goId);
            }
        }

        return go;
    }

    private void AddToRoleGo(eDebugGizmosType eType, long id, long goId)
    {
        // Only these five types are recorded per role; objects of other types are removed only by
        // ClearAll.
        if (eType == eDebugGizmosType.role
           || eType == eDebugGizmosType.serverRolePosition
           || eType == eDebugGizmosType.clientRolePosition
           || eType == eDebugGizmosType.sendRolePosition
           || eType == eDebugGizmosType.rolePath)
        {
            List<long> list;
            if (!m_roleGOs.TryGetValue(id, out list))
            {
                list = new List<long>();
                m_roleGOs.Add(id, list);
            }

            list.Add(goId);
        }
    }

    private static void SetDebugGoColor(GameObject go, Color color)
    {
        if (go != null)
        {
            Renderer renderer = go.GetComponent<Renderer>();
            if (renderer != null)
            {
                // Reading renderer.material gives this object its own material instance, so the
                // colour does not spread to others sharing the material.
                renderer.material.color = color;
            }
        }
    }

    public bool ShouldLogAssist()
    {
        if (m_drawAssist)
            return true;

        return false;
    }
}

/// <summary>
/// The points and colour of one keyed line stored in m_lines.
/// </summary>
struct stGLline
{
    public Color color;
    public Vector3[] points;

    public stGLline(Vector3[] p, Color c)
    {
        points = p;
        color = c;
    }
}
