/*
 * Sends the player to challenge map 2003 when the challenge button is clicked.
 */
using UnityEngine;

public class IcActivityHuSongUI : MonoBehaviour
{
    const int MAP_TIAOZHAN_ID = 2003;
    [SerializeField]
    GameObject m_tiaoZhanButton = null;
    
	// Use this for initialization
	void Start ()
    {
        InitButton();
	}

    void InitButton()
    {
        if(m_tiaoZhanButton != null)
        {
            UIEventListener.Get(m_tiaoZhanButton).onClick = OnTriggerTiaoZhanButton;
        }
    }
	
    void OnTriggerTiaoZhanButton(GameObject go)
    {
        // Online play asks the server to change map; offline, the scene manager loads the map
        // locally.
        if (CGameWorld.IsGameOnline())
        {
            CGameWorld.GetSceneManager().ChangeToMapServer(MAP_TIAOZHAN_ID);
           
        }
        else
            CGameWorld.GetSceneManager().ChangeToMap(MAP_TIAOZHAN_ID, false, false);
    }
}
