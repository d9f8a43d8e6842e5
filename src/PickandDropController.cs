/*
 * Attached to the car, this code detects parking at pick and drop points by counting the tagged
 * trigger colliders it overlaps. When the count reaches three, it runs the pickup or drop
 * sequence. Other tagged triggers record lastVisitPoint for PlayerController.resetCar and set the
 * camera's far clip. After a park the car is frozen through ControlOnOff(true), and CheckControls
 * polls every 3 seconds until the passenger count matches Constants.pickPassengerCount, then
 * unfreezes the car 3 seconds later. A drop also awards coins and then either rings the next phone
 * call or completes the game.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PickandDropController : MonoBehaviour
{
    /// <summary>
    /// Collected from children in Start and sent to the pick point's PickPassengers receiver.
    /// </summary>
    SWS.PathManager[] paths;

    GameObject[] sitPos;

    /// <summary>
    /// The number of PickPoint or DropPoint triggers currently overlapped; a count of three means
    /// the car is parked correctly, and parked keeps the sequence from starting twice.
    /// </summary>
    int parkCounter;
    bool parked;

    PassengerController[] passengerController;
    Component[] components;
    /// <summary>
    /// Static so PlayerController can read it; a LastVisitCheckPoint sets it and a "city" trigger
    /// clears it.
    /// </summary>
    public static Transform lastVisitPoint;
    // Use this for initialization
    void Start()
    {
        lastVisitPoint = null;
        paths = GetComponentsInChildren<SWS.PathManager>();


    }


    // Update is called once per frame
    void Update()
    {
        // The reset button is shown only while a checkpoint is stored.
        if (lastVisitPoint)
        {
            GameUIController.instance.resetButton.SetActive(true);
        }
        else
        {
            GameUIController.instance.resetButton.SetActive(false);
        }
    }

    private void OnTriggerEnter(Collider other)
    {


        if (other.tag == "PickPoint")
        {

            // Entering a spot made of three triggers gives counts 1 and 2, which start WrongParked
            // checks, and then 3, which starts the pickup.
            parkCounter++;

            Debug.Log(parkCounter);
            if (!parked && parkCounter == 3)
            {
                // Cancels any CheckControls polling left over from an earlier park.
                CancelInvoke();
                GameUIController.instance.ParkingMessageShow("");
                parked = true;

                StartCoroutine(TaxiParkedForPick(other.gameObject));
            }
            else if (parkCounter < 3)
            {
                // Each partial overlap starts a 4-second check that shows "Wrong Parking" only if
                // the car is still not parked by then.
                StartCoroutine(WrongParked(4f));
            }

        }
        if (other.tag == "DropPoint")
        {
            parkCounter++;

            if (!parked && parkCounter == 3)
            {
                CancelInvoke();
                GameUIController.instance.ParkingMessageShow("");
                parked = true;

                StartCoroutine(TaxiParkedForDrop(other.gameObject));
            }
            else if (parkCounter != 3)
            {
                StartCoroutine(WrongParked(4f));
            }

        }
        if (other.tag == "LastVisitCheckPoint")
        {
            lastVisitPoint = other.transform;
            // The far clip is 100 at checkpoints and offroad and 250 in the city.
            Camera.main.far = 100;
        }
        if (other.tag == "city")
        {
            Camera.main.far = 250;
            lastVisitPoint = null;
        }
        if(other.tag=="offroad")
        {
            Camera.main.far = 100;
        }

    }
    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "PickPoint")
        {
            // The count is clamped at zero, because a successful park resets it to 0 while
            // triggers are still overlapped.
            if (parkCounter > 0)
            {
                parkCounter--;
            }
            StopCoroutine("TaxiParkedForPick");
            // Leaving a trigger clears parked so the spot can trigger again, and unfreezes the
            // car.
            parked = false;

            ControlOnOff(false);
        }
        if (other.tag == "DropPoint")
        {
            if (parkCounter > 0)
            {
                parkCounter--;
            }
            StopCoroutine("TaxiParkedForDrop");
            parked = false;

            ControlOnOff(false);
        }
    }
    IEnumerator WrongParked(float t)
    {
        yield return new WaitForSeconds(t);
        if (!parked)
        {

            GameUIController.instance.ParkingMessageShow("Wrong Parking");
            yield return new WaitForSeconds(3f);
            GameUIController.instance.ParkingMessageShow("");
        }
        else
        {
            StopCoroutine("WrongParked");
        }
    }

    IEnumerator waitToClearMessage() {
        yield return new WaitForSeconds(4f);
        GameUIController.instance.ParkingMessageShow("");
    
    }


    IEnumerator TaxiParkedForPick(GameObject other)
    {
        // A zero wait defers the parked check past a yield, so an exit in the meantime cancels the
        // sequence.
        yield return new WaitForSeconds(0f);
        if (parked)
        {
            parkCounter = 0;
            GameUIController.instance.ParkingMessageShow("Car Parked Wait");
            StartCoroutine(waitToClearMessage());
            Debug.Log(other.name);
            ControlOnOff(true);

        }
        else
        {
            StopCoroutine("TaxiParkedForPick");
            ControlOnOff(false);
        }

        if (parked)
        {
            // A pickup resets controls, activates the next positions, starts polling after 1
            // second and then every 3, sends the paths to the point, and hides the sibling "p"
            // object under the point's parent.
            GameControl.manager.ResetControls();
            LevelController.instance.ActivePickAndDropPositions();
            InvokeRepeating("CheckControls", 1, 3);

            other.SendMessage("PickPassengers", paths, SendMessageOptions.DontRequireReceiver);
            other.transform.parent.Find("p").gameObject.SetActive(false);

        }
        else
        {
            yield return null;
        }

    }
    IEnumerator TaxiParkedForDrop(GameObject other)
    {
        yield return new WaitForSeconds(0f);
        if (parked)
        {
            parkCounter = 0;
            GameUIController.instance.ParkingMessageShow("Car Parked Wait");
            StartCoroutine(waitToClearMessage());
            ControlOnOff(true);
        }
        else
        {
            StopCoroutine("TaxiParkedForDrop");
            ControlOnOff(false);
        }
        if (parked)
        {
            GameControl.manager.ResetControls();
            InvokeRepeating("CheckControls", 1, 3);
            passengerController = GetComponentsInChildren<PassengerController>();
            // Awards 500 to 999 coins, because Random.Range on ints excludes its maximum.
            PlayerPrefs.SetInt(Constants.totalCoins, PlayerPrefs.GetInt(Constants.totalCoins) + Random.Range(500, 1000));
            GameUIController.instance.timer.SetActive(false);
            // While positions remain the next call rings; otherwise the game is completed.
            if (Constants.activeCounter < Constants.totalPositions)
            {

                PhoneCallController.instance.CallMakeFirst();

            }
            else
            {
                GameUIController.instance.GameCompleted();
            }

            other.transform.parent.Find("p").gameObject.SetActive(false);

            for (int i = 0; i < passengerController.Length; i++)
            {
                passengerController[i].DropPassenger();
            }
        }
        else
        {
            yield return null;
        }
    }


    /// <summary>
    /// With freeze true the panel is hidden, control is disabled and the rigidbody is made
    /// kinematic; the default false reverses all three.
    /// </summary>
    public void ControlOnOff(bool freeze = false)
    {
        GameUIController.instance.panel.SetActive(!freeze);
        GetComponent<RCC_CarControllerV3>().SetCanControl(!freeze);
        GetComponent<Rigidbody>().isKinematic = freeze;
    }
    void CheckControls()
    {
        components = GetComponentsInChildren<PassengerController>();
        // Once the passenger count matches the number of PassengerController children, the count
        // resets, polling stops and the car is unfrozen 3 seconds later.
        if (Constants.pickPassengerCount == components.Length)
        {
            Constants.pickPassengerCount = 0;
            Invoke("activeControlTest", 3f);
            CancelInvoke("CheckControls");
        }


    }

    void activeControlTest()
    {
        ControlOnOff(false);
    }
}
