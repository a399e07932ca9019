/*
 * Landing actions, from None at zero through IssueCop at seven.
 */
namespace BoardKings.RemoteEventService.Messages.Data
{
	public enum RealTimeLandingActionType
	{
		None = 0,
		EnterJail, 
		Occupy, 
		Destroy, 
		Damage, 
		DidLeaveThroughAirPort, 
		ReleaseBuilding,
		IssueCop
	}
}
