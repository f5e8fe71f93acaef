using UnityEngine;

/// <summary>
/// The monster's body; plays its animation states on request.
/// </summary>
public class MonsterAnimation : MonoBehaviour
{
    /// <summary>
    /// Plays the state from its start, e.g. "MONSTER_COINS" when loot is thrown.
    /// </summary>
    public void DoPlayAnimation(string state)
    {
        GetComponent<Animator>().Play(state, -1, 0);
    }
}
