/*
 * Scrolls the attached UITexture sideways each frame by setting its UV offset to speed multiplied
 * by elapsed game time.
 */
using UnityEngine;

public class IcScrollingBg : MonoBehaviour
{

    UITexture m_texture;
    public float m_speed = 0.02F;
    void Start()
    {
        m_texture = GetComponent<UITexture>();
    }

    void Update()
    {
        float offset = m_speed * Time.time;
        m_texture.uvRect = new Rect(offset, 0, 1, 1);
    }
}
