using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The monster names in monsterpedia order. Its content is read from MonsterData.json.
/// </summary>
public class MonsterData : ScriptableObject
{
    public List<string> monsterNames = new List<string>();

    /// <summary>
    /// Returns the name's index in the list, or -1 when it is not there.
    /// </summary>
    public int DoGetMonsterIndex(string monsterName)
    {
        return monsterNames.IndexOf(monsterName);
    }
}
