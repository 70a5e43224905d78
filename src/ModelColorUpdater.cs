/*
 * Each frame writes frameColor into the _Color property of this object's renderer material, after
 * Start has found a Renderer.
 */
using UnityEngine;

public class ModelColorUpdater : MonoBehaviour
{
    private Renderer meshRender;

    public Color frameColor = Color.white;

    void Start()
    {
        meshRender = gameObject.GetComponent<Renderer>();
    }

    void Update()
    {
        if (meshRender == null)
        {
            return;
        }

        meshRender.material.SetColor("_Color", frameColor);
    }
}
