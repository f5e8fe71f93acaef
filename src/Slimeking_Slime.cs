/*
 * Links a slime's animator to its bomb and its pool. DoActivateBomb hands the boss event to the
 * SlimeBomb, enables it and plays the bubble clip. DoActivatePool enables the pool and plays the
 * spawn clip, and DoCreatePool forwards to the pool.
 */
using UnityEngine;

public class Slimeking_Slime : MonoBehaviour {
    public Animator myAnim;
    public SlimeBomb slimeBomb;
    public SlimePool slimePool;

    void Start() {
        
    }

    void Update() {
        
    }

    void DoCreatePool() {
        slimePool.DoCreatePool();
    }

    public void DoActivateBomb(BossEventSlimeKing bossEvent) {
        slimeBomb.bossEvent = bossEvent;
        slimeBomb.enabled = true;
        myAnim.Play("SLIME_BUBBLE");
    }

    public void DoActivatePool(BossEventSlimeKing bossEvent) {
        slimePool.enabled = true;
        myAnim.Play("SLIME_SPAWN");
    }
}
