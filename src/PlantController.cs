/*
 * Loads a plant, which is a list of placed objects under a ushort id, builds it in the scene under
 * one shared controller, and writes an edited layout back to bytes files. LoadPlantAsync records
 * the requested id and starts LoadPlantData. That coroutine fetches the PlantData, clears old
 * contents outside play mode, then runs Initialization, which spawns each object through
 * PlantObjectController or, for NPC entries in play mode, through LoadObject. The static data and
 * loadCount fields feed loadProgress, and loadingPlantId lets a newer request make an older
 * coroutine stop early or leave loadingPlant set. ExportData and WritePlantData work the other
 * way, reading back the child PlantObjectControllers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlantController : MonoBehaviourEx
{
    #region 静态对象
    /// <summary>
    /// Cached instance returned by current, filled lazily by a scene search or by creating a new
    /// GameObject.
    /// </summary>
    static PlantController self = null;
    #endregion

    #region Public 成员变量
    [HideInInspector]
    public int Id;
    #endregion

    #region Static Public 成员变量
    /// <summary>
    /// Most recently loaded plant. It is set to null when a load starts, so loadProgress reads 0
    /// until new data arrives.
    /// </summary>
    public static PlantData data;
    #endregion

    #region Public 成员属性
    /// <summary>
    /// Returns the one controller. It searches the scene first and creates a persistent GameObject
    /// with an identity transform only when none exists. The "Stage" tag is reassigned on every
    /// access, so a found instance gets it too.
    /// </summary>
    public static PlantController current
    {
        get
        {
            if (self == null)
            {
                self = FindObjectOfType<PlantController>();
            }
            if (self == null)
            {
                GameObject selfInstance = new GameObject(typeof(PlantController).ToString());
                DontDestroyOnLoad(selfInstance);
                selfInstance.transform.localPosition = Vector3.zero;
                selfInstance.transform.localRotation = Quaternion.identity;
                selfInstance.transform.localScale = Vector3.one;
                self = selfInstance.AddComponent<PlantController>();
            }
            self.tag = "Stage";
            return self;
        }
    }

    /// <summary>
    /// True from LoadPlantAsync until the coroutine for the latest requested id finishes.
    /// </summary>
    public static bool loadingPlant
    {
        get;
        private set;
    }

    public static ushort loadingPlantId
    {
        get;
        private set;
    }

    /// <summary>
    /// Fraction of plant objects created, from 0 to 1. loadCount is a float, so the division is not
    /// truncated: 3 of 4 objects gives 0.75. Returns 0 while data is null or has no objects.
    /// </summary>
    public static float loadProgress
    {
        get { return data != null && data.objects != null && data.objects.Count > 0 ? loadCount / data.objects.Count : 0; }
    }
    #endregion

    #region Public 成员方法
    /// <summary>
    /// sender is not read here. loadingPlantId is updated before the coroutine starts, so any older
    /// LoadPlantData still running sees the mismatch.
    /// </summary>
    public void LoadPlantAsync(ushort plantId, object sender)
    {
        data = null;
        loadingPlant = true;
        loadingPlantId = plantId;
        CoroutineMgr.StartCoroutineEx(LoadPlantData(plantId));
    }

    public IEnumerator LoadPlantData(ushort plantId)
    {
        // A later LoadPlantAsync replaced the id before this coroutine got here, so it gives up.
        if (loadingPlantId != plantId)
        {
            yield break;
        }
        RMSSystemObject tempObject = new RMSSystemObject();
        yield return CoroutineMgr.StartCoroutineEx(Data.Inst.LoadPlantData(plantId, tempObject)).coroutine;
        // A missing plant still yields an empty PlantData with the requested id, so Initialization
        // receives non-null data from this path.
        if (tempObject.data == null)
        {
            tempObject.data = new PlantData(plantId);
        }
        data = (PlantData)tempObject.data;
        // Outside play mode the old children and combined models are removed right away. In play
        // mode this call is skipped here.
        if (!Application.isPlaying)
        {
            Finalization();
        }
        // Initialization must finish, including its waits for NPC roles, before loadingPlant can
        // be cleared below.
        yield return CoroutineMgr.StartCoroutineEx(Initialization(data), null, Stage.Inst).coroutine;
        // Only the load for the most recent id clears the flag. If ids 3 and then 5 were
        // requested, finishing 3 leaves loadingPlant true for 5.
        if (loadingPlantId == plantId)
        {
            loadingPlant = false;
        }
    }

    /// <summary>
    /// Clears the plant: resets the counters, destroys every child object and unloads all combined
    /// resources. Destroy is deferred in play mode, while DestroyImmediate is used in the editor.
    /// </summary>
    public void Finalization()
    {
        loadCount = 0;
        Id = 0;
        // Walking from the last child down keeps indices valid when DestroyImmediate removes
        // children at once.
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            if (Application.isPlaying)
            {
                Destroy(transform.GetChild(i).gameObject);
            }
            else
            {
                DestroyImmediate(transform.GetChild(i).gameObject);
            }
        }
        // The keys are copied into an array, so the loop walks a fixed snapshot of names rather
        // than the live dictionary while entries are unloaded.
        string[] combinedResourceNames = new string[CombineManager.combinedResources.Count];
        CombineManager.combinedResources.Keys.CopyTo(combinedResourceNames, 0);
        foreach (string combinedResourceName in combinedResourceNames)
        {
            CombineManager.UnloadCombineModel(combinedResourceName);
        }
        CombineManager.UnloadResource();
    }

    /// <summary>
    /// Spawns every object of data and then waits until all are in place. Regular objects get a
    /// PlantObjectController child with the 1-based index i + 1 and count as loaded at once. In
    /// play mode, NPC entries are left to LoadObject, which raises loadCount when done. A null data
    /// ends right after the counters are reset.
    /// </summary>
    public IEnumerator Initialization(PlantData data)
    {
        loadCount = 0;
        loadingList.Clear();
        if (data == null)
        {
            yield break;
        }
        Id = data.Id;
        for (int i = 0; i < data.objects.Count; i++)
        {
            bool createInPlant = true;
            if (Application.isPlaying)
            {
                switch (data.objects[i].kind)
                {
                    case EPlantObject.Npc:
                        createInPlant = false;
                        CoroutineMgr.StartCoroutineEx(LoadObject(data.objects[i]));
                        break;
                }
            }
            if (createInPlant)
            {
                Stage.Inst.ObjectAppear(PlantObjectController.Create(data.objects[i], this, (ushort)(i + 1)));
                loadCount += 1;
            }
        }
        // Waits for the NPC coroutines. With 5 objects of which 2 are NPCs, loadCount is 3 after
        // the loop and reaches 5 only when both LoadObject calls finish.
        while (loadCount < data.objects.Count)
        {
            yield return null;
        }
        int loadedCount = 0;
        // loadedCount advances only when the current role is gone from Stage.roles or has finished
        // loading its model. Roles are therefore checked in list order, and the loop yields a
        // frame whenever the current one is still loading.
        while (loadedCount < loadingList.Count)
        {
            RoleController loadingRole;
            if (!Stage.Inst.roles.TryGetValue(loadingList[loadedCount], out loadingRole))
            {
                loadedCount += 1;
                continue;
            }
            if (!loadingRole.loadingModel)
            {
                loadedCount += 1;
                continue;
            }
            yield return null;
        }
        // Once every tracked role has loaded, the combined model named from each remaining role's
        // appearance is unloaded.
        for (int i = 0; i < loadingList.Count; i++)
        {
            if (Stage.Inst.roles.ContainsKey(loadingList[i]))
            {
                CombineManager.UnloadCombineModel(CombineManager.GetCombineName(Stage.Inst.roles[loadingList[i]].appearance));
            }
        }
    }

    /// <summary>
    /// Creates one NPC from plantObject.parameter. In play mode the combined model is loaded first,
    /// and a role is spawned and tracked in loadingList only when the stage is a town. In every
    /// path loadCount rises by one, so Initialization can stop waiting.
    /// </summary>
    IEnumerator LoadObject(PlantObjectData plantObject)
    {
        if (Application.isPlaying)
        {
            Appearance appearance = new Appearance(0, (ushort)plantObject.parameter, true);
            string combinedName = CombineManager.GetCombineName(appearance);
            yield return CoroutineMgr.StartCoroutineEx(CombineManager.LoadCombineModel(combinedName, appearance, null, false, true)).coroutine;
            if (Stage.Inst.kind == EStage.Town)
            {
                uint roleId = Stage.Inst.GetFreeRoleId();
                Stage.Inst.RoleAppear(EObject.Npc, new Appearance(roleId, (ushort)plantObject.parameter, true), plantObject.position.vector3, plantObject.rotation, false, true, true);
                loadingList.Add(roleId);
            }
        }
        else
        {
            Stage.Inst.RoleAppear(EObject.Npc, new Appearance(Stage.Inst.GetFreeRoleId(), (ushort)plantObject.parameter, true), plantObject.position.vector3, plantObject.rotation, false, true, true);
        }
        loadCount += 1;
    }

    /// <summary>
    /// Each listed kind, and any other kind, returns an empty string; phase and exclude are not
    /// read.
    /// </summary>
    public string CheckPlantObject(EPlantObject kind, int phase, PlantObjectController exclude = null)
    {
        switch (kind)
        {
            case EPlantObject.None:
                return string.Empty;
            case EPlantObject.StartPoint:
                return string.Empty;
            case EPlantObject.Trigger:
                return string.Empty;
            case EPlantObject.Npc:
                return string.Empty;
            case EPlantObject.Teleport:
                return string.Empty;
            case EPlantObject.Goal:
                return string.Empty;
            case EPlantObject.NpcLock:
                return string.Empty;
            case EPlantObject.Guide:
                return string.Empty;
        }
        return string.Empty;
    }

    /// <summary>
    /// Builds PlantData from the current scene: the plant Id plus the exported data of each
    /// PlantObjectController under this object, in hierarchy order. GetComponentsInChildren is
    /// called without includeInactive, so objects on inactive GameObjects are not included.
    /// </summary>
    public PlantData ExportData()
    {
        PlantData data = new PlantData((ushort)Id);
        PlantObjectController[] objects = GetComponentsInChildren<PlantObjectController>();
        for (int i = 0; i < objects.Length; i++)
        {
            data.objects.Add(objects[i].ExportData());
        }
        return data;
    }

    /// <summary>
    /// Writes the exported layout to two files named by Plant_Id_To_Name: a full copy under
    /// ResourcesBuild/PLANT/&lt;name&gt;/ and a reduced copy under ServerData/. Both writes reuse
    /// the shared ClientSocket.sendPacket buffer, which is cleared before each one.
    /// </summary>
    public void WritePlantData()
    {
        PlantData data = ExportData();
        string plantName = Plant_Id_To_Name(data.Id);
        string assetPath = Application.dataPath + "/ResourcesBuild/PLANT/" + plantName + "/";
        DirectoryHelper.CreateDirectory(assetPath);
        using (System.IO.Stream stream = FileHelper.Create(assetPath + plantName + ".bytes"))
        {
            using (System.IO.BinaryWriter writer = new System.IO.BinaryWriter(stream))
            {
                // Layout: the id, the object count as a ushort, then each full object record.
                ClientSocket.sendPacket.Clear();
                ClientSocket.sendPacket.Add(data.Id);
                ClientSocket.sendPacket.Add((ushort)data.objects.Count);
                for (int i = 0; i < data.objects.Count; i++)
                {
                    ClientSocket.sendPacket.Add(data.objects[i]);
                }
                writer.Write(ClientSocket.sendPacket.GetData());
            }
        }
        string outputPath = Application.dataPath + "/ServerData/";
        DirectoryHelper.CreateDirectory(outputPath);
        using (System.IO.Stream stream = FileHelper.Create(outputPath + plantName + ".bytes"))
        {
            using (System.IO.BinaryWriter writer = new System.IO.BinaryWriter(stream))
            {
                // The server copy keeps, for each object, only kind as a byte, phase as a ushort,
                // parameter and position. Model, rotation, scale and collider are left out.
                ClientSocket.sendPacket.Clear();
                ClientSocket.sendPacket.Add(data.Id);
                ClientSocket.sendPacket.Add((ushort)data.objects.Count);
                for (int i = 0; i < data.objects.Count; i++)
                {
                    ClientSocket.sendPacket.Add((byte)data.objects[i].kind);
                    ClientSocket.sendPacket.Add((ushort)data.objects[i].phase);
                    ClientSocket.sendPacket.Add(data.objects[i].parameter);
                    ClientSocket.sendPacket.Add(data.objects[i].position);
                }
                writer.Write(ClientSocket.sendPacket.GetData());
            }
        }
    }

    /// <summary>
    /// Pads the id to five digits, so id 42 gives "PLANT_00042".
    /// </summary>
    public static string Plant_Id_To_Name(ushort id)
    {
        return "PLANT_" + id.ToString("00000");
    }
    #endregion

    #region Static Public 成员变量
    /// <summary>
    /// Objects created so far in the current Initialization. It is shared by Initialization and
    /// LoadObject and read by loadProgress.
    /// </summary>
    public static float loadCount;
    #endregion

    #region 私有成员变量
    /// <summary>
    /// Role ids of NPCs spawned by LoadObject whose models Initialization waits for.
    /// </summary>
    List<uint> loadingList = new List<uint>();
    #endregion
}
