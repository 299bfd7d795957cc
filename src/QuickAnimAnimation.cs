/*
 * Defines an animation asset made from the Unity asset menu: an id and an ordered list of
 * serializable nodes, each holding a 2D position, rotation, scale, time, and pinch, smooth and
 * interpolation settings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class QuickAnim_Node
{
    public Vector2 position = Vector2.zero;
    public float rotation = 0f;
    public Vector2 scale = Vector2.one;
    public float time = 1f;
    public float pinch = 1f;
    public float smooth = 0f;
    public bool interpolateInto = false;
}

[CreateAssetMenu(fileName = "qa_animation", menuName = "Quick Anim/New Animation", order = 1)]
public class QuickAnimAnimation : ScriptableObject
{
    public string id = string.Empty;
    public List<QuickAnim_Node> nodes = new List<QuickAnim_Node>();
}
