/*
 * Contract for avatar models and sprites. Initialize comes first, GetAvatar returns a model
 * dressed for an avatar type and size, and ReturnAvatar gives an instance back under its avatar
 * id. The overload taking an AvatarThemeStrategy lets the caller choose which parts get the
 * material and has no gatcha flag. Sprites come in a regular and a flat form.
 */
using BoardKings.Player;

namespace BoardKings.Avatars
{
    public interface IAvatarsResourceProvider
    {
        void Initialize();
        UnityEngine.GameObject GetAvatar(int avatarId, 
                                          AvatarType avatarType = AvatarType.Basic,
                                          AvatarSizeType avatarSize = AvatarSizeType.Small,
                                          bool useSmallParticles = false,
                                          bool isForGatcha = false);
        UnityEngine.GameObject GetAvatar(int avatarId, 
                                         Utils.ThemeStrategies.AvatarThemeStrategy themeStrategy,
                                         AvatarType avatarType = AvatarType.Basic,
                                         AvatarSizeType avatarSize = AvatarSizeType.Small,
                                         bool useSmallParticles = false);
        void ReturnAvatar(int avatarId, UnityEngine.GameObject instance);
        UnityEngine.Sprite GetAvatarSprite(int avatarId);
        UnityEngine.Sprite GetFlatAvatarSprite(int avatarId);
    }
}
