using System.Collections.Generic;
using UnityEngine;

namespace TORBEBEX
{
    /// <summary>
    /// A route through its waypoints, open at both ends.
    /// </summary>
    public class OpenPath : MonoBehaviour
    {
        public List<Transform> Waypoints = new List<Transform>();
        [HideInInspector]
        public List<RoutePoint> RoutePoints = new List<RoutePoint>();

        /// <summary>
        /// One point per waypoint, heading to the next one; the last keeps the heading before it.
        /// </summary>
        public void Init()
        {
            RoutePoints.Clear();
            Vector3 direction = Vector3.zero;
            for (int i = 0; i < Waypoints.Count; ++i)
            {
                if (i + 1 < Waypoints.Count)
                    direction = Waypoints[i + 1].position - Waypoints[i].position;
                RoutePoints.Add(new RoutePoint(Waypoints[i].position, direction));
            }
        }
    }
}
