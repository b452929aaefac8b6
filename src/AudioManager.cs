using UnityEngine;

/// <summary>
/// Plays clip number index of clips: 10 button, 11 shrink, 12 cannot shrink, 13 level cleared.
/// </summary>
public class AudioManager : MonoSingleton<AudioManager>
{
    public AudioSource source;
    public AudioClip[] clips;

    public void PlaySound(int index)
    {
        source.clip = clips[index];
        source.Play();
    }
}
