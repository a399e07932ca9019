/*
 * Five alignments: the center and the four corners.
 */
namespace BoardKings.Grid
{
	public enum AlignmentType
	{
		Center,
		TopRight,
		BottomRight,
		BottomLeft,
		TopLeft
	}
}
