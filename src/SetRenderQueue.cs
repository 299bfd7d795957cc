/*
 * Copies the inspector's sorting layer name and order onto this object's Renderer, in edit mode
 * and play mode, writing each value only when it changes.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SetRenderQueue : MonoBehaviour
{
    public string sortingLayer = string.Empty;
    public int sortingOrder;
    private string lastLayer;

    /// <summary>
    /// lastLayer starts null and lastOrder starts at int.MinValue, so the first Update writes any
    /// layer name, empty included, and any order other than int.MinValue.
    /// </summary>
    private           int lastOrder = int.MinValue;
    private           Renderer myRenderer;

    private void Start()
    {
        myRenderer   = transform.GetComponent<Renderer>();
    }//Start

    private void Update()
    {
        if (lastLayer != sortingLayer)
        {
            myRenderer.sortingLayerName = sortingLayer;
            lastLayer               = sortingLayer;
        }

        if (lastOrder != sortingOrder)
        {
            myRenderer.sortingOrder = sortingOrder;
            lastOrder               = sortingOrder;
        }
    } //Update
}//class
