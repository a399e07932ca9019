/*
 * Asset that holds layout group settings (padding, alignment, spacing, child sizing flags), so
 * several layouts can share one set of values.
 */
using UnityEngine;

namespace UnityEngine.UI
{
    [CreateAssetMenu(menuName = "Scriptables/Layout Group Params")]
    public class LayoutGroupParametersSO : ScriptableObject
    {
        public RectOffset m_Padding = new RectOffset();
        public TextAnchor m_ChildAlignment = TextAnchor.UpperLeft;
        public float m_Spacing = 0;
        public bool m_ChildForceExpandWidth = true;
        public bool m_ChildForceExpandHeight = true;
        public bool m_ChildControlWidth = true;
        public bool m_ChildControlHeight = true;
    }
}
