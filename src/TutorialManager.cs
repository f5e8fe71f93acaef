/*
 * Shows one named tutorial panel at a time over a stretched background, pausing scaled time and
 * blocking user input while it is visible. Requests that arrive while a tutorial is showing are
 * queued, and DoDeactivate works through that queue in order before restoring time and input.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialManager : MonoBehaviour {

    /// <summary>
    /// Assigned in Awake; a later TutorialManager waking would replace it.
    /// </summary>
    public static TutorialManager instance;

    public GameObject background;
    [HideInInspector]
    public bool isActive;

    public List<Tutorial> tutorialList = new List<Tutorial>();

    /// <summary>
    /// Duplicate names are kept and shown again.
    /// </summary>
    List<string> tutorialQueue = new List<string>();

    Animator myAnim;

    void Awake () {
        instance = this;
        myAnim = GetComponent<Animator>();
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Q uses the first list entry, so tutorialList must not be empty then.
    /// </summary>
    void Test () {
        if (Input.GetKeyDown(KeyCode.Z))
            DoActivate("coin");

        if (Input.GetKeyDown(KeyCode.X))
            DoActivate("fakecoin");

        if (Input.GetKeyDown(KeyCode.C))
            DoActivate("bomb");

        if (Input.GetKeyDown(KeyCode.V))
            DoActivate("chest");

        if (Input.GetKeyDown(KeyCode.B))
            DoActivate("stars");

        if(Input.GetKeyDown(KeyCode.Q))
            DoActivate(tutorialList[0].tutorialName);
    }

    public void DoActivate(string targetName) {
        Debug.Log(name + " DoActivate = " + targetName);
        if(isActive) {
            tutorialQueue.Add (targetName);
            return;   
        } 
        
        foreach(Tutorial tutorial in tutorialList) {
            // Names match ignoring case and spaces: "Fake Coin" and "fakecoin" both become
            // "fakecoin". Only the first match is shown.
            if(tutorial.tutorialName.ToLower().Replace(" ", string.Empty) == targetName.ToLower().Replace(" ", string.Empty)) {
                // Moving this panel to the last sibling makes it draw above its siblings.
                if(transform.parent)
                    transform.SetSiblingIndex(transform.parent.childCount - 1);

                background.SetActive(true);
                background.transform.SetParent(transform.parent);
                // Placing the background one index below this panel draws it behind the tutorial
                // but above the other siblings.
                background.transform.SetSiblingIndex(transform.GetSiblingIndex() - 1);
                background.transform.localScale = Vector3.one;
                // Zero offsets stretch the background to fill its new parent.
                background.GetComponent<RectTransform>().offsetMin = Vector2.zero;
                background.GetComponent<RectTransform>().offsetMax = Vector2.zero;

                tutorial.tutorialObject.SetActive(true);
                myAnim.SetBool("show", true);
                Time.timeScale = 0;
                UserInputManager.instance.canInput = false;
                isActive = true;
                return;
            }
        }
        // An unmatched name leaves isActive false, so time and input stay unchanged.
        Debug.Log(name + " targetName not found: " + targetName);
    }

    /// <summary>
    /// canInputOnClick is applied only once the queue is empty.
    /// </summary>
    public void DoDeactivate(bool canInputOnClick = true) {
        background.SetActive(false);
        myAnim.SetBool("show", false);
        // Every tutorial object is hidden, not just the one shown.
        foreach (Tutorial tutorial in tutorialList)
            tutorial.tutorialObject.SetActive(false);
        isActive = false;

        if (tutorialQueue.Count == 0) {
            Time.timeScale = 1f;
            UserInputManager.instance.canInput = canInputOnClick;
        }
        else { //has more tutorials on queue
            string targetToActivate = tutorialQueue[0];
            tutorialQueue.RemoveAt(0);
            DoActivate(targetToActivate);
            // A queued name that matches nothing moves on to the next, or resumes play.
            if (!isActive)
                DoDeactivate(canInputOnClick);
        }
    }

    /// <summary>
    /// Unlike DoActivate, spaces are not ignored here; null is returned when nothing matches.
    /// </summary>
    public Tutorial DoGetTutorialByName(string targetTutorialName) {
        foreach (Tutorial tutorial in tutorialList) {
            if (tutorial.tutorialName.ToLower() == targetTutorialName.ToLower())
                return tutorial;
        }
        return null;
    }
}
