using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The star images under a level select icon.
/// </summary>
public class LevelSelectStars : MonoBehaviour
{
    public List<GameObject> stars = new List<GameObject>();

    public void DoShowStars(int starCount)
    {
        for (int i = 0; i < stars.Count; i++)
        {
            stars[i].SetActive(i < starCount);
        }
    }
}
