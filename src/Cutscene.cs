/*
 * Shows a list of dialogue lines one at a time with a typewriter effect. DoShowNextDialogue pauses
 * the game by setting the time scale to 0 and freezing the optional animator, then moves to the
 * next line. Update types that line using unscaled time. DoClickNext first completes the line,
 * then on a second call clears it and resumes time and the animator.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// One dialogue line plus the optional expression sprite shown beside it.
/// </summary>
[System.Serializable]
public class CutsceneInfo
{
    public string dialogue;
    public Sprite expression;
}

public class Cutscene : MonoBehaviour
{
    [Header("Optional")]
    public Image sprite;
    public Animator myAnim;

    [Header("Mandatory")]
    public bool autoStartDialogue;
    public List<CutsceneInfo> cutsceneInfo = new List<CutsceneInfo>();
    public int currentDialogueIndex = -1;
    public Text text;

    private int currentCharLength;
    private bool isAnimatingText;    
    private float letterTimer;
    public float letterDuration = 0.1f;

    // Use this for initialization
    void Start ()
    {
        if(autoStartDialogue)
        {
            DoShowNextDialogue();            
        }		
	}	
	
	// Update is called once per frame
	void Update ()
    {
        if (isAnimatingText)
        {
            // Unscaled time is needed because DoShowNextDialogue sets the time scale to 0.
            letterTimer += Time.unscaledDeltaTime;
            if (letterTimer >= letterDuration)
            {
                letterTimer = 0f;
                currentCharLength++;
                // One more character appears each letterDuration; a 20-letter line at the default
                // 0.1 seconds is complete after 2 seconds.
                text.text = cutsceneInfo[currentDialogueIndex].dialogue.Substring(0, currentCharLength);
                if (currentCharLength >= cutsceneInfo[currentDialogueIndex].dialogue.Length)
                {
                    isAnimatingText = false;                    
                }
            }
        }		
	}

    public void DoShowNextDialogue()
    {
        // Past the last line this does nothing, so the game stays paused until DoClickNext resumes
        // it.
        if (cutsceneInfo.Count > 0 && currentDialogueIndex + 1 < cutsceneInfo.Count)
        {
            Time.timeScale = 0f;
            if (myAnim)
            {
                myAnim.enabled = false;
            }

            currentDialogueIndex++;
            text.text = string.Empty;

            letterTimer = 0;

            if (sprite)
            {
                sprite.sprite = cutsceneInfo[currentDialogueIndex].expression;
            }            

            isAnimatingText = true;
        }            
    }

    public void DoClickNext()
    {
        // currentCharLength is reset only in the branch below, so that branch must run before the
        // next DoShowNextDialogue, or typing resumes from the old length.
        if(isAnimatingText && currentCharLength < cutsceneInfo[currentDialogueIndex].dialogue.Length)
        {
            text.text = cutsceneInfo[currentDialogueIndex].dialogue;
            isAnimatingText = false;            
        }
        else
        {
            currentCharLength = 0;
            text.text = string.Empty;
            Time.timeScale = 1f;
            if (myAnim)
            {
                myAnim.enabled = true;
            }            
        }
    }

    public void DoShake()
    {
        Shake.instance.DoShake();
    }
}
