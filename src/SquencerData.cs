/*
 * Binds a WellFired uSequencer's timeline containers to scene objects, then restores or removes
 * those objects when playback ends. SetTarget is a coroutine run before playback: it matches each
 * SquenceUnit to the container named "Timelines for " plus the unit's name, and fills that
 * container's AffectedObject. It waits for any NPC models and effects that are still loading, then
 * applies start transforms and wires event targets, look-at targets and observer cameras by name.
 * Last, it plays the optional camera transitions and sets isInit. The delete and rebind lists it
 * fills are read back by DeleteSeqTempDatas, which it hooks to PlaybackFinished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using DG.Tweening;
using WellFired;
using UnityEngine;

/// <summary>
/// Squence Tempalte
/// </summary>
[Serializable]
public class SquencerData : MonoBehaviourEx
{
    /// <summary>
    /// default datatype
    /// </summary>
    public enum DataType
    {
        Player,
        NPC,
        MainCamera,
        Effect,
        Audio ,
        Else,
        BGM,//BGM use for sounds event type
        Sub_Camera1,
        Sub_Camera2,
        NonePeoplePlantObject
    }

    /// <summary>
    /// Chooses how the main camera reaches the MainCamera unit's start pose before playback: a
    /// DOTween move, rotate and scale, or a fade to black.
    /// </summary>
    public enum TrasitionType
    {
        CameraLerp,
        CameraFade
    }

    /// <summary>
    /// One step of the transition queue; time is in seconds and serves both as the tween duration
    /// and as the wait before the next step.
    /// </summary>
    [Serializable]
    public class TrasitionData
    {
        public TrasitionType type;
        public float time;
    }

    /// <summary>
    /// Data used in Sequence
    /// </summary>
    [Serializable]
    public class SquenceUnit
    {
        /// <summary>
        /// Start transform that SetTarget applies to the bound object before playback; for the
        /// Player unit, startScale is overwritten with the player's current scale.
        /// </summary>
        public Vector3 startPos;
        public Vector3 startScale;
        public Quaternion startRotation;

        /// <summary>
        /// Must equal the suffix of a container named "Timelines for &lt;name&gt;", and is also the
        /// key that event TargetNames and look-at path suffixes are matched against.
        /// </summary>
        public string name;
        public DataType type;
        /// <summary>
        /// For NPC units, true means id is a stage NPC id that resolves to existing roles; false
        /// means id is an NPC data id and a new model is loaded. Only NPC units read this flag.
        /// </summary>
        public bool useStageID = false;
        /// <summary>
        /// Meaning depends on type: NPC data id or stage id, effect id, or plant id. It is cast to
        /// ushort at each use, so 70000 becomes 4464.
        /// </summary>
        public int id;
    }

    [SerializeField]
    public SquenceUnit[] datas;

    /// <summary>
    /// Played in array order at the end of SetTarget; may be null or empty.
    /// </summary>
    public TrasitionData[] trasition;

    /// <summary>
    /// False while SetTarget is running and true only once it reaches its end; an early exit leaves
    /// it false.
    /// </summary>
    [HideInInspector]
    public bool isInit = false;

    /// <summary>
    /// temp NPCdata to delete
    /// </summary>
    private List<GameObject> deleteTarget = new List<GameObject>();

    /// <summary>
    /// temp effectdata to delete
    /// </summary>
    private List<GameObject> deleteEffect = new List<GameObject>();

    /// <summary>
    /// temp object to delete
    /// </summary>
    private List<GameObject> deleteObject = new List<GameObject>();

    /// <summary>
    /// Player and stage-NPC controllers whose animator flags are reset by RebindObjects after
    /// playback.
    /// </summary>
    private List<ModelController> rebindObjects = new List<ModelController>();

    /// <summary>
    /// Role ids of existing stage NPCs that were borrowed for this sequence; cleared when playback
    /// finishes.
    /// </summary>
    public List<uint> usedStageNpcID = new List<uint>();

    /// <summary>
    /// Shared buffer for building container and model names; it is reset by setting Length to 0
    /// before each use.
    /// </summary>
    private StringBuilder strBuilder = new StringBuilder();

    /// <summary>
    /// destory all cache obj
    /// </summary>
    /// <param name="seq"></param>
    private void DeleteSeqTempDatas(USSequencer seq)
    {
        // Runs on PlaybackFinished: destroys every object the sequence created, resets the
        // animators of borrowed characters, and forgets the borrowed stage ids.
        DeleteObject();
        DeleteSeqNPC();
        DeleteEffect();
        RebindObjects();
        usedStageNpcID.Clear();
    }


    private void DeleteObject()
    {
        if (deleteObject.Count > 0)
        {
            for (int i = 0; i < deleteObject.Count; i++)
            {
                // Unity defers the actual destruction to the end of the frame, so clearing the
                // list right after is fine.
                UnityEngine.Object.Destroy(deleteObject[i]);
            }
            deleteObject.Clear();
        }
    }
    private void DeleteSeqNPC()
    {
        if (deleteTarget.Count > 0)
        {
            for (int i = 0; i < deleteTarget.Count; i++)
            {
                UnityEngine.Object.Destroy(deleteTarget[i]);
            }
            deleteTarget.Clear();
        }
    }
    private void DeleteEffect()
    {
        if (deleteEffect.Count > 0)
        {
            for (int i = 0; i < deleteEffect.Count; i++)
            {
                UnityEngine.Object.Destroy(deleteEffect[i]);
            }
            deleteEffect.Clear();
        }
    }

    private void RebindObjects()
    {
        // Each controller without an animator is skipped; the rest get their jump, dizzy, fall and
        // grounded flags cleared and pushed to the animator.
        if (rebindObjects.Count > 0)
        {
            for (int i = 0; i < rebindObjects.Count; i++)
            {
                ModelController mc = rebindObjects[i];
                if(!mc.animator)
                {
                    continue;
                }
                mc.FJump = false;
                mc.Dizzy = false;
                mc.Fall = false;
                mc.Grounded = false;
                mc.UpdateAnimatorValue(true);
            }
        }
    }

    /// <summary>
    /// set target while in Squence
    /// </summary>
    public IEnumerator SetTarget()
    {
        // isInit is reset first so that callers polling it see false until every binding and
        // transition below has finished.
        isInit = false;
        deleteTarget.Clear();
        var seq  = gameObject.GetComponent<USSequencer>();
        Dictionary<string, Transform> targetDic = new Dictionary<string, Transform>();
        List<KeyValuePair<Transform, SquenceUnit>> startUpList = new List<KeyValuePair<Transform, SquenceUnit>>();
        Dictionary<SquenceUnit, USTimelineContainer> containerDic = new Dictionary<SquenceUnit, USTimelineContainer>();

        if (!seq)
        {
            yield break;
        }

        USTimelineContainer target;
        CObjLoad obload;
        Stack<CObjLoad> stwait = new Stack<CObjLoad>();

        //  find TimelineContainers in seq
        for (int i = 0; i < datas.Length; i++)
        {
            target = null;
            for (int j = 0; j < seq.TimelineContainers.Length; j++)
            {
                strBuilder.Length = 0;
                strBuilder.Append("Timelines for ");
                strBuilder.Append(datas[i].name);
                if (seq.TimelineContainers[j].name.Equals(strBuilder.ToString()))
                {
                    target = seq.TimelineContainers[j];
                    // A container already bound to an earlier unit is passed over, so two units
                    // with the same name can take two distinct containers with that name. If none
                    // is left free, target stays on the last match but the unit is not recorded in
                    // containerDic.
                    if (containerDic.ContainsValue(target))
                        continue;
                    containerDic.Add(datas[i], target);
                    break;
                }
            }

            if (target == null)
            {
                Debug.LogError("Cant find TimeContainer name: Timelines for " + datas[i].name);
                continue;
            }

            // A container that already has an AffectedObject keeps it: NPC units leave it
            // untouched and Effect units just reactivate it. Both are still in containerDic, so
            // the later loops still handle them.
            if (target.AffectedObject)
            {
                if (datas[i].type == DataType.NPC)
                {
                    continue;
                }
                if (datas[i].type == DataType.Effect)
                {
                    target.AffectedObject.gameObject.SetActive(true);
                    continue;
                }
            }

            switch (datas[i].type)
            {
                case DataType.MainCamera:
                    target.AffectedObject = CameraController.Inst.transform;
                    break;
                case DataType.NPC:
                    if (datas[i].useStageID)
                    {
                        // Each matching role that is present on the stage is activated and bound;
                        // the loop stops at the first one found, and that role is recorded so it
                        // can be reset and released after playback.
                        HashSet<uint> roldIDs = Stage.Inst.GetRoleIdByNpcStageId((ushort)datas[i].id);
                        if (roldIDs == null)
                        {
                            Debug.LogError("the role with StageID: " + datas[i].id + " dosnt exsit");
                            break;
                        }
                        foreach (uint roleId in roldIDs)
                        {
                            if (Stage.Inst.roles.ContainsKey(roleId))
                            {
                                Stage.Inst.roles[roleId].SetActive(true);
                                target.AffectedObject = Stage.Inst.roles[roleId].transform;
                                rebindObjects.Add(Stage.Inst.roles[roleId].modelController);
                                usedStageNpcID.Add(roleId);
                                break;
                            }
                        }
                    }
                    else
                    {
                        NpcData ndata;
                        Dictionary<ushort, NpcData> npcdata = Data.Inst.npcData;

                        if (!npcdata.TryGetValue((ushort)datas[i].id, out ndata))
                        {
                            Debug.LogError("Worng NPC ID Which is :" + datas[i].id);
                            // An unknown NPC id ends the whole coroutine here, so later units are
                            // not bound, no PlaybackFinished handler is added and isInit stays
                            // false.
                            yield break;
                        }

                        // The model is created without a parent and loaded asynchronously; the
                        // container is bound only in CObjLoad.OnLoaded, so loaders are queued on
                        // stwait and awaited below.
                        uint roleId = Stage.Inst.GetFreeRoleId();
                        Appearance ap = new Appearance(roleId, (ushort)datas[i].id, false);

                        // creat npc
                        strBuilder.Length = 0;
                        strBuilder.Append("SeqModel");
                        strBuilder.Append(datas[i].id);
                        GameObject modelObj = new GameObject(strBuilder.ToString());
                        ModelController modelController = modelObj.AddComponent<ModelController>();
                        obload = new CObjLoad();
                        obload.sunit = datas[i];
                        obload.target = target;
                        obload.modelObj = modelObj;
                        obload.cex = CoroutineMgr.StartCoroutineEx(modelController.UpdateBody(modelController.transform, ap, false, true, true), obload.OnLoaded);
                        stwait.Push(obload);
                    }
                    break;
                case DataType.Player:
                    // Polls once per frame until the player's model has an animator, since the
                    // reset below needs it.
                    while (Stage.Inst.player.modelController.animator == null)
                    {
                        yield return null;
                    }
                    target.AffectedObject = Stage.Inst.player.transform;
                    Stage.Inst.player.modelController.animator.ResetTrigger(Consts.Animator_Trigger_Hit);
                    rebindObjects.Add(Stage.Inst.player.modelController);
                    //save player startscale
                    datas[i].startScale = Stage.Inst.player.transform.localScale;
                    break;
                case DataType.Effect:
                    obload = new CObjLoad();
                    obload.sunit = datas[i];
                    obload.target = target;
                    obload.effectid = (ushort)datas[i].id;
                    // The effect prefab is only preloaded here; OnLoaded creates the instance and
                    // binds it once the preload coroutine reports back.
                    obload.cex = CoroutineMgr.StartCoroutineEx(Effect.PreLoad(obload.effectid), obload.OnLoaded);
                    stwait.Push(obload);
                    break;
                case DataType.Audio://useless,bucause AudioManager use pool to manage Audio gameObject
                    {
                        GameObject tempAudio = new GameObject("SeqAuido");
                        target.AffectedObject = tempAudio.transform;
                        deleteObject.Add(tempAudio);
                    }
                    break;
                case DataType.Sub_Camera1:
                    target.AffectedObject = SquencerMgr.SubCamera1.transform;
                    break;
                case DataType.Sub_Camera2:
                    target.AffectedObject = SquencerMgr.SubCamera2.transform;
                    break;
                case DataType.NonePeoplePlantObject:
                    // The plant's position comes from startPos passed in here, so plant units are
                    // left out of the start-transform pass below.
                    PlantObjectController plantObj = Stage.Inst.GetPlantController((UInt16)datas[i].id, datas[i].name, datas[i].startPos);
                    if (plantObj)
                    {
                        target.AffectedObject = plantObj.ChildObject.transform;
                    }
                    break;
                default:
                    target.AffectedObject = SquencerMgr.SquenceMgrObj.transform;
                    break;

            }
         
            // The container name is written back after AffectedObject may have changed, as
            // OnLoaded also does, so lookups by "Timelines for " plus the unit name keep working.
            strBuilder.Length = 0;
            strBuilder.Append("Timelines for ");
            strBuilder.Append(datas[i].name);
            target.name = strBuilder.ToString();
        }

        // wait the NPC load done
        while (stwait.Count > 0)
        {
            // Every loader has already been started, so they load concurrently; popping in reverse
            // order only decides which one is awaited first, and finished ones are not waited on.
            obload = stwait.Pop();
            if (!obload.isDone)
            {
                yield return obload.cex.coroutine;

            }
        }

        // add some temp object to delete

        foreach (var unit in containerDic.Keys)
        {
            switch (unit.type)
            {
                case SquencerData.DataType.NPC:
                    if (!unit.useStageID)
                        deleteTarget.Add(containerDic[unit].AffectedObject.gameObject);
                    break;
                case SquencerData.DataType.Effect:
                    if (containerDic[unit].AffectedObject)
                        deleteEffect.Add(containerDic[unit].AffectedObject.gameObject);
                    break;
            }
        }

        //Init other AffecedObj and start data
        SquenceUnit cameraData = null;
        // Second pass: the last MainCamera unit becomes cameraData, plant units are skipped, and
        // every other bound object is queued for its start transform. The first unit with a given
        // name owns that name in targetDic.
        for (int i = 0; i < datas.Length; i++)
        {
            target = null;
            if (!containerDic.TryGetValue(datas[i], out target))
            {
                continue;
            }
            if (target == null)
            {
                Debug.LogError("Cant find TimeContainer name: Timelines for " + datas[i].name);
                continue;
            }

            if (datas[i].type == DataType.MainCamera)
            {
                cameraData = datas[i];
            }
            else if(datas[i].type == DataType.NonePeoplePlantObject)
            {
                continue;
            }
            else if (target.AffectedObject)
            {
                startUpList.Add(new KeyValuePair<Transform, SquenceUnit>(target.AffectedObject, datas[i]));
            }

            target.name = "Timelines for " + datas[i].name;
            if (!targetDic.ContainsKey(datas[i].name))
            {
                targetDic.Add(datas[i].name, target.AffectedObject);
            }
        }

        if (startUpList.Count > 0)
        {
            for (int i = 0; i < startUpList.Count; i++)
            {
                KeyValuePair<Transform, SquenceUnit> startUp = startUpList[i];
                // Position, rotation and scale are all set, so a Player unit keeps the scale
                // captured earlier.
                startUp.Key.position = startUp.Value.startPos;
                startUp.Key.rotation = startUp.Value.startRotation;
                startUp.Key.localScale = startUp.Value.startScale;
            }
        }

        // Temporary objects are torn down only when playback finishes, not when this coroutine
        // ends.
        seq.PlaybackFinished += DeleteSeqTempDatas;

        //init timelines in seq
        for (int i = 0; i < seq.TimelineContainerCount; i++)
        {
            // Every timeline in every container is processed, including containers that no unit
            // was bound to, so events and paths can point at any named target.
            USTimelineContainer container = seq.TimelineContainers[i];

            for (int j = 0; j < container.Timelines.Length; j++)
            {
                USTimelineBase utb = container.Timelines[j];
                USTimelineObserver timelineObserver = utb as USTimelineObserver;
                USTimelineEvent timelineEvent = utb as USTimelineEvent;
                USTimelineObjectPath timelineobjectPath = utb as USTimelineObjectPath;

                if (timelineEvent)
                {
                    HandleTimeEvent(targetDic, timelineEvent);
                }
                else if (timelineobjectPath)
                {
                    HandleObjectPath(targetDic, timelineobjectPath);
                }
                else if(timelineObserver)
                {
                    HandleObjectOberver(timelineObserver);
                }
            }
        }

        if (trasition != null && trasition.Length > 0)
        {
            for (int i = 0; i < trasition.Length; i++)
            {
                if (trasition[i].type == TrasitionType.CameraLerp)
                {
                    // Transitions run one after another in array order. A CameraLerp with no
                    // MainCamera unit is skipped.
                    if (cameraData != null)
                        yield return CoroutineMgr.StartCoroutineEx(LerpCamera(trasition[i].time,cameraData)).coroutine;
                }
                else if (trasition[i].type == TrasitionType.CameraFade)
                {
                    yield return CoroutineMgr.StartCoroutineEx(FadeCamera(trasition[i].time)).coroutine;
                }
            }
        }

        // After the transitions, the camera is snapped to the exact start pose, so a lerp that
        // ends slightly off, or a fade with no lerp, still starts the sequence from the stored
        // pose.
        if (cameraData != null)
        {
            SetMainCameraTransform(cameraData);
        }
        // Non-stage NPCs were kept inactive since loading; they are shown only now, after
        // transitions, with their animator values refreshed.
        foreach (var unit in containerDic.Keys)
        {
            switch (unit.type)
            {
                case SquencerData.DataType.NPC:
                    if (!unit.useStageID)
                    {
                        //禁止actorActive 后执行 阻止攻击
                        GameObject npcObj = containerDic[unit].AffectedObject.gameObject;
                        npcObj.SetActive(true);
                        ModelController modelController = npcObj.GetComponent<ModelController>();
                        if (modelController)
                        {
                            modelController.UpdateAnimatorValue(false);
                        }
                    }
                    break;
            }
        }

        isInit = true;
    }

    private void SetMainCameraTransform(SquenceUnit data)
    {
        // Sets position, rotation and local scale directly with no tween; used after the
        // transitions have finished.
        CameraController.Inst.transform.position = data.startPos;
        CameraController.Inst.transform.rotation = data.startRotation;
        CameraController.Inst.transform.localScale = data.startScale;
    }

    private IEnumerator LerpCamera(float time,SquenceUnit data)
    {

        // All three DOTween tweens start together and run for the same time, so the coroutine only
        // needs one wait of that length.
        CameraController.Inst.transform.DOMove(data.startPos, time);
        CameraController.Inst.transform.DORotateQuaternion(data.startRotation, time);
        CameraController.Inst.transform.DOScale(data.startScale, time);

        yield return new WaitForSeconds(time);
    }

    private IEnumerator FadeCamera(float time)
    {
        UICameraEffect cf = UIs.GetUI<UICameraEffect>();
        // Fades the UI camera effect to black over time seconds; the two Ease values shape the
        // fade, and the wait below makes the next transition begin after it.
        cf.StartColor(Color.black, time, Ease.Linear, Ease.InExpo);

        yield return new WaitForSeconds(time);
    }

    public void HandleTimeEvent(Dictionary<string, Transform> targetDic, USTimelineEvent timeEvent)
    {
        // Each direct child of the event timeline carries a USEventBase; its Target is replaced by
        // the bound object whose unit name equals TargetName. Names with no match keep their
        // current Target.
        for (int j = 0; j < timeEvent.transform.childCount; j++)
        {
            USEventBase utb = timeEvent.transform.GetChild(j).GetComponent<USEventBase>();
            string targetName = utb.TargetName;
            if (targetName != null)
            {
                if (targetDic.ContainsKey(targetName))
                {
                    utb.Target = targetDic[targetName].gameObject;
                }
            }
        }
    }

    public void HandleObjectPath(Dictionary<string, Transform> targetDic, USTimelineObjectPath path)
    {
        if (path.SplineOrientationMode == SplineOrientationMode.LookAtTransform)
        {
            // The last underscore segment names the target, so a path named "LookAt_Intro_Hero"
            // looks at the unit named "Hero"; a name with no underscore is used whole. Paths in
            // other orientation modes are left untouched.
            string[] names = path.name.Split('_');//use the End name to Search LookAt Target Name: LookAt_ChaZebeAttack[_Ripper][_HatsuneMiku]
            string lookAtTargetName = names[names.Length - 1];
            if (targetDic.ContainsKey(lookAtTargetName))
            {
                path.LookAtTarget = targetDic[lookAtTargetName];
            }
            else
            {
                Debug.LogError("Cant find LookAtTarget Wich is : " + lookAtTargetName);
            }
        }
    }

    public void HandleObjectOberver(USTimelineObserver timelineObserver)
    {
        string strMainCam = SquencerData.DataType.MainCamera.ToString();
        string strSubCam1 = DataType.Sub_Camera1.ToString();
        string strSubCam2 = DataType.Sub_Camera2.ToString();
        // The mask has one bit per named layer. If "UI" were layer 5 and "TextureMerge" layer 8,
        // it would be 32 | 256 = 288, and the observer would ignore those layers.
        var layerMask = (1 << LayerMask.NameToLayer("UI")) | (1 << LayerMask.NameToLayer("TextureMerge"));
        timelineObserver.layersToIgnore = layerMask;

        for (int j = 0; j < timelineObserver.observerKeyframes.Count; j++)
        {
            // Only the last path segment is compared, and it must equal an enum member's name
            // exactly: "MainCamera", "Sub_Camera1" or "Sub_Camera2". Keyframes naming any other
            // camera keep their current camera.
            string[] names = timelineObserver.observerKeyframes[j].cameraPath.Split('/');//use the End name to Search LookAt Target Name: /Sequence1(SequenceManger)/Scene(1)/MainCamera(1)
            string observerCamName = names[names.Length - 1];
            // Every keyframe is reset with UnFire before its camera may be reassigned.
            timelineObserver.observerKeyframes[j].UnFire();

            if (observerCamName.Equals(strMainCam))
            {
                timelineObserver.observerKeyframes[j].KeyframeCamera = CameraController.Inst.camera;
            }
            else if (observerCamName.Equals(strSubCam1))
            {
                timelineObserver.observerKeyframes[j].KeyframeCamera = SquencerMgr.SubCamera1;
            }
            else if (observerCamName.Equals(strSubCam2))
            {
                timelineObserver.observerKeyframes[j].KeyframeCamera = SquencerMgr.SubCamera2;
            }
        }
    }

    /// <summary>
    /// Holds one pending asynchronous load: its coroutine, the unit and container it serves, and
    /// the created object. SetTarget awaits it through stwait and reads isDone.
    /// </summary>
    internal class CObjLoad
    {
        internal CoroutineMgr.CoroutineEx cex;
        internal SquenceUnit sunit;
        internal USTimelineContainer target;
        internal GameObject modelObj;
        internal bool isDone;
        internal ushort effectid;

        /// <summary>
        /// Completion callback for the loader coroutine. It binds the loaded object to the
        /// container while keeping the container's name, then sets isDone for either unit type.
        /// </summary>
        internal  void OnLoaded(CoroutineMgr.CoroutineEx crex, CoroutineMgr.CrNotifyKind ntkind)
        {
            switch (sunit.type)
            {
                case DataType.NPC:
                    // The NPC is placed at its start position and rotation but kept inactive;
                    // SetTarget activates it only after the camera transitions.
                    modelObj.transform.position = sunit.startPos;
                    modelObj.transform.rotation = sunit.startRotation;
                    string name = target.name;
                    target.AffectedObject = modelObj.transform;
                    target.AffectedObject.gameObject.SetActive(false);
                    target.name = name;
                    break;
                case DataType.Effect:
               
                    GameObject effectPrefab = Effect.GetPrefab(effectid);
             
                    if (effectPrefab)
                    {
                        GameObject effectObj = (GameObject) UnityEngine.Object.Instantiate(effectPrefab);
                        // Setting the name to the prefab's name replaces the one Instantiate gives
                        // the copy, so the instance is named the same as the prefab.
                        effectObj.name = effectPrefab.name;
                        effectObj.SetActive(true);
                        name = target.name;
                        target.AffectedObject = effectObj.transform;
                        target.name = name;
                        // On each direct child, its own particle system, or failing that every
                        // particle system below it, is set not to play on awake and cleared of
                        // emitted particles. A particle system on the effect root itself is not
                        // changed.
                        for (int j = 0; j < effectObj.transform.childCount; j++)
                        {
                            Transform childTran = effectObj.transform.GetChild(j);
                            ParticleSystem ps = childTran.GetComponent<ParticleSystem>();
                            if (ps)
                            {
                                ps.playOnAwake = false;
                                ps.Clear();
                            }
                            else
                            {
                                ParticleSystem[] pss = childTran.GetComponentsInChildren<ParticleSystem>();
                                for (int k = 0; k < pss.Length; k++)
                                {
                                    pss[k].playOnAwake = false;
                                    pss[k].Clear();
                                 }
                            }
                        }
                    }
                    else
                    {
                        // A missing prefab leaves the container unbound; isDone is still set, so
                        // SetTarget does not wait on this load again.
                        Debug.LogError(" cant get Effect" + effectid);
                    }
                    break;
            }

            isDone = true;
        }
    }
}
