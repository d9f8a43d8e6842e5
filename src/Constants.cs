/*
 * Keeps shared game values in public static fields, so every script reads and writes one copy
 * without needing an instance; Start and Update are empty.
 */
using UnityEngine;

public class Constants : MonoBehaviour
{
	public static int level = 0;
	public static int pickPassengerCount = 0;
	/// <summary>
	/// Each of the string fields here and below holds text equal to its own field name, not a
	/// changing value.
	/// </summary>
	public static string LastLevelUnLock = "LastLevelUnLock";
	public static string soundPref = "soundPref";
	public static int selectedTaxi = 0;
	public static string selectedTaxi0 = "selectedTaxi0";
	public static string selectedTaxi1 = "selectedTaxi1";
	public static string selectedTaxi2 = "selectedTaxi2";
	public static string selectedTaxi3 = "selectedTaxi3";
	public static string totalCoins = "totalCoins";
	public static bool calling = false;
	/// <summary>
	/// Starts as an empty string, not null, so it can be read before anything assigns it.
	/// </summary>
	public static string levelFailMessage = string.Empty;
	public static int totalPositions = 0;
	public static int activeCounter = 0;
	public static bool pick = false;
	public static bool GamePaused = false;
	public static string rateGame = "rateGame";
	public static string gamePlayTime = "gamePlayTime";
	public static int killCounter = 0;
	public static bool GameFailed = false;
	public static bool timeUp = false;
	public static bool GameCompleted = false;
	/// <summary>
	/// Unlike the other counters, this one starts at 2 rather than 0.
	/// </summary>
	public static int totalEnemies = 2;
	public static Vector3 tiltPosValue = new Vector3(0f, 0f, 0f);
	public static bool shieldActive = false;
	public static float shieldTime = 0f;
	public static int weaponsCount = 0;

	void Start()
	{
	}

	void Update()
	{
	}
}
