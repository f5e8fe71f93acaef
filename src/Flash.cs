using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Flashes a full-screen image, on unscaled time.
/// </summary>
public class Flash : MonoBehaviour
{
    public static Flash instance;

    public Image image;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Raises the image's alpha to alpha over fadeIn seconds, then lowers it to 0 over fadeOut.
    /// </summary>
    public void DoFlash(float alpha, float fadeIn, float fadeOut)
    {
        StopAllCoroutines();
        StartCoroutine(FlashRoutine(alpha, fadeIn, fadeOut));
    }

    IEnumerator FlashRoutine(float alpha, float fadeIn, float fadeOut)
    {
        float startAlpha = image.color.a;
        float lerp = 0;
        while (lerp < 1)
        {
            lerp = Mathf.Min(lerp + Time.unscaledDeltaTime / fadeIn, 1);
            SetAlpha(Mathf.Lerp(startAlpha, alpha, lerp));
            yield return null;
        }

        lerp = 0;
        while (lerp < 1)
        {
            lerp = Mathf.Min(lerp + Time.unscaledDeltaTime / fadeOut, 1);
            SetAlpha(Mathf.Lerp(alpha, 0, lerp));
            yield return null;
        }
    }

    void SetAlpha(float alpha)
    {
        Color colour = image.color;
        colour.a = alpha;
        image.color = colour;
    }
}
