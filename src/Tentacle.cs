/*
 * Shows or hides a tentacle through the animator's show flag, and shakes the screen through
 * Shake.instance when it is shown. DoDeactivate simply clears the flag via OnDeactivated. Test
 * maps the Z and X keys to show and hide.
 */
using UnityEngine;

public class Tentacle : MonoBehaviour {
    private Animator myAnimator;

    void Start() {
        myAnimator = GetComponent<Animator>();
    }

    void Update() {
        
    }

    void Test() {
        if (Input.GetKeyDown(KeyCode.Z)) {
            DoActivate();
        }
        if (Input.GetKeyDown(KeyCode.X)) {
            DoDeactivate();
        }
    }

    void OnActivated() {
        Shake.instance.DoShake(1, 25);
    }

    void OnDeactivated() {
        myAnimator.SetBool("show", false);
    }

    public void DoActivate() {
        myAnimator.SetBool("show", true);
        Shake.instance.DoShake(1, 25);
    }
    public void DoDeactivate() {
        OnDeactivated();
    }
}
