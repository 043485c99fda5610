using UnityEngine;

/// <summary>
/// Camera effects started from code.
/// </summary>
public class CameraPlay
{
    /// <summary>
    /// Plays the glitch effect on the game camera for the given seconds; it removes itself when done.
    /// </summary>
    public static void Glitch(float seconds)
    {
        CameraPlay_Glitch glitch = XMonoSingleton<GameFrameAdaptation>.Instance._gameCamera.gameObject.AddComponent<CameraPlay_Glitch>();
        glitch.Duration = seconds;
    }
}
