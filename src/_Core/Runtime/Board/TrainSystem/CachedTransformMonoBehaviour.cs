/*
 * For components that read their Transform often: the transform is fetched on first use and the
 * cached reference is returned afterwards.
 */
using UnityEngine;

namespace BoardKings.TrainSystem
{
    public class CachedTransformMonoBehaviour : MonoBehaviour
    {
        private Transform _cachedTransform;

        protected Transform CachedTransform
        {
            get
            {
                if (_cachedTransform == null)
                {
                    _cachedTransform = transform;
                }

                return _cachedTransform;
            }
        }
    }
}
