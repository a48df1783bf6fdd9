using UnityEngine;

/// <summary>
/// Marks a color or goal tile for the TileManager.
/// </summary>
public class TileBase : MonoBehaviour
{
}
