/*
 * Pairs a position with a direction vector and stores both exactly as given.
 */
using UnityEngine;

namespace TORBEBEX
{
    public struct RoutePoint
    {
        public Vector3 position;
        public Vector3 direction;


        public RoutePoint(Vector3 position, Vector3 direction)
        {
            this.position = position;
            this.direction = direction;
        }

    }
}
