using UnityEngine;

// Plays an sfxr sound through the AudioManager, which caches an SfxrSynth per sound and honours the volume and mute settings.
public class PlaySfxrSound : MonoBehaviour
{
    public AudioData sound;

    /// <summary>
    /// Hands the assigned AudioData to the AudioManager on every call. It takes no arguments, so it
    /// can be wired to a UI event.
    /// </summary>
    public void Play()
    {
        ApplicationManager.instance.audioManager.PlaySound(sound);
    }
}
