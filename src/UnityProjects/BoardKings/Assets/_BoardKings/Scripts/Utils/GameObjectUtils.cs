using System;
using UnityEngine;

namespace BoardKings.Utils
{
    public static class GameObjectUtils
    {
        public static RectTransform RectTransform(this Transform transform)
        {
            return transform as RectTransform;
        }

        /// <summary>
        /// Sets the local x and y scale, keeping z.
        /// </summary>
        public static void SetLocalScale2D(this Transform transform, float scale)
        {
            transform.localScale = new Vector3(scale, scale, transform.localScale.z);
        }

        /// <summary>
        /// Puts the transform at its parent's origin: no local offset, no rotation, unit scale.
        /// </summary>
        public static void ResetLocalTransformations(this Transform transform)
        {
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
            transform.localScale = Vector3.one;
        }

        public static void SafeSetActive(this GameObject gameObject, bool isActive)
        {
            if (gameObject != null && gameObject.activeSelf != isActive)
            {
                gameObject.SetActive(isActive);
            }
        }

        public static void SafeEnableComponent(this Behaviour component, bool isEnabled)
        {
            if (component != null)
            {
                component.enabled = isEnabled;
            }
        }

        public static void SafeDestroyGameObject(this Component component)
        {
            if (component != null)
            {
                UnityEngine.Object.Destroy(component.gameObject);
            }
        }

        public static void SafeStopCoroutine(this MonoBehaviour behaviour, ref Coroutine coroutine)
        {
            if (coroutine != null)
            {
                behaviour.StopCoroutine(coroutine);
                coroutine = null;
            }
        }

        /// <summary>
        /// Finds the first node below the root (depth first, root included) whose name is the given name.
        /// </summary>
        public static Transform FindNamedNode(this GameObject root, string name)
        {
            return root == null ? null : FindNode(root.transform, node => node.name == name);
        }

        /// <summary>
        /// Finds the first node below the root (depth first, root included) whose name starts with the given prefix.
        /// </summary>
        public static Transform FindStartsWithNamedNode(this GameObject root, string namePrefix)
        {
            return root == null ? null : FindNode(root.transform, node => node.name.StartsWith(namePrefix, StringComparison.Ordinal));
        }

        public static void ApplyLayerToAllChildren(this GameObject root, int layer)
        {
            ApplyActionOnAllChildren<Transform>(root, node => node.gameObject.layer = layer);
        }

        /// <summary>
        /// Applies the action to every component of the type on the root and below it, active or not.
        /// </summary>
        public static void ApplyActionOnAllChildren<T>(this GameObject root, Action<T> action) where T : Component
        {
            if (root == null)
            {
                return;
            }

            foreach (T component in root.GetComponentsInChildren<T>(true))
            {
                action(component);
            }
        }

        private static Transform FindNode(Transform node, Func<Transform, bool> match)
        {
            if (match(node))
            {
                return node;
            }

            for (int i = 0; i < node.childCount; i++)
            {
                Transform found = FindNode(node.GetChild(i), match);
                if (found != null)
                {
                    return found;
                }
            }

            return null;
        }
    }
}
