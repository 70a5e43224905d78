/*
 * Asset describing a weapon attachment: an unskinned mesh, its parent bone index, its local
 * position, rotation and scale, its bounds and an atlas rectangle. TransformBounds maps a box
 * through a matrix. CreateSkinnedmesh turns a rigid mesh into a skinned mesh that is bound
 * entirely to one bone.
 */
using UnityEngine;

[System.Serializable]
public class WeaponSlot : ScriptableObject
{
    /// <summary>
    /// original mesh
    /// </summary>
    public Mesh mesh;
    public Bounds rendererLocalBounds;
    public int parentBoneIndex;
    public Vector3 localPosition;
    public Quaternion localRotation;
    public Vector3 localScale;
    public Rect atlasRect;


    /// <summary>
    /// Maps the eight corners through mat4 and returns the axis-aligned box around them, the same
    /// method ModelSlot.TransformBounds uses, but with a matrix in place of two transforms.
    /// </summary>
    public static Bounds TransformBounds(Bounds srcbnd, Matrix4x4 mat4)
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
            Vector3 temp = vertices[ct];
            vertices[ct] = mat4.MultiplyPoint(temp);
        }


        // Starting from the first transformed corner with zero size, the result only contains the
        // transformed corners.
        Bounds newb = new Bounds(vertices[0], Vector3.zero);
        for (int ct = 0; ct < 8; ct++)
        {
            newb.Encapsulate(vertices[ct]);
        }
        return newb;
    }

    /// <summary>
    /// Copies the geometry and the uv, normal, color and tangent channels into a new mesh. It binds
    /// every vertex fully to bone 0, with bpose as that bone's only bind pose, so the mesh moves
    /// rigidly with whatever transform is first in the renderer's bones array.
    /// </summary>
    public static Mesh CreateSkinnedmesh(Mesh wpmesh, Matrix4x4 bpose)
    {
        Mesh mesh = new Mesh();
        mesh.name = wpmesh.name;
        mesh.vertices = wpmesh.vertices;
        mesh.triangles = wpmesh.triangles;

        mesh.uv = wpmesh.uv;

        mesh.normals = wpmesh.normals;
        mesh.colors = wpmesh.colors;
        mesh.tangents = wpmesh.tangents;


        BoneWeight[] weights = new BoneWeight[mesh.vertices.Length];

        // BoneWeight starts out zeroed, so setting only index 0 and weight 1 leaves the other
        // three influences at zero.
        for (int ct = 0; ct < weights.Length; ct++)
        {
            weights[ct].boneIndex0 = 0;
            weights[ct].weight0 = 1f;
        }

        mesh.boneWeights = weights;

        mesh.bindposes = new Matrix4x4[] { bpose };


        return mesh;

    }
}
