/*
 * A public player with its resources attached; both the constructor and CloneAsMinglePlayer store
 * Resources.Clone() rather than the given instance.
 */
using BoardKings.Economy;

namespace BoardKings.Player
{
	public class MinglePlayer : BasePublicPlayer
	{
		public BKResource Resources;

		public MinglePlayer()
		{
		}
		
		/// <summary>
		/// The base constructor gets the public id from the given player data.
		/// </summary>
		public MinglePlayer( BasePublicPlayer playerData, BKResource resources ) : base( playerData, playerData.PublicPlayerId )
		{
			Resources = resources.Clone();
		}

		public MinglePlayer CloneAsMinglePlayer()
		{
			return new MinglePlayer
			{
				Avatar       = Avatar,
				FacebookId   = FacebookId,
				Name         = Name,
				Score        = Score,
				PublicPlayerId = PublicPlayerId,
				Resources    = Resources.Clone(),
				ImageId 	 = ImageId,
				AvatarSize = AvatarSize,
			};
		}
	}
}
