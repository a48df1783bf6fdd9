using UnityEngine;

/// <summary>
/// Sits on the level's "InputManager" object.
/// </summary>
public class MovementManager : MonoBehaviour
{
}
