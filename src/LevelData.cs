using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The list of levels, indexed world * 10 + level. Its content is read from LevelData.json.
/// </summary>
public class LevelData : ScriptableObject
{
    public List<Level> levels = new List<Level>();

    /// <summary>
    /// Returns the list's own entry, not a copy, so changes made during play stay in it.
    /// </summary>
    public Level DoGetLevelData(int index)
    {
        return levels[index];
    }
}
