/*
 * IsThemeOrGeneric groups the Generic and Theme box types. GatchaBoxView is a pooled component
 * that, when returned to the pool, resets its own and its children's local rotations along with
 * its local position and scale, so a reused box starts untransformed.
 */
using UnityEngine;

namespace BoardKings.Gatcha
{
    public static class GatchaBoxTypeExtensions
    {
        public static bool IsThemeOrGeneric(this GatchaBoxType type)
        {
            return type == GatchaBoxType.Generic || type == GatchaBoxType.Theme;
        }
    }

    public class GatchaBoxView : MonoBehaviour, IFastPoolItem
    {
        public void OnFastInstantiate()
        {
        }

        public void OnFastDestroy()
        {
            // The result includes this object's own transform. Children on inactive GameObjects
            // are not returned, so their rotations are left as they were.
            Transform[] childTransforms = transform.GetComponentsInChildren<Transform>();
            foreach(Transform childTransform in childTransforms)
            {
                childTransform.transform.localRotation = Quaternion.identity;
            }
            transform.localRotation = Quaternion.identity;
            transform.localPosition = Vector3.zero;
            transform.localScale = Vector3.one;
        }
    }
}
