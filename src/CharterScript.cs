using UnityEngine;

/// <summary>
/// A pedestrian's or target's behaviour; Detection2 turns it off when the car hits it.
/// </summary>
public class CharterScript : MonoBehaviour
{
}
