/// <summary>
/// The channel a sound plays on, with its own volume and mute (IcAudioSystem): the music, the
/// sounds of the fights, the sounds of the screens.
/// </summary>
public enum eAudioType
{
    Music,
    SoundEffect,
    SoundUI,
}
