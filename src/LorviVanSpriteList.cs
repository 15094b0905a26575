using UnityEngine;

/// <summary>
/// A number drawn with one sprite a digit (damage numbers): setting text lays the digits out as
/// sprites named prefix + character, side by side.
/// </summary>
public class LorviVanSpriteList : MonoBehaviour
{
    public UIAtlas m_atlas = null;
    public string m_prefix = "num_";
    public float m_space = 20f;

    private string m_text = string.Empty;

    public string text
    {
        get { return m_text; }
        set
        {
            m_text = value ?? string.Empty;
            CUtil.DeleteAllChildren(gameObject);
            for (int i = 0; i < m_text.Length; ++i)
            {
                GameObject digit = CUtil.AddChild(gameObject);
                digit.name = m_text[i].ToString();
                UISprite sprite = digit.AddComponent<UISprite>();
                sprite.atlas = m_atlas;
                sprite.spriteName = m_prefix + m_text[i];
                digit.transform.localPosition = new Vector3(m_space * (i - (m_text.Length - 1) * 0.5f), 0f, 0f);
            }
        }
    }
}
