/// <summary>
/// The channel a SoundPlayer plays on. SFX is the sound-effects channel, the same as Sound.
/// </summary>
public enum SoundChannel
{
    Music,
    Sound,
    SFX = Sound
}
