using UnityEngine;

/// <summary>
/// The camera's shake, reachable from anywhere.
/// </summary>
public class Shake : ShakeSingle
{
    public static Shake instance;

    void Awake()
    {
        instance = this;
    }
}
