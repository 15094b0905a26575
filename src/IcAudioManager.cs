/*
 * Empty MonoBehaviour: its Start and Update hooks do nothing.
 */
using UnityEngine;

public class IcAudioManager : MonoBehaviour
{

    #region Unity Functions

    void Start()
    {

    }

    void Update()
    {
    }
    #endregion

}
