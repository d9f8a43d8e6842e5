using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the GamePlay screen: the driving controls, the reset button, the trip timer, the parking
/// message and the level's complete and failed panels.
/// </summary>
public class GameUIController : MonoBehaviour
{
    public static GameUIController instance;

    public GameObject panel;
    public GameObject resetButton;
    public GameObject timer;

    public Text parkingMessage;

    public GameObject levelCompletePanel;
    public GameObject levelFailedPanel;
    public Text levelFailText;

    void Start()
    {
        instance = this;
    }

    public void ParkingMessageShow(string message)
    {
        parkingMessage.text = message;
    }

    /// <summary>
    /// Called after the level's last drop; the next level is stored as unlocked.
    /// </summary>
    public void GameCompleted()
    {
        levelCompletePanel.SetActive(true);
        Constants.GameCompleted = true;
        PlayerPrefs.SetInt(Constants.LastLevelUnLock, Constants.level + 1);
    }

    /// <summary>
    /// Shows the level-failed panel with Constants.levelFailMessage.
    /// </summary>
    public void GameFailed()
    {
        levelFailText.text = Constants.levelFailMessage;
        levelFailedPanel.SetActive(true);
    }
}
