using System.Collections;
using Rewired;
using UnityEngine;

/// <summary>
/// Rumbles player 0's controller at one of four settings, 0 (off) to 3 (strongest).
/// </summary>
public class VibrationManager : MonoBehaviour
{
    public static VibrationManager vibrationManager;

    public float[] vibrationLevels = { 0f, .3f, .6f, 1f };
    public float vibrationTime = 1f;

    private Player inputPlayer;

    void Awake()
    {
        vibrationManager = this;
        inputPlayer = ReInput.players.GetPlayer(0);
    }

    /// <summary>
    /// Rumbles for vibrationTime seconds and ends when the rumble is over, so a caller can yield it.
    /// </summary>
    public IEnumerator SetVibration(int setting)
    {
        inputPlayer.SetVibration(0, vibrationLevels[setting], vibrationTime);
        yield return new WaitForSeconds(vibrationTime);
    }
}
