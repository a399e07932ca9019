/*
 * Sets which way a sort runs: ascending or descending.
 */
namespace MideRel.UI
{
	public enum SortDirectionType
	{
		Ascending,
		Descending
	}
}
