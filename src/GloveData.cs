using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The glove names; index n is saved as "glove" + n. Index 0 is the starting glove, 1 to 4 the
/// bosses' and Count - 2 the last level's. Its content is read from GloveData.json.
/// </summary>
public class GloveData : ScriptableObject
{
    public List<string> gloves = new List<string>();
}
