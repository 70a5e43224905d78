// Stands in for the Swift Shadows asset's SwiftShadow component (a blob shadow under a model). Nothing is
// drawn here: it is a plain component that the game's code finds and removes.
using UnityEngine;

public class SwiftShadow : MonoBehaviour
{
}
