// Stands in for the A* Pathfinding Project (Pathfinding.Path): a path request and its answer, the
// points to walk through (vectorPath, the start first), or error.
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
    public delegate void OnPathDelegate(Path p);

    public class Path
    {
        public Vector3 startPoint;
        public Vector3 endPoint;
        public List<Vector3> vectorPath;
        public bool error;
        public OnPathDelegate callback;
        internal Seeker seeker;

        internal void Complete()
        {
            // A seeker destroyed while its path waited gets no answer.
            if (callback != null && seeker != null)
            {
                callback(this);
            }
        }
    }
}
