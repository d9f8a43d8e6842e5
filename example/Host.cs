// The example host does Unity's part for the game's scripts, and no more: it builds the menu and
// GamePlay scenes from the real classes, runs frames, and hands the user's actions, read one a line
// from standard input, to the scripts as Unity would. After each line it prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Utility;

public static class Host
{
    /// <summary>
    /// Seconds per frame handed to RunFrame; "wait 2" runs Math.Round(2 / 0.02) = 100 frames of it.
    /// </summary>
    public const float frame = 0.02f;

    // The scene's objects by name, what the user's actions call, and what the screen lists.
    public static readonly Dictionary<string, GameObject> named = new Dictionary<string, GameObject>();
    /// <summary>
    /// Keys are whole trimmed action lines such as "click buy" or "press view"; a null value still
    /// counts as a known action, and Do then only runs a frame.
    /// </summary>
    static readonly Dictionary<string, Action> actions = new Dictionary<string, Action>();
    /// <summary>
    /// Listing order for Screen, which prints only the entries that Shown passes; the label can
    /// differ from the object's name, as with each point's "p" marker.
    /// </summary>
    static readonly List<(string label, GameObject shown)> screen = new List<(string, GameObject)>();
    /// <summary>
    /// Every trigger collider of the current scene, searched by Drive.
    /// </summary>
    static readonly List<Collider> triggers = new List<Collider>();
    /// <summary>
    /// The triggers the taxi is in now, so Drive sends each OnTriggerExit once and never repeats an
    /// OnTriggerEnter.
    /// </summary>
    static readonly List<Collider> inside = new List<Collider>();

    static void Main()
    {
        Load("Menu");
        Console.Write(Screen());
        // Reads until end of input (ReadLine gives null); each non-blank line is echoed after ">
        // ", followed by what Do prints.
        for (string line; (line = Console.ReadLine()) != null;)
        {
            if (line.Trim() != "")
            {
                Console.Write("> " + line + "\n" + Do(line));
            }
        }
    }

    public static void Load(string level)
    {
        // LoadLevel empties the object list and sets levelToLoad; clearing it at once keeps Do
        // from loading the same scene a second time.
        Application.LoadLevel(level);
        Application.levelToLoad = null;
        // The tables still hold the old scene's objects, so they are emptied before the new ones
        // are made.
        named.Clear();
        actions.Clear();
        screen.Clear();
        triggers.Clear();
        inside.Clear();
        // Any level name other than "GamePlay" builds the menu.
        if (level == "GamePlay")
        {
            GamePlay();
        }
        else
        {
            Menu();
        }
        // One frame, so every new script's Start runs (setting the static instance fields) before
        // the first Screen or action.
        Application.RunFrame(frame);
    }

    static void Menu()
    {
        GameObject canvas = Make("menu");
        RobotSelection shop = canvas.AddComponent<RobotSelection>();
        shop.Taxis = new[] { Make("taxi0"), Make("taxi1"), Make("taxi2") };
        // Prices go by index with Taxis: taxi0 costs 0, taxi1 1500, taxi2 3000.
        shop.TaxiPrices = new[] { 0, 1500, 3000 };
        screen.AddRange(shop.Taxis.Select(t => (t.name, t)));
        shop.cameraAnim = Make("camera").AddComponent<Animation>();
        // Screen reads this state, looked up as named["camera"], to tell whether the camera turns
        // to the taxi or back.
        shop.cameraAnim.AddClip(new AnimationClip { length = 2 }, "RobotViewAnim");
        shop.totalCashText = Label("cash", canvas);
        shop.priceText = Label("price", canvas);
        Button("prev", canvas, shop.PrevRobot);
        Button("next", canvas, shop.NextRobot);
        shop.buyButton = Button("buy", canvas, shop.Buy);
        // Starts hidden, so "click buy" answers "buy is not shown" until a script activates it.
        shop.buyButton.SetActive(false);
        shop.playButton = Button("play", canvas, shop.Play);
        // The view button has no click action; "press view" and "release view" still pass Do's
        // shown check because their second word names it.
        Button("view", canvas, null);
        actions["press view"] = shop.FireCheckDown;
        actions["release view"] = shop.FireCheckUp;
        SoundSetting sound = canvas.AddComponent<SoundSetting>();
        // The button shown while sound is on calls SoundOff, and the other one calls SoundOn.
        sound.soundOnButton = Button("sound on", canvas, sound.SoundOff);
        sound.soundOffButton = Button("sound off", canvas, sound.SoundOn);
    }

    static void GamePlay()
    {
        GameObject canvas = Make("ui");
        canvas.AddComponent<GameControl>();
        GameUIController ui = canvas.AddComponent<GameUIController>();
        ui.panel = Panel("driving controls", canvas, true);
        ui.parkingMessage = Label("parking", canvas);
        // Only the label's object is kept. It starts hidden, and TimeManager.Update counts nothing
        // while it is hidden.
        ui.timer = Label("timer", canvas).gameObject;
        ui.timer.SetActive(false);
        // 120 seconds, that is 6000 frames of 0.02.
        canvas.AddComponent<TimeManager>().tripTime = 120;
        ui.levelCompletePanel = Panel("level complete", canvas, false);
        ui.levelFailedPanel = Panel("level failed", canvas, false);
        ui.levelFailText = Label("why", ui.levelFailedPanel);

        PlayerController player = Make("player").AddComponent<PlayerController>();
        player.playerPositions = new[] { Make("start", null, new Vector3(0, 0, -20)) };
        player.camFarLevel = new[] { 250f };
        // Three taxis, each with two path children (x -0.5, and x 0.5 one unit back) and a
        // MainCamera-tagged camera behind and above it. All start inactive, so FindObjectOfType
        // and Camera.main find none until a script activates one.
        player.taxis = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            GameObject taxi = player.taxis[i] = Make("taxi" + i);
            taxi.AddComponent<PickandDropController>();
            taxi.AddComponent<RCC_CarControllerV3>();
            taxi.AddComponent<Rigidbody>();
            Make("path0", taxi, new Vector3(-0.5f, 0, 0)).AddComponent<SWS.PathManager>();
            Make("path1", taxi, new Vector3(0.5f, 0, -1)).AddComponent<SWS.PathManager>();
            GameObject view = Make("camera" + i, taxi, new Vector3(0, 5, -10));
            view.tag = "MainCamera";
            view.AddComponent<Camera>();
            SmoothFollow follow = view.AddComponent<SmoothFollow>();
            follow.target = taxi.transform;
            // SmoothFollow keeps these fields private, so they are set through reflection.
            Serialize(follow, "rotationDamping", 3f);
            Serialize(follow, "heightDamping", 2f);
            taxi.SetActive(false);
        }
        ui.resetButton = Button("reset", canvas, player.resetCar);

        GameObject phone = Make("phone call", canvas);
        // Shown also hides this object, with all its children, unless its PhoneCallAnim state is
        // enabled with a positive speed.
        screen.Add(("phone call", phone));
        PhoneCallController call = phone.AddComponent<PhoneCallController>();
        // The clip sits on the phone object itself, which is where Shown looks for PhoneCallAnim.
        phone.AddComponent<Animation>().AddClip(new AnimationClip { length = 0.5f }, "PhoneCallAnim");
        call.PhoneCallDialogue = phone;
        call.callText = Label("call", phone);
        call.callAudioSource = phone.AddComponent<AudioSource>();
        call.ringTone = new AudioClip { name = "ring tone" };
        call.yesButton = Button("yes", phone, call.YesCall);
        call.noButton = Button("no", phone, call.NoAttend);
        // The no button has its own Animation without PhoneCallAnim, so Shown treats it as a plain
        // object.
        Animation noAnim = call.noButton.AddComponent<Animation>();
        noAnim.AddClip(new AnimationClip { length = 0.3f }, "NoButtonAnim");
        noAnim.AddClip(new AnimationClip { length = 0.3f }, "PlayButtonScaleAnim");
        call.level1 = new[]
        {
            "Two guests wait at the hotel. Pick them up and take them to the station.",
            "A family waits at the park. Drive them to the airport before their flight.",
        };

        LevelController level = Make("level").AddComponent<LevelController>();
        level.levels = new[]
        {
            new LevelController.Level
            {
                // In trip order pick, drop, pick, drop. The waiting passengers number 2, 0, 3 and
                // 0, since drop points have none.
                positions = new[]
                {
                    Point("pick0", "PickPoint", new Vector3(40, 0, 20), 2),
                    Point("drop0", "DropPoint", new Vector3(-60, 0, 80), 0),
                    Point("pick1", "PickPoint", new Vector3(10, 0, 120), 3),
                    Point("drop1", "DropPoint", new Vector3(90, 0, -40), 0),
                },
            },
        };
        // Stand-alone triggers with no parent point, so "enter city" takes the taxi out of every
        // other trigger it is in.
        Trigger("checkpoint", "LastVisitCheckPoint", null, new Vector3(20, 0, 50));
        Trigger("city", "city", null, new Vector3(0, 0, 100));
        Trigger("offroad", "offroad", null, new Vector3(-80, 0, -50));
    }

    // A pick or drop point: three triggers, the marker "p" and the passengers waiting there.
    static GameObject Point(string name, string tag, Vector3 at, int passengers)
    {
        GameObject point = Make(name, null, at);
        screen.Add((name, point));
        // Three triggers one unit apart along x (offset i - 2): pick0 at (40, 0, 20) gets pick0.1
        // at (39, 0, 20), pick0.2 at (40, 0, 20) and pick0.3 at (41, 0, 20).
        for (int i = 1; i <= 3; i++)
        {
            Collider trigger = Trigger(name + "." + i, tag, point, at + new Vector3(i - 2, 0, 0));
            if (tag == "PickPoint")
            {
                // A pick trigger carries a PassengerController, so a PickPassengers message sent
                // to it has a receiver there.
                trigger.gameObject.AddComponent<PassengerController>();
            }
        }
        // Every point makes a "p" and its passengers, so named keeps only the latest object of
        // each name, while screen keeps each one under its own label.
        screen.Add((name + " marker", Make("p", point, at)));
        for (int i = 0; i < passengers; i++)
        {
            // Passengers stand 4 units to +x of the point, one per unit of z.
            Make("passenger", point, at + new Vector3(4, 0, i)).AddComponent<PassengerController>();
        }
        return point;
    }

    static GameObject Make(string name, GameObject parent = null, Vector3 at = default)
    {
        GameObject made = new GameObject(name);
        // The parent is set before the position, so at is a world position, converted to local
        // under the parent.
        made.transform.parent = parent?.transform;
        made.transform.position = at;
        // A later object with the same name replaces the earlier one here.
        named[name] = made;
        return made;
    }

    static GameObject Panel(string name, GameObject parent, bool active)
    {
        GameObject panel = Make(name, parent);
        panel.SetActive(active);
        screen.Add((name, panel));
        return panel;
    }

    static Text Label(string name, GameObject parent)
    {
        Text text = Make(name, parent).AddComponent<Text>();
        // Screen drops a label whose text is empty.
        screen.Add((name, text.gameObject));
        return text;
    }

    static GameObject Button(string name, GameObject parent, Action onClick)
    {
        GameObject button = Make(name, parent);
        button.AddComponent<Button>();
        // The key is the whole action line, e.g. "click sound on".
        actions["click " + name] = onClick;
        screen.Add((name, button));
        return button;
    }

    static Collider Trigger(string name, string tag, GameObject parent, Vector3 at)
    {
        GameObject trigger = Make(name, parent, at);
        trigger.tag = tag;
        triggers.Add(trigger.AddComponent<Collider>());
        return triggers.Last();
    }

    // Sets a field that the scene file holds, private ones too, as Unity's scene loader does.
    static void Serialize(object script, string field, object value) =>
        script.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(script, value);

    // What the user sees of an object: it and its parents are active, and the call panel, which
    // slides in and out, is in.
    public static bool Shown(GameObject g)
    {
        // Walks from the object up to the root, so one inactive ancestor or one slid-out call
        // panel hides it; an object with no Animation, or none holding PhoneCallAnim, is judged by
        // activeSelf alone.
        for (Transform t = g.transform; t != null; t = t.parent)
        {
            AnimationState slide = t.GetComponent<Animation>()?["PhoneCallAnim"];
            if (!t.gameObject.activeSelf || slide != null && !(slide.enabled && slide.speed > 0))
            {
                return false;
            }
        }
        return true;
    }

    // One action: "click NAME", "press view", "release view", "enter TRIGGER", "exit TRIGGER",
    // "park POINT" or "wait SECONDS".
    public static string Do(string line)
    {
        // Splits into at most two parts, so names may hold spaces: "click sound on" gives name
        // "sound on"; a single word gives name "".
        string[] words = line.Trim().Split(' ', 2);
        string name = words.Length > 1 ? words[1] : "";
        string said = "";
        if (words[0] == "wait")
        {
            // A zero or negative wait runs no frames; text that does not parse as a number throws
            // FormatException out of Do.
            for (int i = (int)Math.Round(float.Parse(name, CultureInfo.InvariantCulture) / frame); i > 0; i--)
            {
                Application.RunFrame(frame);
            }
        }
        else if (words[0] == "enter" || words[0] == "exit" || words[0] == "park")
        {
            said = Drive(words[0], name);
        }
        else if (!actions.TryGetValue(line.Trim(), out Action act))
        {
            said = "unknown action\n";
        }
        else if (!Shown(named[name]) || !named[name].GetComponent<Button>().interactable)
        {
            said = name + " is not shown\n";
        }
        else
        {
            // Null for the view button; the frame still runs.
            act?.Invoke();
            Application.RunFrame(frame);
        }
        // A script that called LoadLevel during the action leaves levelToLoad set; the new scene
        // is built here, so the screen printed is already the new one.
        if (Application.levelToLoad != null)
        {
            Load(Application.levelToLoad);
        }
        return said + Screen();
    }

    // Drives the taxi into or out of a trigger, or onto all of a point's triggers. Going somewhere
    // takes it out of the triggers it was in, but for the other triggers of the same point.
    static string Drive(string verb, string name)
    {
        // The first active object with a PickandDropController; all taxis start inactive, so this
        // is null until one is chosen.
        PickandDropController taxi = UnityEngine.Object.FindObjectOfType<PickandDropController>();
        if (taxi == null || taxi.GetComponent<Rigidbody>().isKinematic || !taxi.GetComponent<RCC_CarControllerV3>().canControl)
        {
            return "the taxi takes no input\n";
        }
        // Only active triggers count, so positions that LevelController keeps hidden are out of
        // reach. "park pick0" matches pick0.1 to pick0.3, while "enter pick0.2" matches that
        // trigger alone.
        List<Collider> places = triggers.Where(t => t.gameObject.activeInHierarchy
            && (verb == "park" ? t.transform.parent?.gameObject.name : t.gameObject.name) == name).ToList();
        if (places.Count == 0)
        {
            return "there is no " + name + " to drive to\n";
        }
        // The matched trigger's point; null for a stand-alone trigger such as "city". For park it
        // is never null, since matching went by parent name.
        Transform point = places[0].transform.parent;
        // "exit" leaves only the named triggers. Any other verb leaves every trigger outside the
        // matches, but keeps the same point's other triggers: in pick0.1, "enter pick0.2" keeps
        // pick0.1, while "enter city" leaves it.
        foreach (Collider left in inside.Where(t => verb == "exit" ? places.Contains(t) : !places.Contains(t) && (point == null || t.transform.parent != point)).ToList())
        {
            inside.Remove(left);
            // Exits are sent before enters, so the scripts see the taxi leave one place before
            // reaching the next.
            taxi.gameObject.SendMessage("OnTriggerExit", left, SendMessageOptions.DontRequireReceiver);
        }
        if (verb != "exit")
        {
            // Park puts the taxi on the point's centre; enter puts it on the trigger itself.
            taxi.transform.position = verb == "park" ? point.position : places[0].transform.position;
            // Except(inside) keeps a trigger the taxi is already in from getting a second
            // OnTriggerEnter.
            foreach (Collider entered in places.Except(inside).ToList())
            {
                inside.Add(entered);
                taxi.gameObject.SendMessage("OnTriggerEnter", entered, SendMessageOptions.DontRequireReceiver);
            }
        }
        Application.RunFrame(frame);
        return "";
    }

    public static string Screen()
    {
        IEnumerable<string> shown = screen.Where(s => Shown(s.shown)).Select(s =>
            s.shown.GetComponent<Text>() is Text text ? (text.text == "" ? null : s.label + ": \"" + text.text + "\"") : s.label);
        string status = "coins " + PlayerPrefs.GetInt(Constants.totalCoins) + ", sound volume " + AudioListener.volume;
        // Found only in the menu; GamePlay's cameras are named camera0 to camera2, so this is null
        // there.
        AnimationState view = named.GetValueOrDefault("camera")?.GetComponent<Animation>()?["RobotViewAnim"];
        if (view != null && view.enabled)
        {
            status += view.speed > 0 ? ", the camera turns to the taxi" : ", the camera turns back";
        }
        PickandDropController taxi = UnityEngine.Object.FindObjectOfType<PickandDropController>();
        // Only while a taxi is active; Camera.main is then its camera, since the other taxis'
        // cameras sit under inactive parents.
        if (taxi != null)
        {
            status += ", far plane " + Camera.main.far + "\n" + taxi.gameObject.name + " at " + taxi.transform.position
                + (taxi.GetComponent<RCC_CarControllerV3>().canControl && !taxi.GetComponent<Rigidbody>().isKinematic ? " takes input" : " is frozen")
                + ", passengers in it " + taxi.GetComponentsInChildren<PassengerController>().Length
                + (named["phone call"].GetComponent<AudioSource>().isPlaying ? ", the phone rings" : "");
        }
        // Entries that Select turned to null, the empty labels, are dropped before joining.
        return "shown: " + string.Join(" | ", shown.Where(s => s != null)) + "\n" + status + "\n";
    }
}
