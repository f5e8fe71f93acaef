/*
 * A tappable slime bubble with a countdown. Start reads its lifetime from the parent Animator as
 * the bubble clip's length minus one second, and its burst time from the destroy clip. Tapping
 * away its health bursts it harmlessly; if the timer runs out first, it calls
 * bossEvent.DoActivateSabo and then bursts. Either way the root object is destroyed once the
 * destroy clip's length has passed.
 */
using UnityEngine;

public class SlimeBomb : MonoBehaviour {
    [HideInInspector]
    public BossEventSlimeKing bossEvent;

    private float timer;
    private float lifeTime;
    private float destroyTime;

    public int health = 20;

    private bool isExploded;

    private Bounce myBounce;
    private BounceColour myBounceColour;
    private Animator myAnim;

    void Awake() {
        myBounce = GetComponentInParent<Bounce>();
        myBounceColour = GetComponentInParent<BounceColour>();
        myAnim = GetComponentInParent<Animator>();
    }

    void Start() {
        AnimationClip[] clips = myAnim.runtimeAnimatorController.animationClips;
        foreach (AnimationClip clip in clips) {
            switch (clip.name.ToLower()) {
                case "slime_bubble":
                    // A 3-second bubble clip gives 2 seconds of life. If no clip name matches,
                    // lifeTime stays 0 and the bomb bursts on its first enabled Update.
                    lifeTime = clip.length - 1;
                    break;
                case "slime_bubble_destroy":
                    destroyTime = clip.length;
                    break;
            }
        }
        if (PlayerPrefs.GetInt("tutorialslime") == 0) {
            PlayerPrefs.SetInt("tutorialslime", 1);
            TutorialManager.instance.DoActivate("slime");
        }
    }

    void Update() {
        if (isExploded == false) {
            timer += Time.deltaTime;
            if (timer >= lifeTime) {
                ExplodeBad();
            }
        }
    }

    void OnMouseDown() {
        // Taps are ignored while input is blocked or while this component is disabled.
        if (UserInputManager.instance.canInput == false) {
            return;
        }
        if (enabled == false) {
            return;
        }
        health--;
        if (health <= 0) {
            Explode();
        }
        else {
            SoundManager.instance.DoPlaySFX("hit");
            if (myBounce) {
                myBounce.DoActivate();
            }
            if (myBounceColour) {
                myBounceColour.DoActivate();
            }
        }
    }

    void Explode() {
        // Setting isExploded stops the countdown, so a bomb burst by taps can never also trigger
        // the sabotage. The disabled collider blocks further taps.
        isExploded = true;
        GetComponent<Collider>().enabled = false;
        SoundManager.instance.DoPlaySFX("burst");
        myAnim.Play("SLIME_BUBBLE_DESTROY", -1, 0);
        Destroy(transform.root.gameObject, destroyTime);
    }

    void ExplodeBad() {
        bossEvent.DoActivateSabo();
        Explode();
    }
}
