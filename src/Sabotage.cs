using UnityEngine;

/// <summary>
/// Base of the sabotage panels that LevelManager shows and hides. The subclasses' OnActivated and
/// OnDeactivated are animation events of the show and hide clips.
/// </summary>
public class Sabotage : MonoBehaviour
{
    public enum SabotageType { Wheel, Ritual, HackSkulls, SlimeBomb }
    public SabotageType saboType;

    protected Animator myAnimator;

    void Awake()
    {
        myAnimator = GetComponent<Animator>();
    }

    public void DoActivate()
    {
        gameObject.SetActive(true);
        myAnimator.SetBool("show", true);
    }

    public virtual void DoDeactivate()
    {
        myAnimator.SetBool("show", false);
    }
}
