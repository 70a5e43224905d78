/*
 * Records the local position, rotation and scale of every transform in an avatar hierarchy into
 * two tables, visited parent first and then children in index order. globalInfo starts at the
 * avatar root and boneInfo starts at its "Bip01" child. Init fills both tables and packs them into
 * serializedChunk. Only that byte array is stored with the asset, so the lookup methods call
 * DeSerialize lazily to rebuild the tables. GetBoneArray and GetGlobalArray walk a live avatar the
 * same way and return its transforms in table order, matching them by name when the walk order
 * differs.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

[System.Serializable]
public class MainAvatar : ScriptableObject
{
    /// <summary>
    /// Name of the direct child of the avatar root whose subtree makes up boneInfo; Init and the
    /// GetBoneArray overloads look it up with FindChild.
    /// </summary>
    public const string RootBoneName = "Bip01";
    /// <summary>
    /// Child of the prefab root whose world matrix is the common reference that ComputeBindPose
    /// measures every bone against.
    /// </summary>
    public const string RenderBoneName = "Render";

    /// <summary>
    /// Maps a bone name to its boneInfo index and is built on the first GetBoneArrayIndex call.
    /// Because it is built with Dictionary.Add, bone names must be unique or building it throws. It
    /// is built once, so it reflects boneInfo as it was at that first lookup.
    /// </summary>
    [System.NonSerialized]
    private Dictionary<string, int> _dict = null;
    /// <summary>
    /// The same name-to-index map for globalInfo, built by GetGlobalArrayIndex.
    /// </summary>
    [System.NonSerialized]
    private Dictionary<string, int> _gdict = null;

    /// <summary>
    /// Exists only after Init or DeSerialize has run. Index i is the i-th transform in the
    /// parent-first walk of the Bip01 subtree.
    /// </summary>
    [System.NonSerialized]
    public SkeletonBone[] boneInfo;
    [System.NonSerialized]
    public SkeletonBone[] globalInfo;
    /// <summary>
    /// Layout: an int32 count of boneInfo entries, then each entry as a length-prefixed name
    /// string, 3 floats of position, 4 floats of rotation (x, y, z, w), 3 floats of scale and an
    /// int32 transformModified; after that the same count and entries for globalInfo.
    /// </summary>
    public byte[] serializedChunk;


    /// <summary>
    /// Appends tm and then, recursively, each child in index order, so a parent always comes before
    /// its subtree. For example, root A with children B (which has child D) and C gives A, B, D, C.
    /// A null or destroyed tm adds nothing.
    /// </summary>
    private static void AddChilds(Transform tm, List<Transform> lst)
    {
        if (!tm) return;

        lst.Add(tm);
        for (int ct = 0; ct < tm.childCount; ct++)
        {
            AddChilds(tm.GetChild(ct), lst);
        }
    }

    /// <summary>
    /// Index ns of the result describes the ns-th transform of that walk; transformModified is
    /// always set to 1 here.
    /// </summary>
    private static SkeletonBone[] GetInfo(Transform root)
    {
        List<Transform> itemList = new List<Transform>();
        AddChilds(root, itemList);
        Transform[] itemArray = itemList.ToArray();
        SkeletonBone[] info = new SkeletonBone[itemArray.Length];
        for (int ns = 0; ns < itemArray.Length; ns++)
        {
            Transform bone = itemArray[ns];
            SkeletonBone sb = new SkeletonBone();
            sb.name = bone.name;
            sb.position = bone.localPosition;
            sb.rotation = bone.localRotation;
            sb.scale = bone.localScale;
            sb.transformModified = 1;
            info[ns] = sb;
        }
        return info;
    }

    /// <summary>
    /// For each transform under Bip01, Bip01 included, the bind pose is the bone's world-to-local
    /// matrix times the render bone's local-to-world matrix. It maps points from the render bone's
    /// space into that bone's space. The returned bones and bindpose arrays share indices.
    /// </summary>
    public static Transform ComputeBindPose(GameObject prefab, out Transform[] bones, out Matrix4x4[] bindpose)
    {
        Transform rootbone = prefab.transform.Find(RootBoneName);
        Transform renderbone = prefab.transform.Find(RenderBoneName);

        bones = rootbone.gameObject.GetComponentsInChildren<Transform>();

        bindpose = new Matrix4x4[bones.Length];

        for (int ct = 0; ct < bones.Length; ct++)
        {
            Matrix4x4 bind = bones[ct].worldToLocalMatrix * renderbone.localToWorldMatrix;
            bindpose[ct] = bind;
        }

        return rootbone;
    }

    /// <summary>
    /// Both tables must be non-null. Each list is written as a count followed by its entries, which
    /// is the order DeSerialize reads them back in.
    /// </summary>
    public void Serialize()
    {
        MemoryStream ms = new MemoryStream();
        BinaryWriter bw = new BinaryWriter(ms);
        bw.Write(boneInfo.Length);
        foreach (SkeletonBone info in boneInfo)
        {
            Serialize(bw, info);
        }
        bw.Write(globalInfo.Length);
        foreach (SkeletonBone info in globalInfo)
        {
            Serialize(bw, info);
        }

        serializedChunk = ms.ToArray();

    }
    public void DeSerialize()
    {
        // Runs only when boneInfo is null, so tables already filled by Init are never overwritten
        // by the stored bytes.
        if (boneInfo == null)
        {
            MemoryStream ms = new MemoryStream(serializedChunk);
            BinaryReader br = new BinaryReader(ms);
            int infosize = br.ReadInt32();
            boneInfo = new SkeletonBone[infosize];
            for (int i = 0; i < infosize; i++)
            {
                boneInfo[i] = DeSerializeSkeletonBone(br);
            }
            infosize = br.ReadInt32();
            globalInfo = new SkeletonBone[infosize];
            for (int i = 0; i < infosize; i++)
            {
                globalInfo[i] = DeSerializeSkeletonBone(br);
            }
        }
    }

    /// <summary>
    /// Reads the fields in exactly the order Serialize(BinaryWriter, SkeletonBone) writes them;
    /// changing one side without the other shifts every later read.
    /// </summary>
    private SkeletonBone DeSerializeSkeletonBone(BinaryReader br)
    {
        SkeletonBone bone = new SkeletonBone();
        bone.name = br.ReadString();
        bone.position = DeserializeVector3(br);
        bone.rotation = DeSerializeQuaternion(br);
        bone.scale = DeserializeVector3(br);
        bone.transformModified = br.ReadInt32();
        return bone;
    }

    private Quaternion DeSerializeQuaternion(BinaryReader br)
    {
        Quaternion rot = new Quaternion();
        rot.x = br.ReadSingle();
        rot.y = br.ReadSingle();
        rot.z = br.ReadSingle();
        rot.w = br.ReadSingle();
        return rot;
    }
    private Vector3 DeserializeVector3(BinaryReader br)
    {
        Vector3 pos = new Vector3();
        pos.x = br.ReadSingle();
        pos.y = br.ReadSingle();
        pos.z = br.ReadSingle();
        return pos;
    }
    /// <summary>
    /// Writes one entry: the name, then position, rotation and scale via the overloads below, then
    /// transformModified.
    /// </summary>
    private void Serialize(BinaryWriter bn, SkeletonBone bone)
    {
        bn.Write(bone.name);
        Serialize(bn, bone.position);
        Serialize(bn, bone.rotation);
        Serialize(bn, bone.scale);
        bn.Write(bone.transformModified);

    }
    private void Serialize(BinaryWriter bn, Quaternion value)
    {
        bn.Write(value.x);
        bn.Write(value.y);
        bn.Write(value.z);
        bn.Write(value.w);
    }
    private void Serialize(BinaryWriter bn, Vector3 value)
    {
        bn.Write(value.x);
        bn.Write(value.y);
        bn.Write(value.z);
    }
    /// <summary>
    /// globalInfo covers the root and every descendant, so it also contains the whole Bip01
    /// subtree. If there is no Bip01 child, GetInfo receives null and boneInfo ends up empty.
    /// </summary>
    public void Init(GameObject baseAvatar)
    {
        Transform baseRoot = baseAvatar.transform;
        globalInfo = GetInfo(baseRoot);

        Transform root = baseAvatar.transform.FindChild(RootBoneName);
        boneInfo = GetInfo(root);
        // Packs the new tables at once so the stored bytes always match what Init captured.
        Serialize();
    }

    public int GetBoneArrayIndex(string bname)
    {
        if (_dict == null)
        {
            DeSerialize();
            // Returns -1 without building the map, so a later call tries again.
            if (boneInfo == null) return -1;
            _dict = new Dictionary<string, int>(boneInfo.Length);
            for (int i = 0; i < boneInfo.Length; i++)
            {
                _dict.Add(boneInfo[i].name, i);
            }
        }

        int index = -1;
        // Returns -1 for any name that is not in boneInfo.
        if (_dict.TryGetValue(bname, out index)) return index;

        return -1;
    }

    /// <summary>
    /// Returns an empty string when no table is available or the index is out of range.
    /// </summary>
    public string GetBoneName(int ind)
    {
        if (boneInfo == null)
        {
            DeSerialize();
        }
        if (boneInfo != null)
        {
            if (ind >= 0 && ind < boneInfo.Length)
                return boneInfo[ind].name;
        }
        return string.Empty;
    }

    /// <summary>
    /// So far, only skinnedmeshrender bone use this method.
    /// I assume that skinnedmeshrender bone list order will be the same.
    /// </summary>
    public Transform[] GetBoneArray(GameObject baseAvatar)
    {
        if (boneInfo == null)
        {
            DeSerialize();
        }
        // Walks the live Bip01 subtree in the same parent-first order Init used, so that matching
        // indices normally hold matching bones.
        Transform root = baseAvatar.transform.FindChild(RootBoneName);
        List<Transform> itemList = new List<Transform>(boneInfo.Length);
        AddChilds(root, itemList);
        Transform[] itemArray = itemList.ToArray();
        // If the transform counts differ, no name matching is attempted and the method logs an
        // error and returns null.
        bool rs = itemArray.Length == boneInfo.Length;

        if (rs)
        {
            for (int ns = 0; ns < itemArray.Length; ns++)
            {
                if (itemArray[ns].name != boneInfo[ns].name)
                {
                    rs = false;
                    break;
                }
            }

            // Names differ at some index, so each live transform is placed at the index its name
            // has in boneInfo. For example, stored [Bip01, Spine, Head] and a live walk of [Bip01,
            // Head, Spine] put Head at 2 and Spine at 1. Any live name missing from the table
            // makes the whole result null.
            if (!rs)
            {
                D.LogWarning("baseAvatar and boneNames order not match");
                rs = true;
                Transform[] newItemArray = new Transform[itemArray.Length];
                for (int ns = 0; ns < itemArray.Length; ns++)
                {
                    int ind = GetBoneArrayIndex(itemArray[ns].name);
                    if (ind >= 0)
                    {
                        newItemArray[ind] = itemArray[ns];
                    }
                    else
                    {
                        rs = false;
                        break;
                    }
                }
                if (rs) itemArray = newItemArray;
            }
        }


        if (rs) return itemArray;
        Debug.LogError("baseAvatar and boneNames not match");
        return null;


    }

    /// <summary>
    /// So far, only skinnedmeshrender bone use this method.
    /// I assume that skinnedmeshrender bone list order will be the same.
    /// subset could be parried avatar transform array
    /// </summary>
    public Transform[] GetBoneArray(GameObject baseAvatar, int[] boneInds)
    {
        if (boneInfo == null)
        {
            DeSerialize();
        }

        // A null avatar returns null, after the table has been loaded.
        if (!baseAvatar) return null;
        Transform root = baseAvatar.transform.FindChild(RootBoneName);
        List<Transform> itemList = new List<Transform>(boneInfo.Length);
        AddChilds(root, itemList);
        Transform[] itemArray = itemList.ToArray();
        // One slot per requested index: tmArray[ns] receives the live transform at table index
        // boneInds[ns]. For example, boneInds {2, 0} yields [bone 2, bone 0].
        Transform[] tmArray = new Transform[boneInds.Length];

        bool rs = itemArray.Length == boneInfo.Length;

        if (rs)
        {
            for (int ns = 0; ns < boneInds.Length; ns++)
            {
                int ind = boneInds[ns];
                // Only the requested indices are checked by name, so a mismatch elsewhere in the
                // walk does not trigger reordering.
                if (itemArray[ind].name != boneInfo[ind].name)
                {
                    rs = false;
                    break;
                }
                tmArray[ns] = itemArray[ind];
            }

            // On a mismatch the whole walk is reordered by name, as in the other overload, and
            // then the requested indices are picked again and checked again.
            if (!rs)
            {
                D.LogWarning("baseAvatar and boneNames order not match");
                rs = true;
                Transform[] newItemArray = new Transform[itemArray.Length];
                for (int ns = 0; ns < itemArray.Length; ns++)
                {
                    int ind = GetBoneArrayIndex(itemArray[ns].name);
                    if (ind >= 0)
                    {
                        newItemArray[ind] = itemArray[ns];
                    }
                    else
                    {
                        rs = false;
                        break;
                    }
                }
                if (rs)
                {
                    itemArray = newItemArray;
                    for (int ns = 0; ns < boneInds.Length; ns++)
                    {
                        int ind = boneInds[ns];
                        if (itemArray[ind].name != boneInfo[ind].name)
                        {
                            rs = false;
                            break;
                        }
                        tmArray[ns] = itemArray[ind];
                    }
                }
            }
        }

        if (rs) return tmArray;
        Debug.LogError("baseAvatar and boneNames not match");
        return null;

    }

    /// <summary>
    ///  So far, only boneControls use this method.
    /// I assume that boneControls list order will be the same.
    /// </summary>
    public int GetGlobalArrayIndex(string bname)
    {
        if (_gdict == null)
        {
            DeSerialize();
            // Returns -1 without building the map when no table could be loaded.
            if (globalInfo == null) return -1;
            _gdict = new Dictionary<string, int>(globalInfo.Length);
            for (int i = 0; i < globalInfo.Length; i++)
            {
                _gdict.Add(globalInfo[i].name, i);
            }
        }

        int index = -1;
        if (_gdict.TryGetValue(bname, out index)) return index;

        return -1;
    }

    public string GetGlobalName(int ind)
    {
        if (globalInfo == null)
        {
            DeSerialize();
        }
        if (globalInfo != null)
        {
            if (ind >= 0 && ind < globalInfo.Length)
                return globalInfo[ind].name;
        }
        return string.Empty;
    }
    /// <summary>
    ///  So far, only boneControls use this method.
    /// I assume that boneControls list order will be the same.
    /// </summary>
    public Transform[] GetGlobalArray(GameObject baseAvatar)
    {
        if (globalInfo == null)
        {
            DeSerialize();
        }
        // The walk starts at the avatar root itself, not at Bip01, to match how Init built
        // globalInfo.
        Transform root = baseAvatar.transform;
        List<Transform> itemList = new List<Transform>(globalInfo.Length);
        AddChilds(root, itemList);
        Transform[] itemArray = itemList.ToArray();
        bool rs = itemArray.Length == globalInfo.Length;
        if (rs)
        {
            for (int ns = 0; ns < itemArray.Length; ns++)
            {
                if (itemArray[ns].name != globalInfo[ns].name)
                {
                    rs = false;
                    break;
                }
            }

            if (!rs)
            {
                D.LogWarning("baseAvatar and globalNames order not match");
                rs = true;
                Transform[] newItemArray = new Transform[itemArray.Length];
                for (int ns = 0; ns < itemArray.Length; ns++)
                {
                    int ind = GetGlobalArrayIndex(itemArray[ns].name);
                    if (ind >= 0)
                    {
                        newItemArray[ind] = itemArray[ns];
                    }
                    else
                    {
                        rs = false;
                        break;
                    }

                }
                if (rs) itemArray = newItemArray;
            }
        }

        // A count mismatch or an unknown name both end here with null.
        if (rs) return itemArray;
        Debug.LogError("baseAvatar and globalNames not match");
        return null;


    }


    /// <summary>
    /// Writes the stored local scale, rotation and position back by index. bonearray must hold at
    /// least boneInfo.Length transforms in table order, such as a GetBoneArray result. boneInfo
    /// must already be loaded, because this method does not call DeSerialize.
    /// </summary>
    public void SetAvatarTPos(Transform[] bonearray)
    {
        for (int ct = 0; ct < boneInfo.Length; ct++)
        {
            bonearray[ct].localScale = boneInfo[ct].scale;
            bonearray[ct].localRotation = boneInfo[ct].rotation;
            bonearray[ct].localPosition = boneInfo[ct].position;
        }

    }

    public SkeletonBone GetBoneSkeleton(int boneInd)
    {
        if (boneInfo == null)
        {
            DeSerialize();
        }
        // There is no range check on boneInd, unlike GetBoneName.
        return boneInfo[boneInd];
    }
}
