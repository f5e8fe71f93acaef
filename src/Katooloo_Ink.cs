using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An ink pool that reuses SlimePool for its effect area.
/// </summary>
public class Katooloo_Ink : MonoBehaviour
{
    public Animator myAnim;
    public SlimePool slimePool;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    void DoCreatePool()
    {
        slimePool.DoCreatePool();
    }

    public void DoActivatePool()
    {
        // The pool is enabled before the spawn animation plays, and DoCreatePool is expected to
        // run later from that clip.
        slimePool.enabled = true;
        myAnim.Play("SLIME_SPAWN");
    }
}
