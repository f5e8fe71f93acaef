/*
 * Activates this object and restarts the TENTACLESEQUENCE clip from its first frame, with a screen
 * shake. If no Animator is assigned, Start uses the one on this object.
 */
using UnityEngine;

public class TentacleSmash : MonoBehaviour {
    public Animator myAnimator;

    void Start() {
        if (!myAnimator) {
            myAnimator = GetComponent<Animator>();
        }
    }

    void Update() {
        
    }

    void Test() {
        if (Input.GetKeyDown(KeyCode.Z)) {
            DoActivate();
        }
    }

    public void DoActivate() {
        gameObject.SetActive(true);
        myAnimator.Play("TENTACLESEQUENCE", -1, 0);
        Shake.instance.DoShake(4, 10);
    }
}
