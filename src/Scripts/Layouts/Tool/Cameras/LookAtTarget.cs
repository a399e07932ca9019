using UnityEngine;

namespace BoardKings.Layouts.Tool
{
    // Keeps a district camera turned to its target while the tool is in target camera mode
    public class LookAtTarget : MonoBehaviour
    {
        private Transform _target;

        public void SetTarget(Transform target)
        {
            _target = target;
            LateUpdate();
        }

        private void LateUpdate()
        {
            if (_target != null)
            {
                transform.LookAt(_target);
            }
        }
    }
}
