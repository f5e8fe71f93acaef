/*
 * A closing cutscene driven by its own Animator. DoShowAutoScroll shows a scrolling text and
 * pauses the Animator. The AutoScrollLongText end event, subscribed in Start, hides the text and
 * resumes the Animator. OnEndCutscene ends the demo through BonusManager and hides the cutscene.
 */
using UnityEngine;
using UnityEngine.UI;

public class Cutscene_DD_End : MonoBehaviour
{
    public GameObject background;

    public GameObject textPanel;
    public GameObject autoText;

    public GameObject black;

    // Use this for initialization
    void Start ()
    {
        var script = autoText.GetComponentInChildren<AutoScrollLongText>(true);
        // The search includes inactive children, so the handler is subscribed while the scrolling
        // text is still hidden.
        script.onEndAnimation += OnEndAutoScroll;
    }
    
    // Update is called once per frame
    void Update ()
    {		
	}

    void DoShowBackground()
    {
        background.gameObject.SetActive(true);
    }

    public void DoShowAutoScroll()
    {
        autoText.gameObject.SetActive(true);
        // Pausing the Animator holds the cutscene's timeline until the scroll's end event enables
        // it again.
        GetComponent<Animator>().enabled = false;
    }

    void OnEndAutoScroll()
    {
        autoText.gameObject.SetActive(false);
        GetComponent<Animator>().enabled = true;
    }

    void OnEndCutscene()
    {
        BonusManager.instance.DoEndDemo();

        gameObject.SetActive(false);
    }
}
