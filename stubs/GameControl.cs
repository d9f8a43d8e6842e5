using UnityEngine;

/// <summary>
/// Stand-in for the mobile driving controls asset: the held pedal and steering inputs.
/// </summary>
public class GameControl : MonoBehaviour
{
    public static GameControl manager;

    public float steering;
    public float throttle;

    void Start()
    {
        manager = this;
    }

    public void ResetControls()
    {
        steering = 0;
        throttle = 0;
    }
}
