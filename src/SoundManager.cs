using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the music and sound effects by clip name. The first one is kept across scene loads, like
/// the loading screen.
/// </summary>
public class SoundManager : MonoBehaviour
{
    public static SoundManager instance;

    public AudioSource bgmSource;
    public AudioSource sfxSource;
    public List<AudioClip> bgmList = new List<AudioClip>();
    public List<AudioClip> sfxList = new List<AudioClip>();

    public float fadeDuration = 1.0f;

    float bgmVolume;
    bool isFading;

    void Awake()
    {
        // The first manager survives scene loads; any later copy destroys its whole root.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(transform.root.gameObject);
            bgmVolume = bgmSource.volume;
        }
        else
        {
            Destroy(transform.root.gameObject);
        }
    }

    /// <summary>
    /// Plays the named music clip on a loop, from the start and at full volume.
    /// </summary>
    public void DoPlayBGM(string bgmName)
    {
        StopAllCoroutines();
        isFading = false;

        bgmSource.clip = GetClip(bgmList, bgmName);
        bgmSource.loop = true;
        bgmSource.volume = bgmVolume;
        bgmSource.Play();
    }

    /// <summary>
    /// Stops the music at once, or fades it out over fadeDuration real seconds when fade is set.
    /// A fade already under way is left to finish.
    /// </summary>
    public void DoStopBGM(bool fade)
    {
        if (fade)
        {
            if (!isFading)
            {
                StartCoroutine(FadeOutBGM());
            }
            return;
        }

        StopAllCoroutines();
        isFading = false;
        bgmSource.Stop();
        bgmSource.volume = bgmVolume;
    }

    IEnumerator FadeOutBGM()
    {
        isFading = true;
        float startVolume = bgmSource.volume;
        float lerp = 0;
        while (lerp < 1)
        {
            // Unscaled, so the fade also runs while the game is frozen.
            lerp = Mathf.Min(lerp + Time.unscaledDeltaTime / fadeDuration, 1);
            bgmSource.volume = Mathf.Lerp(startVolume, 0, lerp);
            yield return null;
        }
        bgmSource.Stop();
        bgmSource.volume = bgmVolume;
        isFading = false;
    }

    public void DoPlaySFX(string sfxName)
    {
        DoPlaySFX(GetClip(sfxList, sfxName));
    }

    public void DoPlaySFX(AudioClip clip)
    {
        if (clip == null)
        {
            return;
        }
        sfxSource.PlayOneShot(clip);
    }

    AudioClip GetClip(List<AudioClip> clips, string clipName)
    {
        foreach (AudioClip clip in clips)
        {
            if (clip.name == clipName)
            {
                return clip;
            }
        }
        Debug.LogWarning(name + " clip not found: " + clipName);
        return null;
    }
}
