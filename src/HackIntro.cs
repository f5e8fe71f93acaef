using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// Intro panel for the hack. It hands over to the skull phase when its intro ends.
/// </summary>
public class HackIntro : MonoBehaviour
{
    
    [HideInInspector]
    public BossEventJANE bossEvent;    

    // Use this for initialization
    void Start()
    {        
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Has no callers in this code. Its name suggests an animation event on the intro clip.
    /// </summary>
    void OnIntroEnd()
    {
        bossEvent.DoEndHackIntro();
    }
}
