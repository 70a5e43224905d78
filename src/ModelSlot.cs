/*
 * Asset describing one mesh slot: the mesh, its local renderer bounds, a root bone index, bone
 * indices and an atlas rectangle. TransformBounds re-expresses a bounding box from one transform's
 * space in another's, and ShowInfos logs which vertex channels the mesh carries.
 */
using UnityEngine;

[System.Serializable]
public class ModelSlot : ScriptableObject
{
    /// <summary>
    /// modified mesh
    /// </summary>
    public Mesh mesh;
    public Bounds rendererLocalBounds;
    public int rootBoneIndex;
    public int[] boneIndex;
    public Rect atlasRect;

    /// <summary>
    /// Takes the eight box corners, moves each through srctm into world space and then into destm's
    /// local space, and returns the axis-aligned box around them. Under rotation the result can be
    /// larger than the source; for example, a unit cube turned 45 degrees about y grows to about
    /// 1.41 wide in x and z.
    /// </summary>
    public static Bounds TransformBounds(Bounds srcbnd, Transform srctm, Transform destm)
    {
        Vector3 bmin = srcbnd.min;
        Vector3 bmax = srcbnd.max;
        Vector3[] vertices = new Vector3[]{
            bmin,
            new Vector3(bmin.x,bmin.y,bmax.z),
            new Vector3(bmin.x,bmax.y,bmin.z),
            new Vector3(bmin.x,bmax.y,bmax.z),
            new Vector3(bmax.x,bmin.y,bmin.z),
            new Vector3(bmax.x,bmin.y,bmax.z),
            new Vector3(bmax.x,bmax.y,bmin.z),
            bmax
        };

        for (int ct = 0; ct < 8; ct++)
        {
            Vector3 temp = srctm.TransformPoint(vertices[ct]);
            vertices[ct] = destm.InverseTransformPoint(temp);
        }


        // Start from the first transformed corner with zero size, so the result only contains the
        // transformed corners.
        Bounds newb = new Bounds(vertices[0], Vector3.zero);
        for (int ct = 0; ct < 8; ct++)
        {
            newb.Encapsulate(vertices[ct]);
        }
        return newb;
    }

    /// <summary>
    /// Logs the submesh count and each vertex channel whose array is non-empty.
    /// </summary>
    public void ShowInfos()
    {
        D.Log("sub " + mesh.subMeshCount);

        if (mesh.normals != null && mesh.normals.Length > 0)
            D.Log("has normal");
        if (mesh.tangents != null && mesh.tangents.Length > 0)
            D.Log("has tangent");
        if (mesh.colors != null && mesh.colors.Length > 0)
            D.Log("has color");
        if (mesh.uv != null && mesh.uv.Length > 0)
            D.Log("has uv");
        if (mesh.uv1 != null && mesh.uv1.Length > 0)
            D.Log("has uv1");
        if (mesh.uv2 != null && mesh.uv2.Length > 0)
            D.Log("has uv2");
    }

}
