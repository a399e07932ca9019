/*
 * Editor context-menu tool that folds a child's local scale, rotation and position into this
 * transform, resets the child to identity, and then removes itself.
 */
using UnityEngine;

namespace BoardKings.Platformer
{
    public class ApplyChildTransform : MonoBehaviour
    {
        public Transform child;

        [ContextMenu("Do IT")]
        public void DoIt()
        {
            transform.localScale = new Vector3(transform.localScale.x * child.localScale.x,
                transform.localScale.y * child.localScale.y,
                transform.localScale.z * child.localScale.z);

            transform.localRotation = transform.localRotation * child.localRotation;

            transform.localPosition += child.localPosition;

            child.localScale = Vector3.one;
            child.localPosition = Vector3.zero;
            child.localRotation = Quaternion.identity;
            
            // Destroys only this component, not the GameObject.
            DestroyImmediate(this);
        }
    }
}
