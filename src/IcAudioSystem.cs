using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The volume (0 to 1) and mute of each sound channel, read from PlayerPrefs when first used
/// ("musicVolume", the music slider, of which the music plays a fifth; "effectVolume" for the fight
/// and screen sounds; "musicMute" and "effectMute", 1 for muted) and saved back by the settings
/// windows. IcCommonUIManager plays the screens' sounds at these volumes.
/// </summary>
public class IcAudioSystem
{
    private static IcAudioSystem s_instance;

    private Dictionary<eAudioType, float> m_volumes = new Dictionary<eAudioType, float>();
    private Dictionary<eAudioType, bool> m_mutes = new Dictionary<eAudioType, bool>();

    public static IcAudioSystem Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new IcAudioSystem();
            }
            return s_instance;
        }
    }

    private IcAudioSystem()
    {
        float effect = PlayerPrefs.GetFloat("effectVolume", 1f);
        bool effectMute = PlayerPrefs.GetInt("effectMute", 0) != 0;
        m_volumes[eAudioType.Music] = PlayerPrefs.GetFloat("musicVolume", 1f) * 0.2f;
        m_volumes[eAudioType.SoundEffect] = effect;
        m_volumes[eAudioType.SoundUI] = effect;
        m_mutes[eAudioType.Music] = PlayerPrefs.GetInt("musicMute", 0) != 0;
        m_mutes[eAudioType.SoundEffect] = effectMute;
        m_mutes[eAudioType.SoundUI] = effectMute;
    }

    public void SetVolume(eAudioType type, float volume)
    {
        m_volumes[type] = Mathf.Clamp01(volume);
    }

    public float GetVolume(eAudioType type)
    {
        float volume;
        return m_volumes.TryGetValue(type, out volume) ? volume : 1f;
    }

    public void SetMute(eAudioType type, bool bMute)
    {
        m_mutes[type] = bMute;
    }

    public bool GetMute(eAudioType type)
    {
        bool bMute;
        return m_mutes.TryGetValue(type, out bMute) && bMute;
    }
}
