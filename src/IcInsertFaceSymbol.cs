using UnityEngine;

/// <summary>
/// Put on each face icon of the fight chat: a click adds the face's code to the chat input, "#f"
/// and the two digits after the 'f' of the icon's name (icon "face_f07" gives "#f07"), the form of
/// the chat's other rich text codes ("#c02", "#u02").
/// </summary>
public class IcInsertFaceSymbol : MonoBehaviour
{
    void OnClick()
    {
        // The fight UI that made the icons is one of its parents.
        IcFightUIManager fightUI = null;
        for (Transform t = transform.parent; t != null && fightUI == null; t = t.parent)
        {
            fightUI = t.GetComponent<IcFightUIManager>();
        }
        if (fightUI == null || fightUI._input == null)
        {
            return;
        }
        int index = name.IndexOf('f');
        if (index < 0 || index + 3 > name.Length)
        {
            return;
        }
        fightUI._input.text = fightUI._input.text + "#f" + name.Substring(index + 1, 2);
    }
}
