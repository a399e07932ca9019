/*
 * Inspector-editable asset wrapping one BKGraphicData color table so it can be shared.
 */
using BoardKings.Utils;
using UnityEngine;

namespace BoardKings.Scriptables
{
    [CreateAssetMenu(menuName = "Scriptables/Graphic Settings")]
    public class ScriptableBKGraphicSettings : ScriptableObject
    {
        public BKGraphicData GraphicData;
    }
}
