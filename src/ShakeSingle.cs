using UnityEngine;

/// <summary>
/// Shakes its own transform for a while and puts it back. Runs on unscaled time, so it also
/// shakes while the game is paused.
/// </summary>
public class ShakeSingle : MonoBehaviour
{
    public float shakeDuration = 0.5f;
    public float shakeMagnitude = 10.0f;

    Vector3 originalPosition;
    float timeLeft;
    float currentMagnitude;
    bool isShaking;

    void Update()
    {
        if (!isShaking)
        {
            return;
        }

        timeLeft -= Time.unscaledDeltaTime;
        if (timeLeft <= 0)
        {
            transform.localPosition = originalPosition;
            isShaking = false;
            return;
        }

        transform.localPosition = originalPosition + new Vector3(
            Random.Range(-currentMagnitude, currentMagnitude),
            Random.Range(-currentMagnitude, currentMagnitude),
            0);
    }

    public void DoShake()
    {
        DoShake(shakeDuration, shakeMagnitude);
    }

    /// <summary>
    /// Offsets the local position by up to magnitude each frame for duration real seconds. A
    /// shake during a shake restarts it from the same resting position.
    /// </summary>
    public void DoShake(float duration, float magnitude)
    {
        if (!isShaking)
        {
            originalPosition = transform.localPosition;
        }
        timeLeft = duration;
        currentMagnitude = magnitude;
        isShaking = true;
    }
}
