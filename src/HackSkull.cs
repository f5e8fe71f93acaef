using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A clickable skull in the hack mini-game that reports its death to the sabotage.
/// </summary>
public class HackSkull : MonoBehaviour
{
    Animator myAnim;

    [HideInInspector]
    public SabotageHackSkulls sabo;

    public int health = 1;

    // Use this for initialization
    void Awake()
    {
        myAnim = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
    }

    void OnMouseDown()
    {
        health -= 1;

        // Only the click that brings health to zero reports the skull; later clicks on the dying
        // skull do not.
        if (health == 0)
        {
            DoDestroy();
        }
    }

    /// <summary>
    /// Has no callers in this code. Its name suggests an animation event at the end of the destroy
    /// clip.
    /// </summary>
    void OnDestroyed()
    {
        Destroy(gameObject);
    }

    public void DoDestroy()
    {
        myAnim.SetBool("destroy", true);
        sabo.OnSkullDestroyed(GetComponent<BoxCollider2D>());
    }
}
