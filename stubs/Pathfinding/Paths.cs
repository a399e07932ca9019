// Replacement for the called part of the A* Pathfinding Project (Pathfinding, Pathfinding.Util): paths, the funnel modifier, list pools.
using System.Collections.Generic;
using Pathfinding.Util;
using UnityEngine;

namespace Pathfinding
{
	public delegate void OnPathDelegate(Path p);

	public abstract class Path
	{
		// The nodes passed, and the points: the start point, the positions of the nodes between, the end point.
		public List<GraphNode> path = new List<GraphNode>();
		public List<Vector3> vectorPath = new List<Vector3>();
		public OnPathDelegate callback;

		internal abstract void Calculate(NavGraph graph);
	}

	// A path from a start point to an end point. endNode stays null when no path was found.
	public class ABPath : Path
	{
		internal Vector3 startPoint;
		internal Vector3 endPoint;
		public GraphNode endNode;

		public static ABPath Construct(Vector3 start, Vector3 end)
		{
			return new ABPath { startPoint = start, endPoint = end };
		}

		// A* over the graph's triangles, from the node nearest the start to the node nearest the end.
		internal override void Calculate(NavGraph graph)
		{
			MeshNode start = graph.GetNearest(startPoint).node as MeshNode;
			MeshNode end = graph.GetNearest(endPoint).node as MeshNode;
			path.Clear();
			vectorPath.Clear();
			if (start == null || end == null)
				return;
			Dictionary<MeshNode, float> cost = new Dictionary<MeshNode, float> { { start, 0f } };
			Dictionary<MeshNode, MeshNode> from = new Dictionary<MeshNode, MeshNode>();
			HashSet<MeshNode> closed = new HashSet<MeshNode>();
			List<MeshNode> open = new List<MeshNode> { start };
			while (open.Count > 0)
			{
				MeshNode current = open[0];
				foreach (MeshNode n in open)
					if (cost[n] + Vector3.Distance(n.Position, end.Position) < cost[current] + Vector3.Distance(current.Position, end.Position))
						current = n;
				if (current == end)
				{
					for (MeshNode n = end; n != null; n = from.ContainsKey(n) ? from[n] : null)
						path.Insert(0, n);
					vectorPath.Add(startPoint);
					for (int i = 1; i < path.Count - 1; i++)
						vectorPath.Add(path[i].Position);
					vectorPath.Add(endPoint);
					endNode = end;
					return;
				}
				open.Remove(current);
				closed.Add(current);
				foreach (MeshNode next in current.neighbours)
				{
					if (closed.Contains(next))
						continue;
					float c = cost[current] + Vector3.Distance(current.Position, next.Position);
					float known;
					if (cost.TryGetValue(next, out known) && known <= c)
						continue;
					cost[next] = c;
					from[next] = current;
					if (!open.Contains(next))
						open.Add(next);
				}
			}
		}
	}

	public class FunnelModifier : MonoBehaviour
	{
		// The funnel is always pulled in the ground (x-z) plane; unwrap is kept as set.
		public bool unwrap = true;
		// Add a point where the path crosses each portal.
		public bool splitAtEveryPortal;
	}

	public static class Funnel
	{
		public struct PathPart
		{
			public int startIndex, endIndex;
			public Vector3 startPoint, endPoint;
			public bool isLink;
		}

		public struct FunnelPortals
		{
			public List<Vector3> left;
			public List<Vector3> right;
		}

		// Graphs here have no off-mesh links: the whole path is one part.
		public static List<PathPart> SplitIntoParts(Path path)
		{
			List<PathPart> parts = ListPool<PathPart>.Claim();
			if (path.path.Count > 0)
				parts.Add(new PathPart
				{
					startIndex = 0,
					endIndex = path.path.Count - 1,
					startPoint = path.vectorPath[0],
					endPoint = path.vectorPath[path.vectorPath.Count - 1]
				});
			return parts;
		}

		// The part's start point, the edges shared by its successive nodes (left and right as one walks the path), and its end point.
		public static FunnelPortals ConstructFunnelPortals(List<GraphNode> nodes, PathPart part)
		{
			FunnelPortals portals = new FunnelPortals { left = ListPool<Vector3>.Claim(), right = ListPool<Vector3>.Claim() };
			portals.left.Add(part.startPoint);
			portals.right.Add(part.startPoint);
			for (int i = part.startIndex; i < part.endIndex; i++)
			{
				MeshNode from = nodes[i] as MeshNode, to = nodes[i + 1] as MeshNode;
				Vector3 p, q;
				if (from == null || to == null || !from.SharedEdge(to, out p, out q))
					continue;
				if (Side(from.Position, to.Position, p) < 0f)
				{
					Vector3 swap = p;
					p = q;
					q = swap;
				}
				portals.left.Add(p);
				portals.right.Add(q);
			}
			portals.left.Add(part.endPoint);
			portals.right.Add(part.endPoint);
			return portals;
		}

		// The shortest way through the portals (string pulling in the x-z plane).
		public static List<Vector3> Calculate(FunnelPortals funnel, bool unwrap, bool splitAtEveryPortal)
		{
			List<Vector3> left = funnel.left, right = funnel.right;
			List<Vector3> result = ListPool<Vector3>.Claim();
			List<int> cornerPortals = new List<int> { 0 };
			Vector3 apex = left[0], l = left[0], r = right[0];
			int apexIndex = 0, leftIndex = 0, rightIndex = 0;
			result.Add(apex);
			for (int i = 1; i < left.Count; i++)
			{
				Vector3 nl = left[i], nr = right[i];
				if (Side(apex, r, nr) >= 0f)
				{
					if (apex == r || Side(apex, l, nr) < 0f)
					{
						r = nr;
						rightIndex = i;
					}
					else
					{
						apex = l;
						apexIndex = leftIndex;
						AddCorner(result, cornerPortals, apex, apexIndex);
						l = r = apex;
						leftIndex = rightIndex = apexIndex;
						i = apexIndex;
						continue;
					}
				}
				if (Side(apex, l, nl) <= 0f)
				{
					if (apex == l || Side(apex, r, nl) > 0f)
					{
						l = nl;
						leftIndex = i;
					}
					else
					{
						apex = r;
						apexIndex = rightIndex;
						AddCorner(result, cornerPortals, apex, apexIndex);
						l = r = apex;
						leftIndex = rightIndex = apexIndex;
						i = apexIndex;
						continue;
					}
				}
			}
			AddCorner(result, cornerPortals, left[left.Count - 1], left.Count - 1);
			if (!splitAtEveryPortal)
				return result;
			List<Vector3> split = ListPool<Vector3>.Claim();
			split.Add(result[0]);
			for (int k = 0; k + 1 < result.Count; k++)
			{
				for (int i = cornerPortals[k] + 1; i < cornerPortals[k + 1]; i++)
					AddPoint(split, Crossing(result[k], result[k + 1], left[i], right[i]));
				AddPoint(split, result[k + 1]);
			}
			ListPool<Vector3>.Release(ref result);
			return split;
		}

		// A corner of the path at portal index; a corner at the same point as the last one only moves that one on.
		private static void AddCorner(List<Vector3> corners, List<int> cornerPortals, Vector3 corner, int portal)
		{
			if (corners[corners.Count - 1] == corner)
				cornerPortals[cornerPortals.Count - 1] = portal;
			else
			{
				corners.Add(corner);
				cornerPortals.Add(portal);
			}
		}

		private static void AddPoint(List<Vector3> points, Vector3 point)
		{
			if (points[points.Count - 1] != point)
				points.Add(point);
		}

		// > 0 when p lies left of the line from a towards b, seen from above.
		private static float Side(Vector3 a, Vector3 b, Vector3 p)
		{
			return (b.x - a.x) * (p.z - a.z) - (b.z - a.z) * (p.x - a.x);
		}

		// Where the segment a-b crosses the portal p-q.
		private static Vector3 Crossing(Vector3 a, Vector3 b, Vector3 p, Vector3 q)
		{
			float sideP = Side(a, b, p), sideQ = Side(a, b, q);
			float t = Mathf.Approximately(sideP, sideQ) ? 0.5f : sideP / (sideP - sideQ);
			return Vector3.Lerp(p, q, Mathf.Clamp01(t));
		}
	}
}

namespace Pathfinding.Util
{
	public static class ListExtensions
	{
		// empties the list (the library's fast clear of value-type lists)
		public static void ClearFast<T>(this List<T> list)
		{
			list.Clear();
		}
	}

	// Reused lists.
	public static class ListPool<T>
	{
		private static readonly Stack<List<T>> _free = new Stack<List<T>>();

		public static List<T> Claim()
		{
			return _free.Count > 0 ? _free.Pop() : new List<T>();
		}

		public static void Release(ref List<T> list)
		{
			if (list != null)
			{
				list.Clear();
				if (!_free.Contains(list))
					_free.Push(list);
			}
			list = null;
		}
	}
}
