using UnityEngine;

/// <summary>
/// Holds each level's pick and drop positions in the order a trip serves them (pick, drop, pick,
/// drop, ...) and shows them one at a time.
/// </summary>
public class LevelController : MonoBehaviour
{
    public static LevelController instance;

    [System.Serializable]
    public class Level
    {
        public GameObject[] positions;
    }

    public Level[] levels;

    void Start()
    {
        instance = this;
        // Constants outlive the scene, so the level's counters and flags start again here.
        Constants.pickPassengerCount = 0;
        Constants.activeCounter = 0;
        Constants.GameFailed = false;
        Constants.timeUp = false;
        Constants.GameCompleted = false;
        Constants.levelFailMessage = string.Empty;
        Constants.totalPositions = levels[Constants.level].positions.Length;
        foreach (Level level in levels)
        {
            foreach (GameObject position in level.positions)
            {
                position.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Shows the next position. The one just served stays active: it is still sent PickPassengers.
    /// </summary>
    public void ActivePickAndDropPositions()
    {
        levels[Constants.level].positions[Constants.activeCounter].SetActive(true);
        Constants.activeCounter++;
    }
}
