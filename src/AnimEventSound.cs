using UnityEngine;

/// <summary>
/// Plays a sound from an animation event or a script, through SoundManager.
/// </summary>
public class AnimEventSound : MonoBehaviour
{
    public AudioClip sound1;

    public void PlaySound1()
    {
        SoundManager.instance.DoPlaySFX(sound1);
    }
}
