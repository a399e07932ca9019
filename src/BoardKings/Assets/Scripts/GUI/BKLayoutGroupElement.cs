/*
 * Re-runs the assigned BKLayoutGroup whenever this object is enabled or disabled, so the group
 * refits as elements appear or disappear.
 */
using UnityEngine;

namespace BoardKings.GUIUtils
{
	public class BKLayoutGroupElement : MonoBehaviour
    {
        [SerializeField]
        private BKLayoutGroup _layout;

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
