using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Counts the trip's time down on the timer while the timer is shown; the level fails when it runs
/// out.
/// </summary>
public class TimeManager : MonoBehaviour
{
    public static TimeManager instance;

    public float tripTime;

    float timeLeft;

    void Start()
    {
        instance = this;
    }

    void Update()
    {
        GameObject timer = GameUIController.instance.timer;
        if (!timer.activeInHierarchy || Constants.timeUp)
        {
            return;
        }
        timeLeft -= Time.deltaTime;
        if (timeLeft <= 0)
        {
            timeLeft = 0;
            Constants.timeUp = true;
            Constants.GameFailed = true;
            Constants.levelFailMessage = "Time Up! The passengers were not served in time.";
            GameUIController.instance.GameFailed();
        }
        timer.GetComponent<Text>().text = string.Format("{0:00}:{1:00}", (int)timeLeft / 60, (int)timeLeft % 60);
    }

    /// <summary>
    /// Starts the trip's time from full.
    /// </summary>
    public void ResetTime()
    {
        timeLeft = tripTime;
    }
}
