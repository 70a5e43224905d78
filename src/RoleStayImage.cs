/*
 * Leaves frozen snapshots of the role's current pose in the world: one when created, and then one
 * every emitTime seconds while not paused. Each snapshot holds for lifeTime, fades its alpha to
 * zero over fadeOutTime, and is then deactivated and returned to a pool for reuse. visibleModelAy
 * and timeCountAy are parallel lists, where entry i of timeCountAy is the age of ghost i. Copies
 * are cloned from the role's animator object with the animator disabled, and shadow, "BattleDir"
 * and PARTICLE-prefixed children are removed or hidden.
 */
using System.Collections.Generic;
using UnityEngine;

public class RoleStayImage : MonoBehaviourEx
{
    public RoleController role;
    public float emitTime = 2f;
    public float lifeTime = 2f;
    public float fadeOutTime = 2f;
    public Color StartColor = Color.white;

    /// <summary>
    /// Seconds elapsed since the last periodic emit.
    /// </summary>
    [HideInInspector]
    public float emitCount;
    [HideInInspector]
    public Material transMat;


    /// <summary>
    /// Inactive copies ready for reuse; GetModel takes from the front.
    /// </summary>
    private List<CopyedModel> modelPool = new List<CopyedModel>();
    private List<CopyedModel> visibleModelAy = new List<CopyedModel>();
    private List<float> timeCountAy = new List<float>();
    private bool pause;

    /// <summary>
    /// Returns null unless the role, its model controller, animator, renderer and root bone all
    /// exist, because every snapshot needs them.
    /// </summary>
    public static RoleStayImage Create(RoleController role, float emit, float life, float fadeout, Color color)
    {
        if (!role) return null;
        if (!role.modelController) return null;
        if (!role.modelController.animator) return null;
        if (!role.modelController.renderer) return null;
        if (!role.modelController.renderer.rootBone) return null;
        GameObject go = new GameObject(role.name + "StayImage");
        RoleStayImage roleStayImage = go.AddComponent<RoleStayImage>();
        roleStayImage.role = role;
        roleStayImage.emitTime = emit;
        roleStayImage.lifeTime = life;
        roleStayImage.fadeOutTime = fadeout;
        roleStayImage.StartColor = color;

        roleStayImage.transMat = new Material(Shader.Find("Custom/ModelTransparent_NoneTexture"));
        roleStayImage.transMat.SetColor("_Color", color);

        // The first ghost appears immediately rather than after emitTime.
        roleStayImage.EmitShade();

        return roleStayImage;
    }

    /// <summary>
    /// Takes a pooled or new copy and poses it exactly on the role (zero offset), with its age
    /// starting at 0.
    /// </summary>
    public void EmitShade()
    {
        CopyedModel model = GetModel();
        UpdatePosition(model, Vector3.zero);
        visibleModelAy.Add(model);
        timeCountAy.Add(0f);
    }

    /// <summary>
    /// Resets the emit timer, unpauses and emits one ghost at once.
    /// </summary>
    public void Enable(float emit, float life, float fadeout, Color color)
    {
        emitCount = 0f;
        emitTime = emit;
        lifeTime = life;
        fadeOutTime = fadeout;
        StartColor = color;
        foreach (CopyedModel model in modelPool)
        {
            // Pooled copies are recoloured. Ghosts already visible fade with the new colour.
            model.mesh.material.color = color;
        }
        pause = false;
        EmitShade();
    }

    /// <summary>
    /// Stops new emits only; ghosts already visible keep ageing and fading, because Update ages
    /// them before it checks pause.
    /// </summary>
    public void Disable()
    {
        pause = true;
    }

    void CreateModel()
    {
        CopyedModel copyed = new CopyedModel();
        copyed.modelObj = Instantiate(role.modelController.animator.gameObject) as GameObject;
        copyed.modelObj.name = "StayImage";
        copyed.modelObj.transform.parent = transform;

        SwiftShadow swift = copyed.modelObj.GetComponentInChildren<SwiftShadow>();
        if (swift)
        {
            Destroy(swift.gameObject);
        }

        Transform dirTm = copyed.modelObj.transform.FindChild("BattleDir");
        if (dirTm)
        {
            Destroy(dirTm.gameObject);
        }

        // Hides direct children whose name before the first '_' is exactly "PARTICLE". For
        // example, "PARTICLE_Fire" is hidden but "PARTICLES_Fire" is not.
        string value = "PARTICLE";
        for (int ct = 0; ct < copyed.modelObj.transform.childCount; ct++)
        {
            Transform tm = copyed.modelObj.transform.GetChild(ct);
            string[] arr = tm.name.Split('_');
            if (arr != null && arr.Length > 0)
            {
                if (arr[0] == value)
                {
                    tm.gameObject.SetActive(false);
                }
            }
        }

        Animator animator = copyed.modelObj.GetComponent<Animator>();
        if (animator)
        {
            animator.enabled = false;
        }

        copyed.mesh = copyed.modelObj.GetComponentInChildren<SkinnedMeshRenderer>();
        // Each copy gets its own material instance so that each ghost can fade its alpha
        // independently.
        copyed.mesh.material = Instantiate(transMat) as Material;
        copyed.mesh.material.color = StartColor;
        modelPool.Add(copyed);
    }

    private void RecyleModel(CopyedModel model)
    {
        model.modelObj.SetActive(false);
        modelPool.Add(model);
    }

    private CopyedModel GetModel()
    {
        if (modelPool.Count == 0)
        {
            CreateModel();
        }

        CopyedModel model = modelPool[0];
        model.modelObj.SetActive(true);
        // Restores full StartColor, so a copy that faded out before being pooled comes back
        // visible.
        model.mesh.material.color = StartColor;
        modelPool.RemoveAt(0);
        return model;
    }

    void OnDestroy()
    {
        foreach (CopyedModel copyed in modelPool)
        {
            Destroy(copyed.mesh.material);
            Destroy(copyed.modelObj.gameObject);
        }

        foreach (CopyedModel copyed in visibleModelAy)
        {
            Destroy(copyed.mesh.material);
            Destroy(copyed.modelObj.gameObject);
        }
    }

    void Update()
    {
        if (!role)
        {
            Destroy(gameObject);
            return;
        }

        if (visibleModelAy.Count > 0)
        {
            // Total visible time: a hold of lifeTime followed by a fade of fadeOutTime.
            float lifetime = lifeTime + fadeOutTime;
            for (int i = 0; i < visibleModelAy.Count; i++)
            {
                if (timeCountAy[i] > lifetime)
                {
                    RecyleModel(visibleModelAy[i]);
                    timeCountAy.RemoveAt(i);
                    visibleModelAy.RemoveAt(i);
                }
                else if (timeCountAy[i] < lifeTime)
                {
                    timeCountAy[i] += Time.deltaTime;
                }
                else
                {
                    timeCountAy[i] += Time.deltaTime;
                    // Alpha falls linearly from StartColor.a to 0 during the fade. For example,
                    // with lifeTime 2, fadeOutTime 2 and StartColor.a 1, the alpha at age 3 is (1
                    // - (3 - 2) / 2) * 1 = 0.5.
                    float a = (1f - ((timeCountAy[i] - lifeTime) / fadeOutTime)) * StartColor.a;
                    visibleModelAy[i].mesh.material.color = new Color(StartColor.r, StartColor.g, StartColor.b, a);
                }
            }
        }

        if (pause)
        {
            return;
        }

        // An emitTime of 0 turns off periodic emits; Create and Enable still emit one ghost each.
        // With emitTime 2, a ghost is emitted on the first frame after more than 2 seconds have
        // accumulated.
        if (emitCount > emitTime && emitTime != 0f)
        {
            EmitShade();
            emitCount = 0f;
        }
        else
        {
            emitCount += Time.deltaTime;
        }
    }

    void UpdatePosition(CopyedModel model, Vector3 movevalue)
    {
        model.modelObj.transform.position = role.transform.position - movevalue;
        // Bone world positions below receive the same offset as the copy's root.
        model.modelObj.transform.rotation = role.rotation;

        Transform trans1 = role.modelController.renderer.rootBone;
        Transform trans2 = model.mesh.rootBone;

        CopyTrnasfromPosition(trans1, trans2, -movevalue);
    }

    /// <summary>
    /// Matches direct children by name and copies their world pose plus the offset, then recurses.
    /// The starting transform is not copied, and unmatched subtrees are skipped.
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
