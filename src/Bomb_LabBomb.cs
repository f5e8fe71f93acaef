using UnityEngine;

/// <summary>
/// The lab world's bomb. It explodes like Bomb.
/// </summary>
public class Bomb_LabBomb : Bomb
{
}
