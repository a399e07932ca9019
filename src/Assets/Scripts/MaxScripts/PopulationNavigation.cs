/*
 * Keeps the board as a square around a center point and uses it for steering queries.
 * SetBoardParameters stores the size and center and builds four boundary planes, which
 * CheckBoundsPlanes needs. Random destinations are drawn inside the square and redrawn while a
 * vertical raycast hits the bounds_layer colliders. CalculateWayPoints gives a one-point route to
 * the destination.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BoardKings.Population.MaxScripts
{
    public class PopulationNavigation : Connected
    {
        /// <summary>
        /// положение центра игрового поля
        /// </summary>
        [SerializeField]
        private Vector3 _boardCenter;

        /// <summary>
        /// слой, по которому распознаются разные объекты на сцене
        /// </summary>
        [SerializeField]
        private LayerMask bounds_layer;

        /// <summary>
        /// размер игрового поля
        /// </summary>
        [SerializeField]
        private float _bounds = 4.0f;

        /// <summary>
        /// Half the length of the vertical test ray in IsPointValid; the ray starts this far above
        /// the point.
        /// </summary>
        [SerializeField]
        private float raycastHeight = 4.0f;

        /// <summary>
        /// Filled by SetBoardParameters; while it is empty, CheckBoundsPlanes always returns 10000.
        /// </summary>
        private List<Plane> planes = new List<Plane>();

        /// <summary>
        /// задать размер и положение игрового поля
        /// </summary>
        /// <param name="bounds">размер игрового поля.</param>
        /// <param name="boardCenter">положение центра игрового поля.</param>
        public void SetBoardParameters(float bounds, Vector3 boardCenter)
        {
            _boardCenter = boardCenter;
            _bounds = bounds;


            // Each plane's normal points outward at distance bounds from the center; with center
            // (0,0,0) and bounds 4, the four planes are x=4, x=-4, z=4 and z=-4.
            planes.Add(new Plane(Vector3.right, _boardCenter + Vector3.right * _bounds));
            planes.Add(new Plane(Vector3.left, _boardCenter + Vector3.left * _bounds));
            planes.Add(new Plane(Vector3.forward, _boardCenter + Vector3.forward * _bounds));
            planes.Add(new Plane(Vector3.back, _boardCenter + Vector3.back * _bounds));
        }


        /// <summary>
        /// проверить, не ушёл ли объект за пределы игрового поля
        /// </summary>
        public float CheckBoundsPlanes(Vector3 origin, Vector3 direction)
        {
            // 10000 is the "no plane hit" result; seeding the candidate list with it keeps the
            // minimum at 10000 or below.
            float distance = 10000.0f;
            float d = 0.0f;
            List<float> potentialIntersections = new List<float>();
            potentialIntersections.Add(10000.0f);

            Ray ray = new Ray(origin, direction);
            foreach (Plane p in planes)
            {
                // Plane.Raycast is true only for hits in front of the origin. Starting at (0,0,0)
                // and heading along +x against the x=4 plane, d is 4, because Ray normalizes its
                // direction.
                if (p.Raycast(ray, out d))
                {
                    potentialIntersections.Add(d);
                }
            }

            foreach (float p in potentialIntersections)
            {
                if (p < distance)
                {
                    distance = p;
                }
            }

            if (distance < 10000.0f)
            {
                Debug.DrawRay(origin, direction * distance, Color.black);
            }

            return distance;
        }


        public List<Vector3> CalculateWayPoints(Vector3 startPoint, Vector3 destinationPoint)
        {
            List<Vector3> _wayPoints = new List<Vector3>();

            Vector3 upOffset = Vector3.up * 0.2f;

            // Both ends are raised by 0.2 so the test ray runs just above the ground, and its
            // length is the straight distance between the points.
            Ray ray = new Ray(startPoint + upOffset, destinationPoint + upOffset - (startPoint + upOffset));

            RaycastHit info;
            if (Physics.Raycast(ray, out info, Vector3.Distance(startPoint, destinationPoint), bounds_layer))
            {
                Debug.DrawRay(ray.origin, ray.direction * info.distance, Color.red);
                Debug.DrawLine(destinationPoint, destinationPoint + upOffset, Color.blue);

                Vector3 wayPoint = info.point + Vector3.Cross(ray.direction, Vector3.up) * 0.5f;

                float right = Vector3.Dot(Vector3.Cross(info.normal, Vector3.up), ray.direction);
                float left = Vector3.Dot(Vector3.Cross(info.normal, Vector3.down), ray.direction);

                Debug.DrawLine(info.point, info.point + Vector3.Cross(info.normal, Vector3.up), Color.red);
                Debug.DrawLine(info.point, info.point + Vector3.Cross(info.normal, Vector3.down), Color.blue);

                // In both branches the returned list holds only destinationPoint; the hit branch
                // adds only debug drawing in the Scene view.
                _wayPoints.Add(destinationPoint);
            }
            else
            {
                _wayPoints.Add(destinationPoint);
            }

            return _wayPoints;
        }

        public Vector3 CheckForCollision()
        {
            return Vector3.zero;
        }

        public Vector3 GetRandomDestinationPoint()
        {
            Vector3 p = GetRandomPointInBounds();
            // Keeps drawing new points until IsPointValid accepts one.
            while (!IsPointValid(p))
            {
                p = GetRandomPointInBounds();
            }

            return p;
        }

        private bool IsPointValid(Vector3 point)
        {
            // The ray starts raycastHeight above the point and has length 2 * raycastHeight. With
            // the default of 4, it covers from 4 above the point to 4 below it, and any
            // bounds_layer hit rejects the point.
            Ray ray = new Ray(point + Vector3.up * raycastHeight, Vector3.down);

            RaycastHit info;
            if (Physics.Raycast(ray, out info, raycastHeight * 2, bounds_layer))
            {
                Debug.DrawRay(ray.origin, ray.direction * info.distance, Color.green);
                return false;
            }


            return true;
        }

        private Vector3 GetRandomPointInBounds()
        {
            // x and z are offset from the center by up to ±_bounds, and the holder's y is added to
            // the center's y. For example, center (1,0,2), bounds 4 and holder y 0.5 give x in
            // [-3,5], z in [-2,6] and y = 0.5.
            return _boardCenter + Vector3.forward * Random.Range(-_bounds, _bounds) +
                   Vector3.right * Random.Range(-_bounds, _bounds) +
                   Vector3.up * Connections.Population.PopulationHolder.position.y;
        }
    }
}
