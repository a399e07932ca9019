namespace BoardKings.Game.Communication
{
	/// <summary>
	/// The logical result the game server gives in every response.
	/// </summary>
	public enum ServerResponseStatusType
	{
		OK = 0,
		InvalidRequest = 1,
		NullRequest = 2,
		ParsingError = 3,
		SessionExpired = 4,
		LoginValidationError = 5,
		ClientOutdated = 6,
		ServerOutdated = 7,
		OutOfService = 8,
		MaintenanceMode = 9
	}
}
