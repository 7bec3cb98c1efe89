// Stand-in for PolyNav's PolyNavAgent: walks its GameObject to a destination on its map at maxSpeed, raising the navigation events.
using System;
using UnityEngine;

namespace PolyNav
{
    public class PolyNavAgent : MonoBehaviour
    {
        public PolyNav2D map;
        public float maxSpeed = 3.5f;
        public float mass = 20f;
        public float slowingDistance = 1f;
        public bool pathPending { get; private set; }

        public event Action OnNavigationStarted;
        public event Action OnDestinationReached;
        public event Action OnDestinationInvalid;

        Vector2? destination;

        public bool SetDestination(Vector2 goal)
        {
            if (map == null)
            {
                OnInvalid();
                return false;
            }
            destination = goal;
            OnNavigationStarted?.Invoke();
            return true;
        }

        public void OnInvalid()
        {
            destination = null;
            OnDestinationInvalid?.Invoke();
        }

        void Update()
        {
            if (destination == null) return;
            Vector2 pos = transform.position, goal = destination.Value;
            Vector2 to = goal - pos;
            float step = maxSpeed * Time.deltaTime;
            bool arrived = to.magnitude <= step;
            Vector2 next = arrived ? goal : pos + to.normalized * step;
            transform.position = new Vector3(next.x, next.y, transform.position.z);
            if (arrived)
            {
                destination = null;
                OnDestinationReached?.Invoke();
            }
        }
    }
}
