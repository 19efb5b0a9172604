using UnityEngine;

/// <summary>
/// The car's steering behaviour; Detection2 turns it off when the car stops for good.
/// </summary>
public class Rotation : MonoBehaviour
{
}
