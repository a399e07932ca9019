/*
 * Builds an A* Pathfinding navmesh graph from a given mesh and answers queries against it: the
 * nearest point on the graph, asynchronous paths for a DataRunToPoint caller, and random spawn
 * points. Init has to run first, because the queries read the first graph that Init adds and
 * scans.
 */
using Pathfinding;
using UnityEngine;
using BoardKings.Layouts.Tool;
using MideRel.Extensions;


namespace BoardKings.Population.MaxScripts
{
    public class PopulationNavManager : MonoBehaviour
    {
        public FunnelModifier Modifier;
        public AstarPath Path;
        public Mesh PathMesh;
        public ToolLayout Layout;

        public void Init(Mesh mesh)
        {
            // Any existing graphs are removed so that the scan below covers only the new mesh.
            var graphs = Path.data.graphs;
            if (!graphs.IsNullOrEmpty())
            {
                foreach (var graph in graphs)
                {
                    Path.data.RemoveGraph(graph);
                }
            }
            PathMesh = mesh;
            // Turning off startup caching makes the graph come from this mesh and the scan, not
            // from cached data.
            Path.data.cacheStartup = false;

            NavGraph graph_ = Path.data.AddGraph(typeof(NavMeshGraph));
            NavMeshGraph _nmg = graph_ as NavMeshGraph;
            _nmg.sourceMesh = PathMesh;
            Path.Scan();
        }

        public Vector3 GetNearestPointOnGraph(Vector3 point)
        {
            NavGraph _navGraph = Path.graphs[0];

            // Returns Vector3.zero when there is no graph or no nearest node, so callers cannot
            // tell that result apart from a real point at the origin.
            if (_navGraph == null) return Vector3.zero;
            MeshNode _mn = (MeshNode)_navGraph.GetNearest(point).node;

            if (_mn == null) return Vector3.zero;
            return _mn.ClosestPointOnNode(point);
        }

        public void GetPathRealBunny(DataRunToPoint caller, Vector3 currPos, Vector3 targetPos)
        {
            var path = Pathfinding.ABPath.Construct(currPos, targetPos);
            // Runs once the asynchronous path is done; when it found no end node, the caller's
            // OnPathReady is never called.
            path.callback = (Pathfinding.Path path_) =>
            {
                if (path.endNode == null)
                {
                    path_.callback = null;
                    return;
                }


                var pointT = currPos;
                // The last point is the closest point on the end node to the target, which keeps
                // it on the mesh even when the target lies off it.
                var pointE = (path.endNode as MeshNode).ClosestPointOnNode(targetPos);

                Pathfinding.JellyFunnelApply.ApplyModifierTest(path_, pointT, pointE, Modifier.unwrap,
                    Modifier.splitAtEveryPortal);
                // After the funnel pass, the first and last points are pinned to the real start
                // and the on-mesh end, and only then is the caller notified.
                path_.vectorPath[0] = pointT;
                path_.vectorPath[path_.vectorPath.Count - 1] = pointE;
                caller.OnPathReady(path_);
                path_.callback = null;
            };
            AstarPath.StartPath(path);
        }

        public Vector3 GetRandomDestinationPoint()
        {
            float _bounds = 6.0f;
            // Points are drawn around the world origin, not around a board center: x and z each
            // fall in [-6, 6], with y set to 0.
            return new Vector3(Random.Range(-_bounds, _bounds), 0, Random.Range(-_bounds, _bounds));
        }
    }
}
