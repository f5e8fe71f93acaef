using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The level's HUD sequences: monster intro, countdown, and the win and lose panels. The intro
/// and countdown call back when their clip ends, through AnimationTasks.
/// </summary>
public class HUDAnimations : MonoBehaviour
{
    public Animator Countdown;
    public Animator monsterIntro;
    public Text monsterIntroName;
    public GameObject winPanel;
    public GameObject bossWinPanel;
    public GameObject losePanel;

    /// <summary>
    /// Plays the countdown; onComplete runs when it ends. LevelManager.Begin hides it.
    /// </summary>
    public void PlayCountDown(AnimationCallback onComplete)
    {
        Countdown.gameObject.SetActive(true);
        Countdown.Play("COUNTDOWN", -1, 0);
        AnimationTasks.AddTask(Countdown, onComplete);
    }

    /// <summary>
    /// Shows the monster's name and plays the intro; when it ends the intro is hidden and
    /// onComplete runs.
    /// </summary>
    public void PlayMonsterIntro(string monsterName, AnimationCallback onComplete)
    {
        monsterIntroName.text = monsterName;
        monsterIntro.gameObject.SetActive(true);
        monsterIntro.Play("MONSTER_INTRO", -1, 0);
        AnimationTasks.AddTask(monsterIntro, delegate ()
        {
            monsterIntro.gameObject.SetActive(false);
            onComplete();
        });
    }

    public void PlayWin(bool isBoss)
    {
        if (isBoss)
        {
            bossWinPanel.SetActive(true);
        }
        else
        {
            winPanel.SetActive(true);
        }
    }

    public void PlayLose()
    {
        losePanel.SetActive(true);
    }
}
