/*
 * Runs a timed incoming-call popup that freezes the player's car, types out a per-level message
 * when the call is answered, and hands control back afterwards. Start stores the static instance
 * and schedules the first call, and PickandDropController calls CallMakeFirst again after each
 * drop. FirstCallMake waits, slides the dialogue in, rings and freezes the car. YesCall picks the
 * message for Constants.level at index callCounter, and ShowNextMessage reveals it character by
 * character before unfreezing the car. NoAttend acts on the yes flag: before an answer it re-rings
 * after 20 seconds, and after one it closes the dialogue and starts the next task.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PhoneCallController : MonoBehaviour
{

    /// <summary>
    /// Set in Start, so it is null until this object's Start has run; other scripts reach the
    /// controller through it.
    /// </summary>
    public static PhoneCallController instance;

    public GameObject PhoneCallDialogue;
    public Text callText;

    public AudioSource callAudioSource;
    public AudioClip ringTone;

    /// <summary>
    /// Its "PhoneCallAnim" clip slides the dialogue in at speed 1 and slides it out when played
    /// from its end at speed -1.
    /// </summary>
    Animation anim;

    public GameObject yesButton;
    public GameObject noButton;

    /// <summary>
    /// True from YesCall until the next NoAttend, which tells NoAttend whether the call was
    /// answered or declined.
    /// </summary>
    bool yes;

    string letter;
    /// <summary>
    /// Index of the next character ShowNextMessage will append; YesCall resets it to 0.
    /// </summary>
    int shownLength;


    /// <summary>
    /// Counts accepted calls since Start, so the n-th accepted call reads entry n of the level's
    /// array; for example, the third accepted call at level index 2 reads level3[2].
    /// </summary>
    int callCounter;

    /// <summary>
    /// Chosen by Constants.level: level1 for 0 through level10 for 9; each array needs more entries
    /// than the calls accepted in that level.
    /// </summary>
    public string[] level1;
    public string[] level2;
    public string[] level3;
    public string[] level4;
    public string[] level5;
    public string[] level6;
    public string[] level7;
    public string[] level8;
    public string[] level9;
    public string[] level10;

    /// <summary>
    /// If left unassigned, it is looked up through PickandDropController when the first call rings.
    /// </summary>
    public GameObject player;
    // Use this for initialization
    void Start()
    {
        instance = this;
        anim = GetComponent<Animation>();
        callCounter = 0;
        // The first call rings 10 seconds after the scene starts.
        CallMakeFirst();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void CallMakeFirst()
    {
        StartCoroutine(FirstCallMake("Phone Call Ringing...", 10f));
    }

    /// <summary>
    /// The buttons appear at once, but the dialogue, text and ring wait t seconds.
    /// </summary>
    IEnumerator FirstCallMake(string cText,float t)
    {

        noButton.SetActive(true);
        yesButton.SetActive(true);
        yield return new WaitForSeconds(t);
        // The speed is set back to 1 because NoAttend leaves it at -1 to close the dialogue.
        anim["PhoneCallAnim"].speed = 1;
        anim.Play();
        callText.text = cText;
        yield return new WaitForSeconds(0.2f);
        callAudioSource.clip = ringTone;
        callAudioSource.Play();

        if (!player)
        {
            player = FindObjectOfType<PickandDropController>().gameObject;
        }
        // Freezes the car and hides the control panel while ringing; NoAttend or the end of
        // ShowNextMessage undoes this.
        player.GetComponent<Rigidbody>().isKinematic = true;
        player.GetComponent<RCC_CarControllerV3>().SetCanControl(false);
        GameUIController.instance.panel.SetActive(false);


    }

    public void NoAttend()
    {
        if (!yes)
        {
            // Playing from the clip's end at speed -1 reverses the slide-in.
            anim["PhoneCallAnim"].time = anim["PhoneCallAnim"].length;
            anim["PhoneCallAnim"].speed = -1;
            anim.Play();
            // A declined call rings again after 20 seconds rather than 10.
            StartCoroutine(FirstCallMake("Phone Call Ringing...", 20f));
            callAudioSource.Stop();
        }
        else
        {
            Time.timeScale = 1f;
            anim["PhoneCallAnim"].time = anim["PhoneCallAnim"].length;
            anim["PhoneCallAnim"].speed = -1;
            anim.Play();
            // Reverses the NoButtonAnim that YesCall played forward.
            noButton.GetComponent<Animation>()["NoButtonAnim"].time = noButton.GetComponent<Animation>()["NoButtonAnim"].length;
            noButton.GetComponent<Animation>()["NoButtonAnim"].speed = -1;
            noButton.GetComponent<Animation>().Play("NoButtonAnim");
            yes = false;
            // Closing an answered call starts the next task: pick and drop positions become
            // active, and the timer is shown and reset.
            LevelController.instance.ActivePickAndDropPositions();
            GameUIController.instance.timer.SetActive(true);
            TimeManager.instance.ResetTime();
        }
        // Both branches unfreeze the car and show the panel.
        player.GetComponent<Rigidbody>().isKinematic = false;
        player.GetComponent<RCC_CarControllerV3>().SetCanControl(true);
        GameUIController.instance.panel.SetActive(true);
    }

    public void YesCall()
    {
        // The No button stays disabled until the message has finished typing.
        noButton.GetComponent<Button>().interactable = false;
        callText.text = "";
        letter = "";
        shownLength = 0;
        yes = true;
        yesButton.SetActive(false);
        noButton.GetComponent<Animation>()["NoButtonAnim"].speed = 1;
        noButton.GetComponent<Animation>().Play("NoButtonAnim");
        callAudioSource.Stop();

        // A level value outside 0 to 9 starts no message, but callCounter still advances.
        if (Constants.level == 0)
        {
            StartCoroutine(ShowNextMessage(level1[callCounter]));
        }
        if (Constants.level == 1)
        {
            StartCoroutine(ShowNextMessage(level2[callCounter]));
        }
        if (Constants.level == 2)
        {
            StartCoroutine(ShowNextMessage(level3[callCounter]));
        }
        if (Constants.level == 3)
        {
            StartCoroutine(ShowNextMessage(level4[callCounter]));
        }
        if (Constants.level == 4)
        {
            StartCoroutine(ShowNextMessage(level5[callCounter]));
        }
        if (Constants.level == 5)
        {
            StartCoroutine(ShowNextMessage(level6[callCounter]));
        }
        if (Constants.level == 6)
        {
            StartCoroutine(ShowNextMessage(level7[callCounter]));
        }
        if (Constants.level == 7)
        {
            StartCoroutine(ShowNextMessage(level8[callCounter]));
        }
        if (Constants.level == 8)
        {
            StartCoroutine(ShowNextMessage(level9[callCounter]));
        }
        if (Constants.level == 9)
        {
            StartCoroutine(ShowNextMessage(level10[callCounter]));
        }       
        callCounter++;
    }

    IEnumerator ShowNextMessage(string cText)
    {
        // Appends one character every 0.01 seconds or more, so a 50-character message takes at
        // least half a second; an empty message skips the loop.
        while (shownLength < cText.Length)
        {
            yield return new WaitForSeconds(0.01f);

            letter = cText[shownLength] + "";
            callText.text = callText.text + letter;
            shownLength++;

        }
        // When typing ends, control returns and the No button is re-enabled with a scale animation
        // to signal that the call can be closed.
        player.GetComponent<Rigidbody>().isKinematic = false;
        player.GetComponent<RCC_CarControllerV3>().SetCanControl(true);
        GameUIController.instance.panel.SetActive(true);
        noButton.GetComponent<Button>().interactable = true;
        noButton.GetComponent<Animation>()["PlayButtonScaleAnim"].speed = 1;
        noButton.GetComponent<Animation>().Play("PlayButtonScaleAnim");
        StopCoroutine("ShowNextMessage");
    }
}
