/*
 * Re-runs the referenced DynamicVerticalLayout whenever this object is enabled or disabled, so the
 * stack reflows around it.
 */
using UnityEngine;

namespace BoardKings.GUIUtils
{
    public class DynamicVerticalLayoutElement : MonoBehaviour
    {
        [SerializeField]
        private DynamicVerticalLayout _layout;

        private void OnEnable()
        {
            _layout.PerformLayout();
        }

        private void OnDisable()
        {
            _layout.PerformLayout();
        }
    }
}
