/*
 * Builds one placed object of a plant. It names and positions the object from PlantObjectData,
 * loads its model once into a static cache, attaches a clone, then adds colliders and navmesh cuts
 * by kind. PlantController calls Create, which parents the new GameObject and starts
 * Initialization as a coroutine; ExportData turns the live transform and fields back into
 * PlantObjectData. The trigger properties look up Data.Inst.stageTriggerData by parameter and read
 * its function flags. Initialization and SetActive use those flags to set up triggers and to
 * switch triggers, NPC locks and guide effects on and off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Pathfinding;

public class PlantObjectController : MonoBehaviourEx
{
    #region 静态对象
    /// <summary>
    /// Loaded model prefabs keyed by name and shared by all instances; GetModel clones from here.
    /// </summary>
    static Dictionary<string, GameObject> cacheModels = new Dictionary<string, GameObject>();

    /// <summary>
    /// Names with a load in progress, so concurrent requests for one model wait instead of loading
    /// it twice.
    /// </summary>
    static HashSet<string> loadingModels = new HashSet<string>();
    #endregion

    #region Public 成员变量
    [HideInInspector]
    public PlantController plantController;
    [HideInInspector]
    public ushort plantId;
    [HideInInspector]
    public EPlantObject kind;
    [HideInInspector]
    public int phase;
    [HideInInspector]
    public int parameter;
    [HideInInspector]
    public string model;
    #endregion

    #region Public 成员属性
    /// <summary>
    /// Only Trigger objects have these flags. parameter, cast to ushort, is the key into
    /// stageTriggerData, and a missing table or entry gives false. This flag sets the initial
    /// active state in Initialization.
    /// </summary>
    public bool defaultSwitch
    {
        get
        {
            switch (kind)
            {
                case EPlantObject.Trigger:
                    {
                        return Data.Inst.stageTriggerData != null && Data.Inst.stageTriggerData.ContainsKey((ushort)parameter) && Function.GetFlag(Data.Inst.stageTriggerData[(ushort)parameter].functionFlag, (int)ETriggerFunction.DefaultSwitch);
                    }
                default:
                    return false;
            }
        }
    }

    public bool startSwitch
    {
        get
        {
            switch (kind)
            {
                case EPlantObject.Trigger:
                    {
                        return Data.Inst.stageTriggerData != null && Data.Inst.stageTriggerData.ContainsKey((ushort)parameter) && Function.GetFlag(Data.Inst.stageTriggerData[(ushort)parameter].functionFlag, (int)ETriggerFunction.StartSwitch);
                    }
                default:
                    return false;
            }
        }
    }

    public bool endChange
    {
        get
        {
            switch (kind)
            {
                case EPlantObject.Trigger:
                    {
                        return Data.Inst.stageTriggerData != null && Data.Inst.stageTriggerData.ContainsKey((ushort)parameter) && Function.GetFlag(Data.Inst.stageTriggerData[(ushort)parameter].functionFlag, (int)ETriggerFunction.EndChange);
                    }
                default:
                    return false;
            }
        }
    }

    public bool endSwitch
    {
        get
        {
            switch (kind)
            {
                case EPlantObject.Trigger:
                    {
                        return Data.Inst.stageTriggerData != null && Data.Inst.stageTriggerData.ContainsKey((ushort)parameter) && Function.GetFlag(Data.Inst.stageTriggerData[(ushort)parameter].functionFlag, (int)ETriggerFunction.EndSwitch);
                    }
                default:
                    return false;
            }
        }
    }

    /// <summary>
    /// Returns the entry's enterSwitch value rather than a flag bit; non-triggers and missing
    /// entries give None. SetActive keeps the collider on when this is ServerControl.
    /// </summary>
    public ETriggerEnterSwitch enterSwitch
    {
        get
        {
            switch (kind)
            {
                case EPlantObject.Trigger:
                    {
                        return Data.Inst.stageTriggerData != null && Data.Inst.stageTriggerData.ContainsKey((ushort)parameter) ? Data.Inst.stageTriggerData[(ushort)parameter].enterSwitch : ETriggerEnterSwitch.None;
                    }
                default:
                    return ETriggerEnterSwitch.None;
            }
        }
    }

    public bool exitChange
    {
        get
        {
            switch (kind)
            {
                case EPlantObject.Trigger:
                    {
                        return Data.Inst.stageTriggerData != null && Data.Inst.stageTriggerData.ContainsKey((ushort)parameter) && Function.GetFlag(Data.Inst.stageTriggerData[(ushort)parameter].functionFlag, (int)ETriggerFunction.ExitChange);
                    }
                default:
                    return false;
            }
        }
    }

    public bool exitSwitch
    {
        get
        {
            switch (kind)
            {
                case EPlantObject.Trigger:
                    {
                        return Data.Inst.stageTriggerData != null && Data.Inst.stageTriggerData.ContainsKey((ushort)parameter) && Function.GetFlag(Data.Inst.stageTriggerData[(ushort)parameter].functionFlag, (int)ETriggerFunction.ExitSwitch);
                    }
                default:
                    return false;
            }
        }
    }

    public bool changePhaseSwitch
    {
        get
        {
            switch (kind)
            {
                case EPlantObject.Trigger:
                    {
                        return Data.Inst.stageTriggerData != null && Data.Inst.stageTriggerData.ContainsKey((ushort)parameter) && Function.GetFlag(Data.Inst.stageTriggerData[(ushort)parameter].functionFlag, (int)ETriggerFunction.ChangePhaseSwitch);
                    }
                default:
                    return false;
            }
        }
    }

    public bool enterEventSwitch
    {
        get
        {
            switch (kind)
            {
                case EPlantObject.Trigger:
                    {
                        return Data.Inst.stageTriggerData != null && Data.Inst.stageTriggerData.ContainsKey((ushort)parameter) && Function.GetFlag(Data.Inst.stageTriggerData[(ushort)parameter].functionFlag, (int)ETriggerFunction.EnterEventSwitch);
                    }
                default:
                    return false;
            }
        }
    }

    /// <summary>
    /// Decides in Initialization whether the box collider is solid and whether a NavmeshCut is
    /// added.
    /// </summary>
    public bool isObstacle
    {
        get
        {
            switch (kind)
            {
                case EPlantObject.Trigger:
                    {
                        return Data.Inst.stageTriggerData != null && Data.Inst.stageTriggerData.ContainsKey((ushort)parameter) && Function.GetFlag(Data.Inst.stageTriggerData[(ushort)parameter].functionFlag, (int)ETriggerFunction.IsObstacle);
                    }
                default:
                    return false;
            }
        }
    }

    public bool ignorePhase
    {
        get
        {
            switch (kind)
            {
                case EPlantObject.Trigger:
                    {
                        return Data.Inst.stageTriggerData != null && Data.Inst.stageTriggerData.ContainsKey((ushort)parameter) && Function.GetFlag(Data.Inst.stageTriggerData[(ushort)parameter].functionFlag, (int)ETriggerFunction.IsIgnorePhase);
                    }
                default:
                    return false;
            }
        }
    }

    public bool exitEventSwitch
    {
        get
        {
            switch (kind)
            {
                case EPlantObject.Trigger:
                    {
                        return Data.Inst.stageTriggerData != null && Data.Inst.stageTriggerData.ContainsKey((ushort)parameter) && Function.GetFlag(Data.Inst.stageTriggerData[(ushort)parameter].functionFlag, (int)ETriggerFunction.ExitEventSwitch);
                    }
                default:
                    return false;
            }
        }
    }

    public bool repeatTrigger
    {
        get
        {
            switch (kind)
            {
                case EPlantObject.Trigger:
                    {
                        return Data.Inst.stageTriggerData != null && Data.Inst.stageTriggerData.ContainsKey((ushort)parameter) && Function.GetFlag(Data.Inst.stageTriggerData[(ushort)parameter].functionFlag, (int)ETriggerFunction.IsRepeat);
                    }
                default:
                    return false;
            }
        }
    }

    /// <summary>
    /// Chooses layer 30 instead of 11 for a trigger that has a collider.
    /// </summary>
    public bool isFloor
    {
        get
        {
            switch (kind)
            {
                case EPlantObject.Trigger:
                    {
                        return Data.Inst.stageTriggerData != null && Data.Inst.stageTriggerData.ContainsKey((ushort)parameter) && Function.GetFlag(Data.Inst.stageTriggerData[(ushort)parameter].functionFlag, (int)ETriggerFunction.IsFloor);
                    }
                default:
                    return false;
            }
        }
    }

    public GameObject ChildObject
    {
        get { return childObject; }
    }
    #endregion

    #region 私有成员变量
    /// <summary>
    /// Clone of the cached model attached under this object; null when the model was not loaded.
    /// </summary>
    GameObject childObject;
    NavmeshCut navemeshCut;
    Animator animator;
    BoxCollider boxCollider;
    #endregion

    #region Static Public 成员方法
    /// <summary>
    /// Loads modelName into cacheModels unless it is already cached. A second caller for the same
    /// name waits on loadingModels and then finds the entry. An empty name or a failed load leaves
    /// nothing cached, so GetModel later returns null.
    /// </summary>
    public static IEnumerator LoadRMSModel(string modelName)
    {
        if (string.IsNullOrEmpty(modelName))
        {
            yield break;
        }
        while (loadingModels.Contains(modelName))
        {
            yield return null;
        }
        if (cacheModels.ContainsKey(modelName))
        {
            yield break;
        }
        loadingModels.Add(modelName);
        RMSUnityObject tempObject = new RMSUnityObject();
        yield return CoroutineMgr.StartCoroutineEx(RMS.LoadEx<GameObject>(modelName, tempObject)).coroutine;
        if (tempObject.data != null)
        {
            cacheModels.Add(modelName, (GameObject)tempObject.data);
        }
        loadingModels.Remove(modelName);
    }

    public static void LoadResourcesModel(string modelName)
    {

    }

    /// <summary>
    /// Returns a new active clone named like the cached prefab, without Unity's "(Clone)" suffix,
    /// or null when the name is not cached. Each call makes a separate instance.
    /// </summary>
    public static GameObject GetModel(string modelName)
    {
        GameObject model = null;
        if (cacheModels.ContainsKey(modelName))
        {
            model = (GameObject)Instantiate(cacheModels[modelName]);
            model.name = cacheModels[modelName].name;
            model.gameObject.SetActive(true);
        }
        return model;
    }

    /// <summary>
    /// The GameObject exists and is parented at once, but its name, transform and model are set
    /// later by the started coroutine. Callers therefore get an object that is not yet set up.
    /// </summary>
    public static PlantObjectController Create(PlantObjectData data, PlantController parent, ushort plantId = 0)
    {
        GameObject selfObject = new GameObject();
        selfObject.transform.parent = parent.transform;
        PlantObjectController self = selfObject.AddComponent<PlantObjectController>();
        self.plantController = parent;
        CoroutineMgr.StartCoroutineEx(self.Initialization(data, plantId));
        return self;
    }
    #endregion

    #region Public 成员方法
    /// <summary>
    /// Configures this object from data, then loads and attaches the model and adds kind-specific
    /// parts. The fields are copied before the first yield, so ExportData returns the right values
    /// even while the model is still loading.
    /// </summary>
    public IEnumerator Initialization(PlantObjectData data, ushort plantId = 0)
    {
        // For example, a Trigger in phase 2 with parameter 15 is named "Trigger_2_15".
        gameObject.name = data.kind.ToString() + '_' + data.phase.ToString() + '_' + data.parameter.ToString();
        gameObject.tag = "StageObject";
        transform.localPosition = data.position.vector3;
        transform.localRotation = data.rotation;
        transform.localScale = data.scale;
        this.plantId = plantId;
        this.kind = data.kind;
        this.phase = data.phase;
        this.parameter = data.parameter;
        this.model = data.model;
        // Model loading waits until RMS has finished loading the scene.
        while (RMS.loadingScene)
        {
            yield return null;
        }
        if (Application.isPlaying)
        {
            yield return CoroutineMgr.StartCoroutineEx(LoadRMSModel(model)).coroutine;
        }
        else
        {
            LoadResourcesModel(model);
        }
        // Existing children, such as a model from an earlier Initialization, are removed before
        // the new model is attached. Counting down keeps indices valid under DestroyImmediate.
        int i = transform.childCount - 1;
        while (i >= 0)
        {
            if (Application.isPlaying)
            {
                Destroy(transform.GetChild(i).gameObject);
            }
            else
            {
                DestroyImmediate(transform.GetChild(i).gameObject);
            }
            i--;
        }
        childObject = GetModel(model);
        if (childObject)
        {
            childObject.transform.parent = transform;
            childObject.transform.localPosition = Vector3.zero;
            childObject.transform.localRotation = Quaternion.identity;
            childObject.transform.localScale = Vector3.one;
            // When the model has an Animator, SetActive animates the state change instead of
            // hiding the object.
            animator = childObject.GetComponent<Animator>();
        }
        switch (data.kind)
        {
            case EPlantObject.Trigger:
                {
                    // A zero collider size means no collider is added. ExportData writes zero when
                    // no BoxCollider exists, so the value survives a save and reload.
                    if (data.collider != Vector3.zero)
                    {
                        gameObject.layer = isFloor ? 30 : 11;
                        boxCollider = NGUITools.AddMissingComponent<BoxCollider>(gameObject);
                        boxCollider.center = Vector3.zero;
                        boxCollider.size = data.collider;
                        // Obstacles get a solid collider and a rectangular NavmeshCut of the same
                        // footprint, x by z with height y. The cut stays disabled until SetActive
                        // turns it on.
                        boxCollider.isTrigger = !isObstacle;
                        if (isObstacle)
                        {
                            navemeshCut = NGUITools.AddMissingComponent<NavmeshCut>(gameObject);
                            navemeshCut.type = NavmeshCut.MeshType.Rectangle;
                            navemeshCut.height = data.collider.y;
                            navemeshCut.rectangleSize = new Vector2(data.collider.x, data.collider.z);
                            navemeshCut.useRotation = true;
                            navemeshCut.enabled = false;
                        }
                    }
                    // Outside play mode the initial switch is not applied, so every trigger stays
                    // visible for editing.
                    if (Application.isPlaying)
                    {
                        SetActive(defaultSwitch);
                    }
                    break;
                }
            case EPlantObject.Npc:
                {
                    // In the editor an NPC gets a SeqPlantModelSetter to show its body; in play
                    // mode PlantController spawns NPCs as roles instead.
                    if (!Application.isPlaying)
                    {
                        SeqPlantModelSetter seqModel = gameObject.GetComponent<SeqPlantModelSetter>();
                        if (!seqModel)
                        {
                            seqModel = gameObject.AddComponent<SeqPlantModelSetter>();
                        }
                        seqModel.ReloadBody();
                    }
                    break;
                }
            case EPlantObject.NpcLock:
                {
                    if (data.collider != Vector3.zero)
                    {
                        gameObject.layer = 11;
                        boxCollider = NGUITools.AddMissingComponent<BoxCollider>(gameObject);
                        boxCollider.center = Vector3.zero;
                        boxCollider.size = data.collider;
                        boxCollider.isTrigger = true;
                    }
                    if (Application.isPlaying)
                    {
                        SetActive(true);
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Reads position, rotation and scale back from the local transform, so edits made in the scene
    /// are exported. The collider size comes from a BoxCollider on this object, or zero if there is
    /// none.
    /// </summary>
    public PlantObjectData ExportData()
    {
        return new PlantObjectData()
        {
            kind = this.kind,
            phase = this.phase,
            parameter = this.parameter,
            model = this.model,
            position = Vector3Util.ToHEVector3(transform.localPosition),
            rotation = transform.localRotation,
            scale = transform.localScale,
            collider = this.collider != null && this.collider is BoxCollider ? ((BoxCollider)this.collider).size : Vector3.zero
        };
    }

    /// <summary>
    /// Switches the object on or off according to its kind; kinds other than Trigger, NpcLock and
    /// Guide are ignored.
    /// </summary>
    public void SetActive(bool isActive)
    {
        switch (kind)
        {
            case EPlantObject.Trigger:
                {
                    // With an animator, the object stays active and the IsActive parameter drives
                    // the change; without one, the whole GameObject is toggled.
                    if (animator)
                    {
                        animator.SetBool(Consts.Animator_Boolean_IsActive, isActive);
                    }
                    else
                    {
                        gameObject.SetActive(isActive);
                    }
                    if (boxCollider)
                    {
                        // ServerControl triggers keep their collider enabled even while inactive,
                        // so entering them is still detected.
                        if (Data.Inst.stageTriggerData != null && Data.Inst.stageTriggerData.ContainsKey((ushort)parameter) && Data.Inst.stageTriggerData[(ushort)parameter].enterSwitch == ETriggerEnterSwitch.ServerControl)
                        {
                            boxCollider.enabled = true;
                        }
                        else
                        {
                            boxCollider.enabled = isActive;
                        }
                    }
                    if (navemeshCut)
                    {
                        navemeshCut.enabled = isActive;
                    }
                    break;
                }
            case EPlantObject.NpcLock:
                {
                    if (animator)
                    {
                        animator.SetBool(Consts.Animator_Boolean_IsActive, isActive);
                    }
                    else
                    {
                        gameObject.SetActive(isActive);
                    }
                    if (boxCollider)
                    {
                        boxCollider.enabled = isActive;
                    }
                    break;
                }
            case EPlantObject.Guide:
                {
                    // A Guide plays effect 3 at this transform when turned on; turning it off does
                    // nothing here.
                    if (isActive)
                    {
                        Effect.Play(3, true, transform, Vector3.zero, Vector3.zero);
                    }
                    break;
                }
        }
    }
    #endregion
}
