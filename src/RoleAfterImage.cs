/*
 * Shows copiedCount frozen copies of a role's model trailing behind it. Start clones the role's
 * animated model that many times, turns off each clone's animator and gives all clones one
 * transparent material. Every frame, Update places copy i a distance of (i + 1) * distance behind
 * the role along its forward direction and copies the live bone pose onto it, shifted by the same
 * offset.
 */
using System.Collections.Generic;
using UnityEngine;

public class RoleAfterImage : MonoBehaviourEx
{
    public RoleController role;
    public int copiedCount = 2;
    public float distance = 0.5f;
    public Color StartColor = Color.white;

    private Material transMat;
    private List<CopyedModel> modelAy = new List<CopyedModel>();

    /// <summary>
    /// The settings are assigned right after AddComponent, before Start runs, so Start builds the
    /// copies with these values.
    /// </summary>
    public static RoleAfterImage Create(RoleController rolecontroller, int count, float distance, Color color)
    {
        GameObject go = new GameObject(rolecontroller.gameObject.name + "AfterImage");
        RoleAfterImage roleAfterImage = go.AddComponent<RoleAfterImage>();
        roleAfterImage.role = rolecontroller;
        roleAfterImage.copiedCount = count;
        roleAfterImage.distance = distance;
        roleAfterImage.StartColor = color;

        return roleAfterImage;
    }

    void Start()
    {
        // A single material is created here and assigned to every copy.
        transMat = new Material(Shader.Find("Custom/ModelTransparent_NoneTexture"));
        transMat.SetColor("_Color", StartColor);

        for (int i = 0; i < copiedCount; i++)
        {
            CopyedModel copyed = new CopyedModel();

            copyed.modelObj = Instantiate(role.modelController.animator.gameObject) as GameObject;
            Animator animator = copyed.modelObj.GetComponent<Animator>();
            if (animator)
            {
                // With the animator off, the copy's bones move only when CopyTrnasfromPosition
                // sets them.
                animator.enabled = false;
            }
            copyed.modelObj.transform.parent = transform;

            copyed.mesh = copyed.modelObj.GetComponentInChildren<SkinnedMeshRenderer>();
            copyed.mesh.material = transMat;

            modelAy.Add(copyed);
        }
    }

    void OnDestroy()
    {
        foreach (CopyedModel copyed in modelAy)
        {
            Destroy(copyed.mesh.material);
            Destroy(copyed.modelObj);
        }
    }

    void Update()
    {
        for (int i = 0; i < modelAy.Count; i++)
        {
            // For example, with distance 0.5, copy 0 sits 0.5 units behind the role and copy 1
            // sits 1.0 units behind.
            UpdatePosition(modelAy[i], role.transform.forward * (i + 1) * distance);
        }
    }

    void UpdatePosition(CopyedModel model, Vector3 movevalue)
    {
        model.modelObj.transform.position = role.transform.position;
        model.modelObj.transform.position -= movevalue;
        model.modelObj.transform.rotation = role.transform.rotation;

        Transform trans1 = role.modelController.renderer.rootBone;
        Transform trans2 = model.mesh.rootBone;

        // Bone world positions are shifted by the same offset as the copy's root, so the pose
        // lands on the copy instead of on the role.
        CopyTrnasfromPosition(trans1, trans2, -movevalue);
    }

    /// <summary>
    /// Matches direct children by name, copies their world position (plus the offset), rotation and
    /// local scale, and then recurses. The starting transform itself is not copied, and children
    /// with no same-named counterpart are skipped along with their subtrees.
    /// </summary>
    void CopyTrnasfromPosition(Transform t1, Transform t2, Vector3 movevalue)
    {
        foreach (Transform childTransform in t1)
        {
            Transform t = t2.FindChild(childTransform.name);
            if (t)
            {
                t.position = childTransform.position + movevalue;
                t.rotation = childTransform.rotation;
                t.localScale = childTransform.localScale;

                CopyTrnasfromPosition(childTransform, t, movevalue);
            }
        }
    }
}
