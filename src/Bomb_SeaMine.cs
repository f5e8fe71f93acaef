using UnityEngine;

/// <summary>
/// The sea world's bomb. It explodes like Bomb.
/// </summary>
public class Bomb_SeaMine : Bomb
{
}
