/*
 * Component that attaches a single ushort id to its GameObject.
 */
using UnityEngine;

public class SeqEffectData : MonoBehaviour 
{
    public ushort id;
}
