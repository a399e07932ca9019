/*
 * Reasons a landmark cannot be placed: building-side and landmark-side conditions, plus reached
 * capacity, quick expansion and something else already built.
 */
namespace BoardKings.Landmarks
{
	public enum CantPlaceLandmarkReasonType
	{
		BuildingIsAlreadyLandmark,	
		LandmarkCapacityReached,		
		BuildingIsModified,		
		BuildingDamaged,			
		BuildingDestroyed,		
		BuildingOccupyed,
		LandmarkDamaged,
		LandmarkDestroyed,
		LandmarkOccupyed,
		BuildingQuickExpanding,
		BuildingSomethingElseBuilt
	}
}
