// Stands in for the A* Pathfinding Project (Pathfinding.NavmeshCut): an obstacle that cuts a hole
// in the navigation mesh. With no navigation mesh here it holds its shape and cuts nothing.
using UnityEngine;

namespace Pathfinding
{
    public class NavmeshCut : MonoBehaviour
    {
        public enum MeshType
        {
            Rectangle,
            Circle,
            CustomMesh,
        }

        public MeshType type;
        public Vector2 rectangleSize = new Vector2(1f, 1f);
        public float height = 1f;
        public bool useRotation;
    }
}
