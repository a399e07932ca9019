/*
 * Tracks scratch-off progress over a fixed set of sample points. Each touch lowers the values of
 * nearby points, and the grid counts as scratched once enough of them fall below a threshold.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BoardKings.Stickerbook
{
public class CellModel
{
	public float ScratchedValue;
	public readonly Vector2 Position;

	public CellModel(Vector2 position)
	{
		ScratchedValue = 1f;
		Position = position;
	}
}

public class GridModel
{
    private const float ScratchedValue = 0.25f;
    private const float PointsCountTargetProgress = 0.6f;

	private List<CellModel> points;

	public bool IsScratched { get; private set; }

	public GridModel(List<CellModel> points)
	{
		this.points = points ?? new List<CellModel>();
		IsScratched = false;
	}

	public bool CheckIsScratched(Vector2 anchoredPosition, float fingerRadius)
	{
		// Once reached, the scratched state stays true until Reset sets every point back to 1.
		if (IsScratched)
		{
			return true;
		}
		int scratchedCount = 0;
		float sqrRadius = fingerRadius * fingerRadius;
		for (int i = 0; i < points.Count; i++)
		{
			float distanceSqr = (points[i].Position - anchoredPosition).sqrMagnitude;
			if (distanceSqr < sqrRadius)
			{
				// This is 0 at the finger centre and 1 at its edge. With radius 10, a point 2 away
				// gets sqrt(4/100) = 0.2, which is under 0.25 and counts as scratched.
				float scratchedValue = Mathf.Sqrt(distanceSqr / sqrRadius);
				points[i].ScratchedValue = Mathf.Min(points[i].ScratchedValue, scratchedValue);
			}
			if (points[i].ScratchedValue < ScratchedValue)
			{
				scratchedCount++;
			}
		}
		float progress = points.Count > 0 ? (float)scratchedCount / points.Count : 0f;
		// More than 60% of the points must be scratched. An empty list gives 0 progress and never
		// completes.
		IsScratched = progress > PointsCountTargetProgress;
		return IsScratched;
	}

	public void Reset()
	{
		foreach (CellModel point in points)
		{
			point.ScratchedValue = 1f;
		}
		IsScratched = false;
	}
}
}
