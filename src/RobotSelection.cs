/*
 * Drives a taxi selection screen: it cycles through taxi models, shows the stored coin total and
 * the current price, buys taxis with coins saved in PlayerPrefs, and loads the GamePlay scene.
 * Ownership of taxi n is an int under the key "selectedTaxi" plus n, with 1 meaning owned.
 * NextRobot and PrevRobot wrap around the list and write Constants.selectedTaxi, which
 * PlayerController later uses to choose the taxi to spawn.
 */
using UnityEngine;
using UnityEngine.UI;

public class RobotSelection : MonoBehaviour
{
    public GameObject[] Taxis;
    public int[] TaxiPrices;

    int counter;

    bool fire;
    int random;


    public Animation cameraAnim;

    public GameObject playButton;
    public GameObject buyButton;

    public Text totalCashText;
    public Text priceText;


    // Use this for initialization
    void Start()
    {
        // Only the taxi at counter is shown, starting with index 0.
        for (int i = 0; i < Taxis.Length; i++)
        {
            Taxis[i].SetActive(false);
        }

        Taxis[counter].SetActive(true);
        Constants.selectedTaxi = counter;
        //set default pref
        if (!PlayerPrefs.HasKey(Constants.selectedTaxi0))
        {
            PlayerPrefs.SetInt(Constants.totalCoins, 0);
            Debug.Log("pref set");
            PlayerPrefs.SetInt(Constants.selectedTaxi0, 1);
            PlayerPrefs.SetInt(Constants.selectedTaxi1, 0);
            PlayerPrefs.SetInt(Constants.selectedTaxi2, 0);
        }
    }


    // Update is called once per frame
    void Update()
    {
        // Refreshed every frame, so a purchase or a change of taxi shows at once.
        totalCashText.text = "" + PlayerPrefs.GetInt(Constants.totalCoins);
        priceText.text = "" + TaxiPrices[Constants.selectedTaxi] + "$";

    }


    public void FireCheckDown()
    {
        // Holding plays RobotViewAnim forward, and releasing plays it in reverse from its end.
        cameraAnim["RobotViewAnim"].speed = 1;
        cameraAnim.Play();
        fire = true;
    }

    public void FireCheckUp()
    {
        cameraAnim["RobotViewAnim"].speed = -1;
        cameraAnim["RobotViewAnim"].time = cameraAnim["RobotViewAnim"].length;
        cameraAnim.Play();

        fire = false;
    }

    public void NextRobot()
    {
        for (int i = 0; i < Taxis.Length; i++)
        {
            Taxis[i].SetActive(false);
        }

        // Wraps to the start: with three taxis, a counter of 2 becomes 0.
        if (counter < Taxis.Length - 1)
        {
            counter++;
        }
        else
        {
            counter = 0;
        }
        Constants.selectedTaxi = counter;
        string currentBot = "selectedTaxi" + counter;

        // An owned taxi shows Play, and any other taxi shows Buy.
        if (PlayerPrefs.GetInt(currentBot) == 1)
        {
            playButton.SetActive(true);
            buyButton.SetActive(false);
        }
        else
        {
            buyButton.SetActive(true);
            playButton.SetActive(false);
        }

        Taxis[counter].SetActive(true);
    }

    public void PrevRobot()
    {
        for (int i = 0; i < Taxis.Length; i++)
        {
            Taxis[i].SetActive(false);
        }


        if (counter > 0)
        {
            counter--;
        }
        else
        {
            // Wraps from the first taxi back to the last.
            counter = Taxis.Length - 1;
        }
        Debug.Log(counter);
        Constants.selectedTaxi = counter;
        Taxis[counter].SetActive(true);
        string cBot = "selectedTaxi" + counter;

        if (PlayerPrefs.GetInt(cBot) == 1)
        {
            playButton.SetActive(true);
            buyButton.SetActive(false);
        }
        else
        {
            buyButton.SetActive(true);
            playButton.SetActive(false);
        }
        Debug.Log(PlayerPrefs.GetInt(cBot) + "   :   " + cBot);
    }

    public void Play()
    {
        Application.LoadLevel("GamePlay");
    }

    public void Buy()
    {
        // Buying needs coins at least equal to the price; a 1500 price with 2000 coins leaves 500
        // and marks the taxi owned.
        if (TaxiPrices[Constants.selectedTaxi] <= PlayerPrefs.GetInt(Constants.totalCoins))
        {
            string cBot = "selectedTaxi" + counter;
            Debug.Log(Constants.selectedTaxi + "    :    " + cBot);
            PlayerPrefs.SetInt(cBot, 1);
            PlayerPrefs.SetInt(Constants.totalCoins, PlayerPrefs.GetInt(Constants.totalCoins) - TaxiPrices[Constants.selectedTaxi]);
            playButton.SetActive(true);
            buyButton.SetActive(false);
        }
    }
}
