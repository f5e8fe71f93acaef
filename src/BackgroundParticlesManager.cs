using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds one background particle set per world, each named after that world's music.
/// </summary>
public class BackgroundParticlesManager : MonoBehaviour
{
    public static BackgroundParticlesManager instance;

    public List<GameObject> particleSets = new List<GameObject>();

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Shows the set whose name equals bgmName and hides the others.
    /// </summary>
    public void DoActivateParticles(string bgmName)
    {
        foreach (GameObject particleSet in particleSets)
        {
            particleSet.SetActive(particleSet.name == bgmName);
        }
    }
}
