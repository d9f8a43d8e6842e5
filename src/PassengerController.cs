using System.Collections;
using UnityEngine;

/// <summary>
/// A passenger waiting at a pick point. On the point's trigger objects, tagged PickPoint, it is the
/// receiver of PickPassengers, which boards the point's waiting passengers.
/// </summary>
public class PassengerController : MonoBehaviour
{
    public float walkSpeed = 2f;

    /// <summary>
    /// Each waiting passenger of the point becomes a child of the car at once, takes one of the
    /// car's paths and walks to it.
    /// </summary>
    void PickPassengers(SWS.PathManager[] paths)
    {
        int seat = 0;
        foreach (PassengerController passenger in transform.parent.GetComponentsInChildren<PassengerController>())
        {
            if (passenger.tag != "PickPoint")
            {
                Transform path = paths[seat++ % paths.Length].transform;
                passenger.transform.parent = path.parent;
                passenger.StartCoroutine(passenger.WalkTo(path));
            }
        }
    }

    /// <summary>
    /// Counts the passenger in Constants.pickPassengerCount once seated.
    /// </summary>
    IEnumerator WalkTo(Transform path)
    {
        while ((path.position - transform.position).magnitude > 0)
        {
            transform.position = Vector3.MoveTowards(transform.position, path.position, walkSpeed * Time.deltaTime);
            yield return null;
        }
        Constants.pickPassengerCount++;
    }

    /// <summary>
    /// Takes the passenger out of the car, where it stands at the drop point.
    /// </summary>
    public void DropPassenger()
    {
        transform.parent = null;
    }
}
