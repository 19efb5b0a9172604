using UnityEngine;

/// <summary>
/// Sits on the main camera; LevelStart enables it once the level is loaded. Holds the level state
/// that the dialogs and Detection2 share.
/// </summary>
public class TimeController : MonoBehaviour
{
    public static bool isGamePaused;
    public static bool levelCompl;
    public static int counter;
}
