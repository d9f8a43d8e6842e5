/*
 * Drives the game through text commands sent to Host.Do ("wait", "click", "park", "enter",
 * "press", "release"), then checks scene objects looked up by name, PlayerPrefs and static
 * Constants. NewGame wipes saved prefs and the selected taxi before loading a scene, so each test
 * starts from it or repeats its steps. StartTrip builds on NewGame to reach an active first
 * pickup, and the trip tests chain park and wait commands from there. The timings asserted here
 * bracket when the game acts, such as the first ring falling between 9.9 and 10.4 seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The game keeps its state in statics (Constants, PlayerPrefs, the scene).
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays the game through the example host, which builds the scenes from the real classes.
public class GameTests
{
    /// <summary>
    /// Names must match those the host registers in Host.named; every lookup in the tests goes
    /// through here.
    /// </summary>
    static GameObject Named(string name) => Host.named[name];

    /// <summary>
    /// Assumes the named object carries a UI Text component; without one, reading text fails.
    /// </summary>
    static string TextOf(string name) => Named(name).GetComponent<Text>().text;

    /// <summary>
    /// Commands run in order against one shared scene, so consecutive "wait" amounts add up to
    /// elapsed game time.
    /// </summary>
    static void Play(params string[] lines)
    {
        foreach (string line in lines)
        {
            Host.Do(line);
        }
    }

    static void NewGame(string scene = "Menu")
    {
        // Clears coins, owned taxis and the saved sound choice; selectedTaxi is reset by hand
        // because statics survive a scene load.
        PlayerPrefs.DeleteAll();
        Constants.selectedTaxi = 0;
        Host.Load(scene);
    }

    /// <summary>
    /// A taxi counts as drivable only when all three hold, which lets tests see the car locked
    /// during a call or while passengers board.
    /// </summary>
    static bool TakesInput(GameObject taxi) =>
        taxi.GetComponent<RCC_CarControllerV3>().canControl && !taxi.GetComponent<Rigidbody>().isKinematic && Named("driving controls").activeSelf;

    // Answers the first call and closes it: the trip to pick0 starts.
    static GameObject StartTrip()
    {
        NewGame("GamePlay");
        // Timeline: 10.5 s passes the ring, "click yes" answers, 2 s lets the message show, and
        // "click no" closes the call, which shows pick0.
        Play("wait 10.5", "click yes", "wait 2", "click no");
        return Named("taxi0");
    }

    [Fact]
    public void FirstRunOwnsTaxiZeroWithNoCoins()
    {
        NewGame();
        // A fresh run owns taxi0 (flag 1) but not taxi1.
        Assert.Equal(1, PlayerPrefs.GetInt(Constants.selectedTaxi0));
        Assert.Equal(0, PlayerPrefs.GetInt(Constants.selectedTaxi1));
        Assert.Equal("0", TextOf("cash"));
        Assert.Equal("0$", TextOf("price"));
    }

    [Fact]
    public void BrowsingWrapsAroundAndOffersPlayOnlyForOwnedTaxis()
    {
        NewGame();
        // Going back from taxi 0 wraps to taxi 2, priced 3000 and not owned, so buy replaces play.
        Play("click prev");
        Assert.True(Named("taxi2").activeSelf);
        Assert.False(Named("taxi0").activeSelf);
        Assert.Equal("3000$", TextOf("price"));
        Assert.True(Named("buy").activeSelf);
        Assert.False(Named("play").activeSelf);
        Play("click next");
        Assert.True(Named("taxi0").activeSelf);
        Assert.True(Named("play").activeSelf);
        Assert.False(Named("buy").activeSelf);
    }

    [Fact]
    public void BuyingNeedsCoinsThatCoverThePrice()
    {
        NewGame();
        // Taxi 1 costs 1500: with 1499 the purchase is refused and coins stay, with 1500 it
        // succeeds and leaves 0.
        PlayerPrefs.SetInt(Constants.totalCoins, 1499);
        Play("click next", "click buy");
        Assert.Equal(0, PlayerPrefs.GetInt(Constants.selectedTaxi1));
        Assert.Equal(1499, PlayerPrefs.GetInt(Constants.totalCoins));
        Assert.True(Named("buy").activeSelf);
        PlayerPrefs.SetInt(Constants.totalCoins, 1500);
        Play("click buy");
        Assert.Equal(1, PlayerPrefs.GetInt(Constants.selectedTaxi1));
        Assert.Equal(0, PlayerPrefs.GetInt(Constants.totalCoins));
        Assert.True(Named("play").activeSelf);
        Assert.False(Named("buy").activeSelf);
    }

    [Fact]
    public void PlayLoadsGamePlayWithTheBrowsedTaxi()
    {
        NewGame();
        // Owning taxi 2 makes play available after wrapping back to it; pressing play records
        // index 2 in Constants.selectedTaxi.
        PlayerPrefs.SetInt(Constants.selectedTaxi2, 1);
        Play("click prev", "click play");
        Assert.Equal(2, Constants.selectedTaxi);
        Assert.NotNull(Named("taxi2").GetComponent<PickandDropController>());
        Assert.True(Named("taxi2").activeSelf);
    }

    [Fact]
    public void HoldingViewPlaysTheCameraAnimationForwardAndLettingGoPlaysItBack()
    {
        NewGame();
        // The view animation is checked through its AnimationState, looked up by the clip name.
        AnimationState view = Named("camera").GetComponent<Animation>()["RobotViewAnim"];
        Play("press view");
        Assert.True(view.enabled);
        Assert.Equal(1, view.speed);
        Play("release view");
        Assert.True(view.enabled);
        Assert.Equal(-1, view.speed);
        // Letting go plays the clip backward from its end: time is set to length and speed to -1.
        Assert.Equal(view.length, view.time);
    }

    [Fact]
    public void SoundChoiceIsKeptForTheNextRun()
    {
        NewGame();
        Assert.Equal(1, AudioListener.volume);
        Play("click sound on");
        Assert.Equal(0, AudioListener.volume);
        Assert.True(Named("sound off").activeSelf);
        Assert.False(Named("sound on").activeSelf);
        // Volume is set back by hand so the reload must restore the mute from the saved choice,
        // not keep the live value.
        AudioListener.volume = 1;
        Host.Load("Menu");
        Assert.Equal(0, AudioListener.volume);
        Assert.True(Named("sound off").activeSelf);
        Play("click sound off");
        Assert.Equal(1, AudioListener.volume);
        Assert.True(Named("sound on").activeSelf);
    }

    [Fact]
    public void ChosenTaxiStartsAtTheStartPointAndTheFarPlaneFollows()
    {
        // Repeats NewGame's steps but picks taxi 1, since NewGame always sets 0.
        PlayerPrefs.DeleteAll();
        Constants.selectedTaxi = 1;
        Host.Load("GamePlay");
        Assert.True(Named("taxi1").activeSelf);
        Assert.False(Named("taxi0").activeSelf);
        Assert.Equal(Named("start").transform.position, Named("taxi1").transform.position);
        Assert.Equal(1000, Camera.main.far);
        // The far plane starts at 1000 and has dropped to 250 by 0.52 s.
        Play("wait 0.52");
        Assert.Equal(250, Camera.main.far);
    }

    [Fact]
    public void ThePhoneRingsAndTheAnsweredCallStartsTheTrip()
    {
        NewGame("GamePlay");
        GameObject taxi = Named("taxi0");
        Play("wait 9.9");
        Assert.False(Host.Shown(Named("yes")));
        Play("wait 0.5");
        Assert.True(Host.Shown(Named("yes")));
        Assert.True(Named("phone call").GetComponent<AudioSource>().isPlaying);
        // While ringing the car is locked; answering and 2 s later it drives again with the first
        // level1 line shown.
        Assert.False(TakesInput(taxi));
        Play("click yes", "wait 2");
        Assert.Equal(Named("phone call").GetComponent<PhoneCallController>().level1[0], TextOf("call"));
        Assert.True(TakesInput(taxi));
        Assert.False(Named("pick0").activeSelf);
        Play("click no");
        Assert.False(Host.Shown(Named("no")));
        Assert.True(Named("pick0").activeSelf);
        Assert.False(Named("drop0").activeSelf);
        Assert.True(Named("timer").activeSelf);
        // Closing the call starts the trip timer, which reads 01:59 at once.
        Assert.Equal("01:59", TextOf("timer"));
    }

    [Fact]
    public void HangingUpBeforeAnsweringRingsAgainTwentySecondsLater()
    {
        NewGame("GamePlay");
        // Hanging up while ringing frees the car; the next ring falls between 19.5 and 20.5 s
        // later.
        Play("wait 10.5", "click no");
        Assert.False(Host.Shown(Named("yes")));
        Assert.True(TakesInput(Named("taxi0")));
        Play("wait 19.5");
        Assert.False(Host.Shown(Named("yes")));
        Play("wait 1");
        Assert.True(Host.Shown(Named("yes")));
    }

    [Fact]
    public void AnEmptyMessageStillFreesTheCarAndTheCallCanBeClosed()
    {
        NewGame("GamePlay");
        // The first message is emptied before the call; the test expects the car freed and "no"
        // usable 0.1 s after answering.
        Named("phone call").GetComponent<PhoneCallController>().level1[0] = "";
        Play("wait 10.5", "click yes", "wait 0.1");
        Assert.False(Named("yes").activeSelf);
        Assert.True(TakesInput(Named("taxi0")));
        Assert.True(Named("no").GetComponent<Button>().interactable);
    }

    [Fact]
    public void ParkingOnAllPickTriggersBoardsThePassengers()
    {
        GameObject taxi = StartTrip();
        // "park pick0" covers every pick trigger, so the car is locked, drop0 appears and two
        // passengers join the taxi.
        Play("park pick0");
        Assert.Equal("Car Parked Wait", TextOf("parking"));
        Assert.False(TakesInput(taxi));
        Assert.True(Named("drop0").activeSelf);
        Assert.False(Named("pick0").transform.Find("p").gameObject.activeSelf);
        PassengerController[] passengers = taxi.GetComponentsInChildren<PassengerController>();
        Assert.Equal(2, passengers.Length);
        // At 6 s the passengers stand on path0 and path1 but the car stays locked; control returns
        // by 7.5 s.
        Play("wait 6");
        Assert.False(TakesInput(taxi));
        Assert.Equal(taxi.transform.Find("path0").position, passengers[0].transform.position);
        Assert.Equal(taxi.transform.Find("path1").position, passengers[1].transform.position);
        Play("wait 1.5");
        Assert.True(TakesInput(taxi));
    }

    [Fact]
    public void ParkingOnSomePickTriggersSaysWrongParking()
    {
        StartTrip();
        // Only two triggers are entered; "Wrong Parking" appears between 3.9 and 4.1 s and clears
        // 3 s later.
        Play("enter pick0.1", "enter pick0.2", "wait 3.9");
        Assert.Equal("", TextOf("parking"));
        Play("wait 0.2");
        Assert.Equal("Wrong Parking", TextOf("parking"));
        Play("wait 3");
        Assert.Equal("", TextOf("parking"));
    }

    [Fact]
    public void DroppingOffPaysAndTheNextCallRings()
    {
        GameObject taxi = StartTrip();
        // The 8 s wait covers the 7.5 s boarding before driving to drop0.
        Play("park pick0", "wait 8", "park drop0");
        // The fare lands somewhere from 500 to 999 coins.
        Assert.InRange(PlayerPrefs.GetInt(Constants.totalCoins), 500, 999);
        Assert.False(Named("timer").activeSelf);
        Assert.Empty(taxi.GetComponentsInChildren<PassengerController>());
        // After a drop the next call rings between 9.5 and 10.5 s later, and the level is not yet
        // complete.
        Play("wait 9.5");
        Assert.False(Host.Shown(Named("yes")));
        Play("wait 1");
        Assert.True(Host.Shown(Named("yes")));
        Assert.False(Named("level complete").activeSelf);
    }

    [Fact]
    public void TheLastDropCompletesTheLevelAndUnlocksTheNext()
    {
        StartTrip();
        // The second trip uses pick1 and drop1; "wait 11" passes the ring, and this last drop
        // completes the level.
        Play("park pick0", "wait 8", "park drop0", "wait 11", "click yes", "wait 2", "click no", "park pick1", "wait 8", "park drop1");
        Assert.True(Named("level complete").activeSelf);
        Assert.True(Constants.GameCompleted);
        Assert.Equal(1, PlayerPrefs.GetInt(Constants.LastLevelUnLock));
    }

    [Fact]
    public void RunningOutOfTimeFailsTheLevel()
    {
        NewGame("GamePlay");
        // Trip time is cut to 3 s before the call so the timer runs out quickly.
        Named("ui").GetComponent<TimeManager>().tripTime = 3;
        // 2.5 s after the call closes the timer reads 00:00 without failing; failure lands within
        // the next second.
        Play("wait 10.5", "click yes", "wait 2", "click no", "wait 2.5");
        Assert.False(Constants.GameFailed);
        Assert.Equal("00:00", TextOf("timer"));
        Play("wait 1");
        Assert.True(Constants.timeUp);
        Assert.True(Constants.GameFailed);
        Assert.True(Named("level failed").activeSelf);
        Assert.Equal(Constants.levelFailMessage, TextOf("why"));
        Assert.NotEqual("", TextOf("why"));
    }

    [Fact]
    public void CheckpointsLetTheCarBeResetUntilTheCity()
    {
        NewGame("GamePlay");
        GameObject taxi = Named("taxi0");
        // Waiting 0.6 s passes the 0.52 s far-plane change, so the checkpoint's 100 is not
        // overwritten.
        Play("wait 0.6", "enter checkpoint");
        Assert.Equal(100, Camera.main.far);
        Assert.True(Named("reset").activeSelf);
        // After going off-road, reset puts the taxi back on the checkpoint's position.
        Play("enter offroad", "click reset");
        Assert.Equal(Named("checkpoint").transform.position, taxi.transform.position);
        // Reaching the city restores 250 and hides reset; going off-road again sets 100.
        Play("enter city");
        Assert.Equal(250, Camera.main.far);
        Assert.False(Named("reset").activeSelf);
        Play("enter offroad");
        Assert.Equal(100, Camera.main.far);
    }

    [Fact]
    public void ChaseCameraEasesBehindAndAboveItsTargetAndLooksAtIt()
    {
        NewGame("GamePlay");
        Transform taxi = Named("taxi0").transform;
        Transform view = Named("camera0").transform;
        // Detached from the taxi, the camera moves only by its follow code.
        view.parent = null;
        // Facing yaw 90 at (3, 2, 4), the settled spot is 10 units behind along x and 5 above:
        // (-7, 7, 4).
        taxi.rotation = Quaternion.Euler(0, 90, 0);
        taxi.position = new Vector3(3, 2, 4);
        Play("wait 0.02");
        // After 0.02 s the yaw has only eased partway, between 1 and 30 degrees.
        Assert.InRange(view.eulerAngles.y, 1, 30);
        Play("wait 5");
        Assert.InRange(view.eulerAngles.y, 89.9f, 90.1f);
        Assert.InRange((view.position - new Vector3(-7, 7, 4)).magnitude, 0, 0.01f);
        Vector3 toTaxi = taxi.position - view.position;
        // Forward must equal the normalized direction to the taxi, within 0.001.
        Assert.InRange((view.rotation * Vector3.forward - toTaxi * (1 / toTaxi.magnitude)).magnitude, 0, 0.001f);
    }
}
