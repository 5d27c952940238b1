// Stands in for Simple Waypoint System: splineMove runs this transform along a path's child points.
using UnityEngine;

namespace SWS
{
    public class PathManager : MonoBehaviour { }

    public class splineMove : MonoBehaviour
    {
        public PathManager pathContainer;
        public float speed = 5f;
        int next = -1;   // index of the waypoint being approached; -1 when stopped

        // Starts at the first waypoint and moves through the rest (their current world positions).
        public void StartMove()
        {
            if (pathContainer.transform.childCount == 0) return;
            transform.position = pathContainer.transform.GetChild(0).position;
            next = 1;
        }

        public void Stop() { next = -1; }

        void Update()
        {
            if (next < 0) return;
            Transform path = pathContainer.transform;
            if (next >= path.childCount) { next = -1; return; }
            Vector3 target = path.GetChild(next).position;
            transform.position = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);
            if (transform.position == target) next++;
        }
    }
}
