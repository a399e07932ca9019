// Replacement for the called part of the A* Pathfinding Project (Pathfinding): a navmesh graph built from a mesh's triangles, nearest-node queries and A* paths over the triangles.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
	public abstract class GraphNode
	{
		internal abstract Vector3 Position { get; }
	}

	// One triangle of a navmesh graph.
	public class MeshNode : GraphNode
	{
		internal Vector3 a, b, c;
		internal readonly List<MeshNode> neighbours = new List<MeshNode>();

		internal override Vector3 Position { get { return (a + b + c) / 3f; } }

		// Closest point of the triangle to p.
		public Vector3 ClosestPointOnNode(Vector3 p)
		{
			Vector3 ab = b - a, ac = c - a, ap = p - a;
			float d1 = Vector3.Dot(ab, ap), d2 = Vector3.Dot(ac, ap);
			if (d1 <= 0f && d2 <= 0f) return a;
			Vector3 bp = p - b;
			float d3 = Vector3.Dot(ab, bp), d4 = Vector3.Dot(ac, bp);
			if (d3 >= 0f && d4 <= d3) return b;
			float vc = d1 * d4 - d3 * d2;
			if (vc <= 0f && d1 >= 0f && d3 <= 0f) return a + ab * (d1 / (d1 - d3));
			Vector3 cp = p - c;
			float d5 = Vector3.Dot(ab, cp), d6 = Vector3.Dot(ac, cp);
			if (d6 >= 0f && d5 <= d6) return c;
			float vb = d5 * d2 - d1 * d6;
			if (vb <= 0f && d2 >= 0f && d6 <= 0f) return a + ac * (d2 / (d2 - d6));
			float va = d3 * d6 - d5 * d4;
			if (va <= 0f && d4 - d3 >= 0f && d5 - d6 >= 0f) return b + (c - b) * ((d4 - d3) / ((d4 - d3) + (d5 - d6)));
			float denom = 1f / (va + vb + vc);
			return a + ab * (vb * denom) + ac * (vc * denom);
		}

		// The edge shared with a neighbouring triangle.
		internal bool SharedEdge(MeshNode other, out Vector3 p, out Vector3 q)
		{
			List<Vector3> shared = new List<Vector3>(2);
			foreach (Vector3 v in new[] { a, b, c })
				if (v == other.a || v == other.b || v == other.c)
					shared.Add(v);
			p = shared.Count > 0 ? shared[0] : Vector3.zero;
			q = shared.Count > 1 ? shared[1] : p;
			return shared.Count == 2;
		}
	}

	public struct NNInfo
	{
		public GraphNode node;
	}

	public abstract class NavGraph
	{
		internal abstract void Scan();
		internal abstract IEnumerable<GraphNode> Nodes { get; }

		// The node closest to position.
		public NNInfo GetNearest(Vector3 position)
		{
			NNInfo best = new NNInfo();
			float bestDistance = float.PositiveInfinity;
			foreach (GraphNode node in Nodes)
			{
				MeshNode mesh = node as MeshNode;
				float d = ((mesh != null ? mesh.ClosestPointOnNode(position) : node.Position) - position).sqrMagnitude;
				if (d < bestDistance)
				{
					bestDistance = d;
					best.node = node;
				}
			}
			return best;
		}
	}

	// A graph of the triangles of sourceMesh (in the mesh's own coordinates); triangles sharing an edge are neighbours.
	public class NavMeshGraph : NavGraph
	{
		public Mesh sourceMesh;
		private MeshNode[] _nodes = new MeshNode[0];

		internal override IEnumerable<GraphNode> Nodes { get { return _nodes; } }

		internal override void Scan()
		{
			if (sourceMesh == null)
			{
				_nodes = new MeshNode[0];
				return;
			}
			Vector3[] v = sourceMesh.vertices;
			int[] t = sourceMesh.triangles;
			_nodes = new MeshNode[t.Length / 3];
			Dictionary<Vector3, List<MeshNode>> byVertex = new Dictionary<Vector3, List<MeshNode>>();
			for (int i = 0; i < _nodes.Length; i++)
			{
				MeshNode node = new MeshNode { a = v[t[3 * i]], b = v[t[3 * i + 1]], c = v[t[3 * i + 2]] };
				_nodes[i] = node;
				foreach (Vector3 corner in new[] { node.a, node.b, node.c })
				{
					List<MeshNode> list;
					if (!byVertex.TryGetValue(corner, out list))
						byVertex[corner] = list = new List<MeshNode>();
					foreach (MeshNode other in list)
					{
						Vector3 p, q;
						if (!node.neighbours.Contains(other) && node.SharedEdge(other, out p, out q))
						{
							node.neighbours.Add(other);
							other.neighbours.Add(node);
						}
					}
					list.Add(node);
				}
			}
		}
	}

	public class AstarData
	{
		public NavGraph[] graphs = new NavGraph[0];
		public bool cacheStartup;

		public NavGraph AddGraph(Type type)
		{
			NavGraph graph = (NavGraph)Activator.CreateInstance(type);
			List<NavGraph> list = new List<NavGraph>(graphs);
			list.Add(graph);
			graphs = list.ToArray();
			return graph;
		}

		public bool RemoveGraph(NavGraph graph)
		{
			List<NavGraph> list = new List<NavGraph>(graphs);
			bool removed = list.Remove(graph);
			graphs = list.ToArray();
			return removed;
		}
	}

	public class AstarPath : MonoBehaviour
	{
		private static AstarPath _active;

		public AstarData data = new AstarData();

		public NavGraph[] graphs { get { return data.graphs; } }

		/// <summary>
		/// This sets the active instance but does not scan, unlike the library, which scans its
		/// graphs on startup by default. Scan must be called before paths or nearest-node queries
		/// see any triangles, and cacheStartup is not read.
		/// </summary>
		private void Awake()
		{
			_active = this;
		}

		public void Scan()
		{
			_active = this;
			foreach (NavGraph graph in data.graphs)
				graph.Scan();
		}

		// Computes the path on the first graph of the active AstarPath at once, then calls its callback.
		public static void StartPath(Path path)
		{
			// The library queues the path and calls back on a later frame. Here the callback runs
			// inside this call, even when no AstarPath is active or it has no graphs, and then the
			// path is left uncalculated.
			if (_active != null && _active.data.graphs.Length > 0)
				path.Calculate(_active.data.graphs[0]);
			if (path.callback != null)
				path.callback(path);
		}
	}
}
