/*
 * Puts a material with the "Stencils/StencilMask" shader on this object's Renderer and writes
 * StencilID into its "_Ref" property. When ForceMaterial is set, that material is switched to the
 * shader and used; otherwise a material is built here and held in tempMaterial. ShaderChange
 * records which of the two the renderer carries, so Update swaps them only when ForceMaterial is
 * assigned or cleared. On disable, and on destroy in the editor outside play mode, the renderer
 * gets a "Sprites/Default" material back.
 */
using System;
using UnityEngine;

[Serializable]
[ExecuteInEditMode]
[AddComponentMenu("Stencil Mask")]
public class StencilMask : MonoBehaviour
{
    [HideInInspector]
    public Material ForceMaterial;

    [HideInInspector]
    public bool ActiveChange     = true;

    [HideInInspector]
    public int ShaderChange;

    [HideInInspector]
    public int   StencilID       = 1;

    private Material tempMaterial;
    private Material defaultMaterial;

    private string   shader      = "Stencils/StencilMask";

    
    private void Start()
    {
        // Reset to 0 so the first Update applies ForceMaterial when one is set.
        ShaderChange = 0;
    } //Start

    /// <summary>
    /// Lets other code run the same sync outside the frame loop, for example after changing
    /// StencilID.
    /// </summary>
    public void CallUpdate()
    {
        Update();
    } //CallUpdate

    private void Update()
    {
        // ShaderChange 1 means ForceMaterial is on the renderer; together these two checks swap
        // materials only when ForceMaterial is assigned or cleared, not every frame.
        if (ShaderChange == 0 && ForceMaterial != null)
        {
            ShaderChange = 1;

            if (tempMaterial != null)
            {
                // DestroyImmediate is used because this also runs in edit mode, where deferred
                // Destroy is not allowed.
                DestroyImmediate(tempMaterial);
            }

            if (GetComponent<Renderer>() != null)
            {
                GetComponent<Renderer>().sharedMaterial = ForceMaterial;
            }

            ForceMaterial.hideFlags = HideFlags.None;
            // The shared ForceMaterial itself is switched to the stencil shader, so every renderer
            // using it changes too.
            ForceMaterial.shader    = Shader.Find(shader);
        }

        if (ForceMaterial == null && ShaderChange == 1)
        {
            if (tempMaterial != null)
            {
                DestroyImmediate(tempMaterial);
            }

            tempMaterial        = new Material(Shader.Find(shader));
            tempMaterial.hideFlags = HideFlags.None;

            if (GetComponent<Renderer>() != null)
            {
                GetComponent<Renderer>().sharedMaterial = tempMaterial;
            }

            ShaderChange = 0;
        }

        if (ActiveChange)
        {
            if (GetComponent<Renderer>() != null)
            {
                // Writes the stencil reference on the shared material each frame while
                // ActiveChange is on, so renderers sharing that material all take the same ID.
                GetComponent<Renderer>().sharedMaterial.SetInt("_Ref", StencilID);
            }
        }
    }//Update

    private void OnDestroy()
    {
        // Restores the default sprite material only in the editor outside play mode; otherwise the
        // materials made here go with the object.
        if (!Application.isPlaying && Application.isEditor)
        {
            if (tempMaterial != null)
            {
                DestroyImmediate(tempMaterial);
            }

            if (gameObject.activeSelf)
            {
                if (defaultMaterial != null && GetComponent<Renderer>() != null)
                {
                    GetComponent<Renderer>().sharedMaterial     = defaultMaterial;
                    GetComponent<Renderer>().sharedMaterial.hideFlags = HideFlags.None;
                }
            }
        }
        else
        {
            if (tempMaterial != null)
            {
                Destroy(tempMaterial);
            }

            if (defaultMaterial != null)
            {
                Destroy(defaultMaterial);
            }
        }
    } //OnDestroy

    private void OnDisable()
    {
        // Skipped when this object itself was deactivated; it runs when only the component, or a
        // parent, was disabled.
        if (gameObject.activeSelf)
        {
            if (defaultMaterial != null && GetComponent<Renderer>() != null)
            {
                GetComponent<Renderer>().sharedMaterial      = defaultMaterial;
                GetComponent<Renderer>().sharedMaterial.hideFlags = HideFlags.None;
            }
        }
    } //OnDisable

    private void OnEnable()
    {
        if (defaultMaterial == null)
        {
            // Built once and kept across enable cycles, for restoring the renderer on disable.
            defaultMaterial = new Material(Shader.Find("Sprites/Default"));
        }

        if (ForceMaterial == null)
        {
            // With no ForceMaterial, a freshly built material replaces any earlier one and the ID
            // write is switched on.
            ActiveChange        = true;

            if (tempMaterial != null)
            {
                DestroyImmediate(tempMaterial);
            }

            tempMaterial        = new Material(Shader.Find(shader));
            tempMaterial.hideFlags = HideFlags.None;

            if (GetComponent<Renderer>() != null)
            {
                GetComponent<Renderer>().sharedMaterial = tempMaterial;
            }
        } else
        {
            // An assigned ForceMaterial is switched to the stencil shader and put on the renderer.
            ForceMaterial.shader    = Shader.Find(shader);
            ForceMaterial.hideFlags = HideFlags.None;

            if (GetComponent<Renderer>() != null)
            {
                GetComponent<Renderer>().sharedMaterial = ForceMaterial;
            }
        }
    } //OnEnable
} //StencilMask
