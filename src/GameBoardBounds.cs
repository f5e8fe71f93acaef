using UnityEngine;

/// <summary>
/// The board (tagged "terrain") that loot lands on; its BoxCollider marks the area.
/// </summary>
public class GameBoardBounds : MonoBehaviour
{
    public static GameBoardBounds instance;

    BoxCollider box;

    void Awake()
    {
        instance = this;
        box = GetComponent<BoxCollider>();
    }

    /// <summary>
    /// A random point inside the collider's box: position + center, plus or minus half the size.
    /// </summary>
    public Vector3 GetRandomPosition()
    {
        Vector3 center = transform.position + box.center;
        Vector3 half = box.size / 2;
        return new Vector3(
            Random.Range(center.x - half.x, center.x + half.x),
            Random.Range(center.y - half.y, center.y + half.y),
            Random.Range(center.z - half.z, center.z + half.z));
    }
}
