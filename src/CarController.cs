using UnityEngine;

/// <summary>
/// The car's driving behaviour; Detection2 turns it off when the car stops for good.
/// </summary>
public class CarController : MonoBehaviour
{
}
