// Stands in for the A* Pathfinding Project (Pathfinding.Seeker): the component that asks AstarPath
// for a path and hands the answer to the caller's callback.
using UnityEngine;

namespace Pathfinding
{
    public class Seeker : MonoBehaviour
    {
        public Path StartPath(Vector3 start, Vector3 end, OnPathDelegate callback)
        {
            Path path = new Path();
            path.startPoint = start;
            path.endPoint = end;
            path.callback = callback;
            path.seeker = this;
            AstarPath.active.Enqueue(path);
            return path;
        }
    }
}
