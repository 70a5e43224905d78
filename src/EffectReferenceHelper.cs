/*
 * When destroyed during play, passes data to Effect.RestoreData if isTrigger and Effect.ObjExsist
 * hold.
 */
using UnityEngine;

public class EffectReferenceHelper : MonoBehaviour
{
    public Effect.EffectData data;
    public bool isTrigger = true;

    void OnDestroy()
    {
        if (isTrigger && Application.isPlaying && Effect.ObjExsist)
        {
            Effect.RestoreData(data);
        }
    }
}
