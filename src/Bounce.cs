/*
 * Plays a one-shot scale pulse on the root transform, using the scale captured at Start as the
 * reference. DoActivate aims at 1.2 times that scale and resets progress, and Update grows toward
 * it over bounceDuration. Update then retargets 0.8 times the start scale and runs progress back
 * down to zero. The aaa flag marks the growing phase.
 */
using UnityEngine;

public class Bounce : MonoBehaviour {
    public enum BounceType { ThreeD, TwoD }
    public BounceType bounceType;
    public float bounceDuration = 0.4f;

    private Vector3 startScale;
    private Vector3 targetScale;
    private float lerp;

    private bool isActivated;
    private bool aaa;

    void Start() {
        // Captured once, so every later pulse is sized from this scale and not from the scale the
        // previous pulse left behind.
        startScale = transform.root.localScale;
    }

    void Update() {
        if (isActivated == true) {
            if (aaa == true) {
                // With bounceDuration 0.4 and 0.02 s frames, lerp rises by 0.05 a frame, so this
                // phase takes about 20 frames.
                lerp += Time.deltaTime/ bounceDuration;
                transform.root.localScale = Vector3.Lerp(startScale, targetScale, lerp);
                if (lerp >= 1) {
                    targetScale = startScale * 0.8f;
                    aaa = false;
                }
            }
            else {
                lerp -= Time.deltaTime/ bounceDuration;
                transform.root.localScale = Vector3.Lerp(targetScale, transform.root.localScale, lerp);
                if (lerp <= 0) {
                    isActivated = false;
                }
            }
        }
    }

    public void DoActivate() {
        targetScale = startScale * 1.2f;
        lerp = 0;
        aaa = true;
        isActivated = true;
    }
}
