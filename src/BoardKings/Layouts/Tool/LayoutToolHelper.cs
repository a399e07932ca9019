/*
 * Static helpers for a layout editing tool. They convert board sizes to and from indices in a
 * fixed size list, place objects on a circle, copy anchor poses, and move, clear or snap
 * transforms in a hierarchy. CopyHierarchyAndReparentChilds and SnapTransforms each create a
 * temporary object, reparent transforms through it, then remove it with DestroyImmediate.
 */
using BoardKings.Layouts.Definitions;
using MideRel.Extensions;
using System;
using System.Linq;
using UnityEngine;

namespace BoardKings.Layouts.Tool
{
    public static class LayoutToolHelper
    {
        /// <summary>
        /// Entry 0, "None", does not parse as a number, so it maps to size 0 in both directions.
        /// </summary>
        public static string[] BoardSizes = new string[] {
            "None",
            "16",
            "20",
            "24",
            "28",
            "32",
            "36"
        };

        /// <summary>
        /// There is no bounds check, so an index outside the array throws. Index 2 returns 20;
        /// index 0 returns 0 because TryParse fails and leaves size at 0.
        /// </summary>
        public static int BoardSizeIndexToSize(int index)
        {
            int size = 0;
            if (int.TryParse(BoardSizes[index], out size))
            {
                return size;
            }
            return size;
        }

        /// <summary>
        /// Matching is done on strings. An unlisted size such as 18 returns 0, the same index as
        /// "None".
        /// </summary>
        public static int BoardSizeToSizeIndex(int size)
        {
            int count = 0;
            foreach (var item in BoardSizes)
            {
                if (item == size.ToString())
                {
                    return count;
                }
                count++;
            }
            return 0;
        }

        public static Vector3 GetCircularPosition(int index, int totalObjects, Vector3 center, float radius)
        {
            // Positions are spaced evenly around the Y axis. With 4 objects, index 1 gives 90
            // degrees, so forward rotates to +X and the point is center plus (radius, 0, 0).
            float angle = (360.0f / totalObjects) * index;
            return (new Vector3(center.x, center.y, center.z) + Quaternion.Euler(Vector3.up * angle) * Vector3.forward * radius);
        }

        /// <summary>
        /// Only position and rotation are copied, not scale. An anchor that is null on either side
        /// is skipped.
        /// </summary>
        public static void CopyAnchors(this LayoutAnchors toAnchors, LayoutAnchors fromAnchors)
        {
            CoppyTransformParams(fromAnchors.TrainWarp, toAnchors.TrainWarp);
            CoppyTransformParams(fromAnchors.CardPile, toAnchors.CardPile);
            CoppyTransformParams(fromAnchors.DiceLand, toAnchors.DiceLand);
            CoppyTransformParams(fromAnchors.Mayor, toAnchors.Mayor);
            CoppyTransformParams(fromAnchors.TownhallDoors, toAnchors.TownhallDoors);
            CoppyTransformParams(fromAnchors.PoliceChief, toAnchors.PoliceChief);
            CoppyTransformParams(fromAnchors.PoliceDoors, toAnchors.PoliceDoors);
            CoppyTransformParams(fromAnchors.PiggybankBunny, toAnchors.PiggybankBunny);
            CoppyTransformParams(fromAnchors.PiggyBankDoors, toAnchors.PiggyBankDoors);
            CoppyTransformParams(fromAnchors.TrainConductor, toAnchors.TrainConductor);
            CoppyTransformParams(fromAnchors.TrainStationDoors, toAnchors.TrainStationDoors);
            CoppyTransformParams(fromAnchors.Storyteller, toAnchors.Storyteller);
        }

        public static void CoppyTransformParams(Transform fromTransform, Transform toTransform)
        {
            if (fromTransform != null && toTransform != null)
            {
                toTransform.position = fromTransform.position;
                toTransform.rotation = fromTransform.rotation;
            }
        }

        /// <summary>
        /// The search includes parent itself and, by default, skips inactive objects. It returns
        /// the first match in hierarchy order, or null if there is none.
        /// </summary>
        public static Transform FindInChilds(Transform parent, string name)
        {
            var cmps = parent.GetComponentsInChildren<Transform>();
            return cmps.FirstOrDefault(x => x.name == name);
        }

        public static void SetParent(Transform[] objects, Transform parent)
        {
            foreach (var t in objects)
            {
                t.parent = parent;
            }
        }

        public static void CopyHierarchyAndReparentChilds(Transform source, Transform holder)
        {
            // The clone is placed at holder and its children are moved out to holder. Its
            // now-empty root is then destroyed, so only copies of source's children remain.
            var board = UnityEngine.Object.Instantiate(source.gameObject, holder.position, holder.rotation, holder).transform;
            var childs = board.GetChildren().ToArray();
            SetParent(childs, holder);
            UnityEngine.Object.DestroyImmediate(board.gameObject);
        }

        public static void ClearChildren(this Transform parent)
        {
            if (parent == null) return;

            // The loop runs backwards because DestroyImmediate removes a child at once. Going
            // forwards would shift the indices and skip children.
            for (int i = parent.childCount - 1; i > -1; i--)
            {
                Transform child = parent.GetChild(i);
                if (child != null)
                {
                    if (!Application.isPlaying)
                    {
                        UnityEngine.Object.DestroyImmediate(child.gameObject);
                    }
                    else
                    {
                        UnityEngine.Object.Destroy(child.gameObject);
                    }
                }
            }
        }

        public static void SnapTransforms(Transform snapObj, Transform curFront, Transform nextBack, float space)
        {
            var objParent = snapObj.parent;

            // snapObj is parented to a pivot placed space behind nextBack and facing away from it.
            // Moving the pivot to space behind curFront, facing along curFront, carries snapObj
            // rigidly with it. This leaves nextBack facing curFront with the gap between them.
            var go = new GameObject("CenterOfRotation");
            go.transform.position = nextBack.position - (nextBack.forward * space);
            go.transform.rotation = Quaternion.LookRotation(-nextBack.forward);
            snapObj.transform.parent = go.transform;

            go.transform.position = curFront.position - (curFront.forward * space);
            go.transform.rotation = Quaternion.LookRotation(curFront.forward);

            snapObj.transform.parent = objParent;
            UnityEngine.Object.DestroyImmediate(go);
        }

        public static ToolThemeHolder FindThemeHolderInLocalHierarchy(Transform trans)
        {
            // Only the direct parent is checked. The result is null if that parent has no holder,
            // and the call throws if trans has no parent.
            return trans.parent.GetComponent<ToolThemeHolder>();
        }
    }
}
