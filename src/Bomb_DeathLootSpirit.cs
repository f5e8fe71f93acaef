using UnityEngine;

/// <summary>
/// The last level's bomb. It explodes like Bomb.
/// </summary>
public class Bomb_DeathLootSpirit : Bomb
{
}
