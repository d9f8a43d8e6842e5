using UnityEngine;

namespace SWS
{
    /// <summary>
    /// Stand-in for the waypoint path asset: a path is placed by its transform.
    /// </summary>
    public class PathManager : MonoBehaviour { }
}
