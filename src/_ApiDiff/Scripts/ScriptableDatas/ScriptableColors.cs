/*
 * Asset holding one color, created from the Scriptables menu.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptables/Color")]
public class ScriptableColor : ScriptableObject
{
    public Color Color;
}
