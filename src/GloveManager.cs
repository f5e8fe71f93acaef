using UnityEngine;

/// <summary>
/// The worn glove's effects, read by coins and tap effects.
/// </summary>
public class GloveManager : MonoBehaviour
{
    public static GloveManager instance;

    public int lootMultiplier = 1;
    public bool ignoreHeat;
    public bool ignoreRad;
    public bool ignoreForce;

    void Awake()
    {
        instance = this;
    }
}
