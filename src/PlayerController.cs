/*
 * Places the selected taxi at the current level's spawn point, activates it, and half a second
 * later sets the camera's far clip for that level. resetCar moves the taxi to the last checkpoint
 * recorded by PickandDropController.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerController : MonoBehaviour
{

    public GameObject[] taxis;

    public GameObject[] playerPositions;


    public float[] camFarLevel;
    // Use this for initialization
    void Start()
    {
        // Constants.selectedTaxi indexes taxis, while Constants.level indexes both playerPositions
        // and camFarLevel, so those two arrays are ordered by level.
        taxis[Constants.selectedTaxi].transform.position = playerPositions[Constants.level].transform.position;
        taxis[Constants.selectedTaxi].transform.rotation = playerPositions[Constants.level].transform.rotation;
        taxis[Constants.selectedTaxi].SetActive(true);
        StartCoroutine(waitForSetFar());
    }

    IEnumerator waitForSetFar()
    {
        yield return new WaitForSeconds(0.5f);
        Camera.main.far = camFarLevel[Constants.level];
    }
    // Update is called once per frame
    void Update()
    {

    }

    public void resetCar()
    {
        // With no stored checkpoint the taxi keeps its current position and rotation.
        if (PickandDropController.lastVisitPoint != null)
        {
            taxis[Constants.selectedTaxi].transform.position = PickandDropController.lastVisitPoint.position;
            taxis[Constants.selectedTaxi].transform.rotation = PickandDropController.lastVisitPoint.rotation;
        }
        else
        {
            taxis[Constants.selectedTaxi].transform.position = taxis[Constants.selectedTaxi].transform.position;
            taxis[Constants.selectedTaxi].transform.rotation = taxis[Constants.selectedTaxi].transform.rotation;
        }
        //reset to last safety point
    }
}
