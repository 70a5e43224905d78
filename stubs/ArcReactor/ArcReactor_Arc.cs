// Stands in for ArcReactor (ArcReactor_Arc, the lightning-arc renderer). It holds the arc's shape
// points and their destruction flags as the game sets them, and draws nothing.
using UnityEngine;

public class ArcReactor_Arc : MonoBehaviour
{
    public Transform[] shapeTransforms;
    public bool[] transformsDestructionFlags;
}
