// Stand-in for Smart 2D Waypoints' Path: a waypoint path component (the game only keeps a list of them).
using UnityEngine;

namespace Assets.Plugins.Smart2DWaypoints.Scripts
{
    public class Path : MonoBehaviour
    {
    }
}
