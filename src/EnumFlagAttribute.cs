/*
 * An empty Unity PropertyAttribute that carries no settings, only its type.
 */
using UnityEngine;

public class EnumFlagAttribute : PropertyAttribute
{
    public EnumFlagAttribute() { }
}
