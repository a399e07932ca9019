using System.Collections.Generic;
using Pathfinding.Util;
using UnityEngine;

namespace Pathfinding
{
    public class JellyFunnelApply : MonoBehaviour {

        public static void ApplyModifierTest(Path path,  Vector3 pointStart, Vector3 nearestPointToTargetOnLastNode, bool unwrap, bool splitAtEveryPortal)
        {
            bool emptyPath = path.path == null || path.path.Count == 0 || path.vectorPath == null || path.vectorPath.Count == 0;

            if (emptyPath)
            {
                return;
            }

            var funnelPath = ListPool<Vector3>.Claim();

            // Trace through the path to find out what we should split up into different
            // straight paths. Links result in non-continuous paths (and thus nodes are not necessarily adjacent)
            // and paths may be too long to compute as a whole.
            var parts = Funnel.SplitIntoParts(path);

            foreach (var p in parts)
            {
                if (p.isLink)
                {
                    // Just break up the path at every non-continuous part.
                    continue;
                }

                // Set up a funnel and add all portals from the path
                var funnelPortals = Funnel.ConstructFunnelPortals(path.path, p);

                funnelPortals.left[0] = pointStart;
                funnelPortals.right[0] = pointStart;

                //Add the last point in the segment and the end point of the portal
                funnelPortals.left[funnelPortals.left.Count - 1] = nearestPointToTargetOnLastNode;
                funnelPortals.right[funnelPortals.right.Count - 1] = nearestPointToTargetOnLastNode;

                // Run the Funnel algorithm on the portals for this part and add the calculated part
                var calculatedPart = Funnel.Calculate(funnelPortals, unwrap, splitAtEveryPortal);
                funnelPath.AddRange(calculatedPart);

                // Release buffers
                ListPool<Vector3>.Release(ref funnelPortals.left);
                ListPool<Vector3>.Release(ref funnelPortals.right);
                ListPool<Vector3>.Release(ref calculatedPart);
            }

            ListPool<Funnel.PathPart>.Release(ref parts);
            ListPool<Vector3>.Release(ref path.vectorPath);
            path.vectorPath = funnelPath;
        }
    }
}
