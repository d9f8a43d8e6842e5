using UnityEngine;

/// <summary>
/// Stand-in for the car controller asset: only whether the car takes the driver's input.
/// </summary>
public class RCC_CarControllerV3 : MonoBehaviour
{
    public bool canControl = true;

    public void SetCanControl(bool state)
    {
        canControl = state;
    }
}
