using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Moves from a start point to its target (the gold bar), then calls back and goes.
/// </summary>
public class LerpToTransform2D : MonoBehaviour
{
    public Transform target;
    public float duration = 0.5f;

    Vector3 startPosition;
    UnityAction arriveAction;
    float lerp;
    bool isLerping;

    void Update()
    {
        if (isLerping)
        {
            // Scaled time, so a coin picked at the win waits out the victory freeze.
            lerp += Time.deltaTime / duration;
            lerp = Mathf.Min(lerp, 1);
            transform.position = Vector3.Lerp(startPosition, target.position, lerp);
            if (lerp >= 1)
            {
                isLerping = false;
                arriveAction();
                Destroy(gameObject);
            }
        }
    }

    public void DoLerpToTarget(Vector3 start, UnityAction onArrive)
    {
        startPosition = start;
        transform.position = start;
        arriveAction = onArrive;
        lerp = 0;
        isLerping = true;
    }
}
