/*
 * Quest data variant whose IsOccupied always reports true.
 */
namespace BoardKings.Building
{
	public class BuildingOccupiedData : BaseQuestData
	{
		public override bool IsOccupied => true;
	}
}
