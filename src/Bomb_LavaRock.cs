using UnityEngine;

/// <summary>
/// The volcano world's bomb. It explodes like Bomb.
/// </summary>
public class Bomb_LavaRock : Bomb
{
}
