/*
 * Attaches one trail effect to each target transform, each cloned from a prototype SmoothTrail
 * loaded from the Resources asset "RuningTrail". Start loads the prototype if no instance has yet.
 * Update builds the trails once the prototype exists and then sets trailInit. Enable and Disable
 * start coroutines that wait for trailInit before switching emission on or off.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using PigeonCoopToolkit.Effects.Trails;
using Object = UnityEngine.Object;


public class RoleRunTrail : MonoBehaviourEx
{
    public Transform[] targetAy;
    public float lifeTime = 1.5f;

    public List<SmoothTrail> smoothList = new List<SmoothTrail>();

    /// <summary>
    /// Static, so the prototype is loaded once and shared by every instance. The loaded copy stays
    /// in the scene with Emit turned off.
    /// </summary>
    private static SmoothTrail protoTrail;
    bool trailInit;


    public IEnumerator Start()
    {
        if (protoTrail == null)
        {
            yield return CoroutineMgr.StartCoroutineEx(Load()).coroutine;
        }
    }

    /// <summary>
    /// Enable is called right away; its coroutine waits until Update has built the trails.
    /// </summary>
    public static RoleRunTrail Create(GameObject where, Transform[] transAy)
    {
        RoleRunTrail roleruntrail = where.AddComponent<RoleRunTrail>();
        roleruntrail.targetAy = transAy;
        roleruntrail.Enable();

        return roleruntrail;
    }

    IEnumerator Load()
    {
        RMSUnityObject tempObject = new RMSUnityObject();
        tempObject.data = Resources.Load("RuningTrail");

        // If the resource is missing, protoTrail stays null, Update never builds trails, and
        // pending Emit coroutines keep polling.
        if (tempObject.data == null) yield break;
        GameObject protoObj = Instantiate(tempObject.data) as GameObject;
        if (!protoObj) yield break;

        protoTrail = protoObj.GetComponent<SmoothTrail>();
        protoTrail.Emit = false;
        // The lifeTime of whichever instance loaded the prototype applies to every trail cloned
        // from it.
        protoTrail.TrailData.Lifetime = lifeTime;
    }

    void Update()
    {
        if (trailInit)
        {
            return;
        }

        if (!protoTrail)
        {
            return;
        }

        // Runs once: trailInit stops any further rebuilding here.
        SetRunTaril();
        trailInit = true;
    }



    public void Enable()
    {
        CoroutineMgr.StartCoroutineEx(Emit(true));
    }

    public void Disable()
    {
        CoroutineMgr.StartCoroutineEx(Emit(false));
    }

    void SetRunTaril()
    {
        foreach (Transform trans in targetAy)
        {
            // Each clone is parented with zero local offset, so it follows its target transform
            // exactly.
            SmoothTrail trail = Instantiate(protoTrail) as SmoothTrail;
            trail.transform.parent = trans;
            trail.transform.localPosition = Vector3.zero;
            trail.transform.localRotation = Quaternion.Euler(Vector3.zero);
            trail.transform.localScale = Vector3.one;

            smoothList.Add(trail);
        }
    }

    /// <summary>
    /// Destroys the current trails, builds new ones on the new targets straight away and turns
    /// emission back on.
    /// </summary>
    public void Reset(Transform[] transAy)
    {
        foreach (SmoothTrail trail in smoothList)
        {
            Destroy(trail.gameObject);
        }
        smoothList.Clear();

        targetAy = transAy;

        SetRunTaril();
        Enable();
    }

    IEnumerator Emit(bool isEmit)
    {
        // Polls every 0.3 seconds, so the switch takes effect up to 0.3 seconds after the trails
        // exist.
        while (!trailInit)
        {
            yield return new WaitForSeconds(0.3f);
        }

        foreach (SmoothTrail trail in smoothList)
        {
            trail.Emit = isEmit;
        }
    }
}
