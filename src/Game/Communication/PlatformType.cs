namespace BoardKings.Game.Communication
{
	/// <summary>
	/// The client platform as the game server knows it.
	/// </summary>
	public enum PlatformType
	{
		Editor,
		Android,
		Amazon,
		iOS,
		Facebook,
		WindowsPhone8,
		Metro
	}
}
