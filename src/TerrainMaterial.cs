/*
 * An empty MonoBehaviourEx subclass that adds no fields or behaviour.
 */
using UnityEngine;

public class TerrainMaterial : MonoBehaviourEx
{
}
