/*
 * Gives a sequence actor a placeholder body in the editor and a real role model at play time. In
 * edit mode, Start parents a cylinder at this transform's origin. At run time SeqTestScene first
 * removes the placeholder with DestoryTempModle, then calls Init to build the RoleController, then
 * awaits UpdateBody. Init must come before UpdateBody or WaitforAnimator, because both read
 * roleController.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

[ExecuteInEditMode]
public class SeqPlantModelSetter : MonoBehaviourEx 
{
    [SerializeField]
    private GameObject tempBody;
    protected RoleController roleController;

    void Start()
    {
        if (Application.isPlaying)
            return;

        ReloadBody();
    }

    public void ReloadBody()
    {
        // Returns early while a body exists, so repeated Start calls in edit mode don't stack
        // placeholders.
        if (tempBody)
            return;

        UnityEngine.Object modelRes = null;
       
        if (modelRes)
            tempBody = UnityEngine.Object.Instantiate(modelRes) as GameObject;
        else
            tempBody = GameObject.CreatePrimitive(PrimitiveType.Cylinder);

        tempBody.transform.parent = transform;
        tempBody.transform.localPosition = Vector3.zero;
        tempBody.transform.localRotation = Quaternion.identity;
    }

    public void DestoryTempModle()
    {
        if (tempBody)
            GameObject.DestroyImmediate(tempBody);
    }

    public virtual void Init()
    {
        roleController = NGUITools.AddMissingComponent<RoleController>(this.gameObject);
        roleController.modelController = roleController.gameObject.AddComponent<ModelController>();
        roleController.kind = EObject.Npc;

        PlantObjectController plant = gameObject.GetComponent<PlantObjectController>();
        // Init requires a PlantObjectController on the same GameObject. Its parameter becomes the
        // appearance's model id.
        roleController.appearance = new Appearance(Stage.Inst.GetFreeRoleId(), (ushort)plant.parameter, true);
    }

    public IEnumerator WaitforAnimator()
    {
        float timeOut = 2.0f;
        float waitTime = 0.5f;

        float t = 0.0f;


        //这里考虑到有时候初始化不及时。所以多等一两帧。。
        while (!roleController.modelController.animator)
        {
            yield return new WaitForSeconds(waitTime);
            t += waitTime;

            if (t >= timeOut)
                yield break;
        }
    }

    public IEnumerator UpdateBody()
    {
        // Runs the model controller's UpdateBody through CoroutineMgr and finishes only when that
        // coroutine does.
        yield return CoroutineMgr.StartCoroutineEx(roleController.modelController.UpdateBody(roleController.transform, roleController.appearance, false)).coroutine;
    }
}
