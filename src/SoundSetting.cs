/*
 * Keeps the sound setting in PlayerPrefs under Constants.soundPref, with 1 for on and 0 for off,
 * and defaults to on. It applies the setting to AudioListener.volume and shows the one button that
 * matches it.
 */
using UnityEngine;

public class SoundSetting : MonoBehaviour
{
    public GameObject soundOnButton;

    public GameObject soundOffButton;
    // Use this for initialization
    void Start()
    {
        if (!PlayerPrefs.HasKey(Constants.soundPref))
        {
            PlayerPrefs.SetInt(Constants.soundPref, 1);
        }


        // A stored value other than 0 or 1 matches neither branch, which leaves the volume and
        // buttons as they are.
        if (PlayerPrefs.GetInt(Constants.soundPref) == 1)
        {
            AudioListener.volume = 1;
            soundOffButton.SetActive(false);
            soundOnButton.SetActive(true);
        }

        if (PlayerPrefs.GetInt(Constants.soundPref) == 0)
        {
            AudioListener.volume = 0;
            soundOffButton.SetActive(true);
            soundOnButton.SetActive(false);
        }

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SoundOff()
    {
        // The preference is written at once, so the next scene's Start reads the new setting.
        PlayerPrefs.SetInt(Constants.soundPref, 0);
        AudioListener.volume = 0;
        soundOffButton.SetActive(true);
        soundOnButton.SetActive(false);
    }


    public void SoundOn()
    {
        PlayerPrefs.SetInt(Constants.soundPref, 1);
        AudioListener.volume = 1;
        soundOffButton.SetActive(false);
        soundOnButton.SetActive(true);
    }
}
