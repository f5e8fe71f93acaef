using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Scrolls a long text up and raises onEndAnimation once it has passed endY. Real time is used, as
/// the cutscene's animator is paused while it runs.
/// </summary>
public class AutoScrollLongText : MonoBehaviour
{
    public UnityAction onEndAnimation;

    public float speed = 50.0f;
    public float endY = 1000.0f;

    Vector3 startPosition;
    bool isEnded;

    void Awake()
    {
        startPosition = transform.localPosition;
    }

    /// <summary>
    /// Starts again from the top each time it is shown.
    /// </summary>
    void OnEnable()
    {
        transform.localPosition = startPosition;
        isEnded = false;
    }

    void Update()
    {
        if (isEnded)
        {
            return;
        }

        transform.localPosition += new Vector3(0, speed * Time.unscaledDeltaTime, 0);
        if (transform.localPosition.y >= endY)
        {
            isEnded = true;
            if (onEndAnimation != null)
            {
                onEndAnimation();
            }
        }
    }
}
