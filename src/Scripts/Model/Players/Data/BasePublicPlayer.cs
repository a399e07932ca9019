
/*
 * Adds a public id to BasePlayer. The two-argument constructor copies another player's fields
 * through the base copy constructor and then sets PublicPlayerId. CloneAsPublicBasePlayer builds a
 * new instance carrying the public id, image and avatar size along with the core fields.
 */
namespace BoardKings.Player
{
    public class BasePublicPlayer : BasePlayer
    {
        public BasePublicPlayer()
        {
        }

        public BasePublicPlayer(BasePlayer playerData, string publicId)
            : base (playerData)
        {
            PublicPlayerId = publicId;
        }

        public BasePublicPlayer CloneAsPublicBasePlayer()
        {
            return new BasePublicPlayer
            {
                Avatar = Avatar,
                FacebookId = FacebookId,
                Name = Name,
                Score = Score,
                PublicPlayerId = PublicPlayerId,
                ImageId = ImageId,
                AvatarSize = AvatarSize
            };
        }

    }
}
