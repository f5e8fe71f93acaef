/*
 * A clickable sigil in the ritual. Pressing it plays a charge sound, starts the hold animation and
 * adds one to SabotageRitual's hold count, and releasing it takes that one back. The isDown flag
 * keeps repeated presses or releases from counting twice.
 */
using UnityEngine;
using UnityEngine.Events;

public class RitualSigil : MonoBehaviour, Clickable3D
{
    Animator myAnim;

    [HideInInspector]
    public SabotageRitual sabo;

    public AudioClip sigilSpawnSFX;
    public AudioClip sigilChargeSFX;
    bool isDown;

    // Use this for initialization
    void Awake()
    {
        myAnim = GetComponent<Animator>();
    }

    void Start()
    {
        SoundManager.instance.DoPlaySFX(sigilSpawnSFX);
    }

    // Update is called once per frame
    void Update()
    {
    }

    public bool DoMouseDown()
    {
        if (isDown)
        {
            return false;
        }

        SoundManager.instance.DoPlaySFX(sigilChargeSFX);
        myAnim.SetBool("hold", true);
        sabo.DoAddSigilHoldCounter(1);
        isDown = true;
        return true;
    }

    public bool DoHold()
    {
        return true;
    }

    public bool DoMouseUp()
    {
        if (!isDown)
        {
            return false;
        }

        myAnim.SetBool("hold", false);
        sabo.DoAddSigilHoldCounter(-1);
        isDown = false;
        return true;
    }

    public void DoDestroy()
    {
        // Only starts the destroy animation; OnDestroyed removes the object.
        myAnim.SetBool("destroy", true);
    }

    void OnDestroyed()
    {
        Destroy(gameObject);
    }
}
