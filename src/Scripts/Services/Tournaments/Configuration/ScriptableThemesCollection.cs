/*
 * Inspector-creatable asset type with no fields of its own.
 */
using UnityEngine;

namespace BoardKings.Scriptables
{
    [CreateAssetMenu(menuName = "Scriptables/Theme Bundle Collection")]
    public class ScriptableThemesCollection : ScriptableObject
    {
    }
}
