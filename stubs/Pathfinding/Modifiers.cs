// Stands in for the A* Pathfinding Project's path modifiers (Pathfinding.FunnelModifier, which
// straightens a path through its navigation mesh, and RadiusModifier, which keeps its corners
// radius away from obstacles). A straight two-point path has no corners, so they hold their
// settings and change nothing.
using UnityEngine;

namespace Pathfinding
{
    public class FunnelModifier : MonoBehaviour
    {
    }

    public class RadiusModifier : MonoBehaviour
    {
        public float radius = 1f;
    }
}
