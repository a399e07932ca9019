/*
 * Every lookup goes from avatar id to avatar name, then to that name's theme id, then to the
 * theme's player skin, all through the inventory data. Both GetAvatar overloads end in
 * DressAvatar. Initialize has to run before the first GetAvatar, since DressAvatar scales from the
 * configuration it loads. Instances from either overload can go back through ReturnAvatar, but
 * only the first overload draws from the pool, which is keyed by the id passed on return.
 */
using System.Collections.Generic;
using BoardKings.Game.Configuration;
using BoardKings.Inventory;
using BoardKings.Player;
using BoardKings.Themes;
using BoardKings.Themes.Data;
using BoardKings.Utils;
using BoardKings.Utils.ThemeStrategies;
using MideRel.Configuration.Interfaces;
using UnityEngine;

namespace BoardKings.Avatars
{
    // Avatar models from their theme's assets: the avatar's geometry, its renderers dressed in the theme's material for
    // the avatar type, scaled to the avatar size. Returned avatars are kept and handed out again; a gatcha's avatar is
    // always a new one.
    public class AvatarsResourceProvider : IAvatarsResourceProvider
    {
        [Inject]
        public IThemeAssetsLoader ThemeAssetsLoader { get; set; }

        [Inject]
        public IInventoryModel InventoryModel { get; set; }

        [Inject]
        public IConfigurationManager ConfigurationManager { get; set; }

        /// <summary>
        /// Per avatar id, a stack of deactivated instances; the most recently returned one is
        /// handed out first.
        /// </summary>
        private readonly Dictionary<int, Stack<GameObject>> _pool = new Dictionary<int, Stack<GameObject>>();
        /// <summary>
        /// Stays null until Initialize, and DressAvatar reads it for every avatar.
        /// </summary>
        private BoardKingsConfiguration _configuration;

        public void Initialize()
        {
            _configuration = ConfigurationManager.GetConfiguration<BoardKingsConfiguration>();
        }

        public GameObject GetAvatar(int avatarId, AvatarType avatarType = AvatarType.Basic, AvatarSizeType avatarSize = AvatarSizeType.Small,
                                    bool useSmallParticles = false, bool isForGatcha = false)
        {
            // The skin is looked up even for a pooled instance, because DressAvatar needs its
            // material.
            IPlayerSkinAssets skin = GetPlayerSkin(avatarId);
            Stack<GameObject> pooled;
            GameObject avatar;
            // A gatcha request skips the pool even when instances are waiting, and an id whose
            // stack has been emptied falls through to a new instance.
            if (!isForGatcha && _pool.TryGetValue(avatarId, out pooled) && pooled.Count > 0)
            {
                avatar = pooled.Pop();
                avatar.SetActive(true);
            }
            else
            {
                avatar = Object.Instantiate(skin.AvatarsByName[GetAvatarName(avatarId)]);
            }

            // A reused instance is dressed again, so an avatar returned as one type or size comes
            // back with the type and size of this request.
            DressAvatar(avatar, skin, avatarType, avatarSize, AvatarThemeStrategy.Instance);
            return avatar;
        }

        public GameObject GetAvatar(int avatarId, AvatarThemeStrategy themeStrategy, AvatarType avatarType = AvatarType.Basic,
                                    AvatarSizeType avatarSize = AvatarSizeType.Small, bool useSmallParticles = false)
        {
            IPlayerSkinAssets skin = GetPlayerSkin(avatarId);
            GameObject avatar = Object.Instantiate(skin.AvatarsByName[GetAvatarName(avatarId)]);
            DressAvatar(avatar, skin, avatarType, avatarSize, themeStrategy);
            return avatar;
        }

        public void ReturnAvatar(int avatarId, GameObject instance)
        {
            Stack<GameObject> pooled;
            if (!_pool.TryGetValue(avatarId, out pooled))
            {
                _pool[avatarId] = pooled = new Stack<GameObject>();
            }
            instance.SetActive(false);
            pooled.Push(instance);
        }

        public Sprite GetAvatarSprite(int avatarId)
        {
            return ThemeAssetsLoader.LoadAvatarSprite(avatarId);
        }

        public Sprite GetFlatAvatarSprite(int avatarId)
        {
            return ThemeAssetsLoader.LoadFlatAvatarSprite(avatarId);
        }

        private void DressAvatar(GameObject avatar, IPlayerSkinAssets skin, AvatarType avatarType, AvatarSizeType avatarSize, IThemeStrategy<AvatarSkinAssets> themeStrategy)
        {
            Material avatarTypeMaterial = skin.PlayerSkinAlphaMap[avatarType];
            avatar.ApplyActionOnAllChildren<Renderer>(childRenderer =>
            {
                // Renderer names are lowercased first, so the strategy only ever sees lower-case
                // names; renderers it rejects keep their materials.
                if (themeStrategy.IsNameValid(childRenderer.name.ToLowerInvariant()))
                {
                    childRenderer.sharedMaterial = avatarTypeMaterial;
                }
            });
            // Scale is set outright rather than multiplied, so repeated reuse never compounds it.
            avatar.transform.localScale = _configuration.GetAvatarSize(avatarSize);
        }

        private IPlayerSkinAssets GetPlayerSkin(int avatarId)
        {
            return ThemeAssetsLoader.GetPlayerSkinData(InventoryModel.InventoryData.GetAvatarTheme(GetAvatarName(avatarId)).ThemeId);
        }

        private string GetAvatarName(int avatarId)
        {
            return InventoryModel.InventoryData.GetAvatarName(avatarId);
        }
    }
}
