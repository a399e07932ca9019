using System.Collections.Generic;
using BoardKings.Inventory;
using BoardKings.Player;
using BoardKings.Themes;
using UnityEngine;

namespace BoardKings.Avatars
{
    public class AvatarsResourceProvider : IAvatarsResourceProvider
    {
        [Inject]
        public IThemeAssetsLoader ThemeAssetsLoader { get; set; }

        [Inject]
        public IInventoryModel InventoryModel { get; set; }

        private const string TOP_PIVOT_NODE_NAME = "Top_Pivot";

        private readonly Dictionary<int, Stack<GameObject>> _pool = new Dictionary<int, Stack<GameObject>>();

        public void Initialize()
        {
        }

        public GameObject GetAvatar(int avatarId, AvatarType avatarType = AvatarType.Basic, AvatarSizeType avatarSize = AvatarSizeType.Small,
                                    bool useSmallParticles = false, bool isForGatcha = false)
        {
            Stack<GameObject> pooled;
            if (_pool.TryGetValue(avatarId, out pooled) && pooled.Count > 0)
            {
                GameObject instance = pooled.Pop();
                instance.SetActive(true);
                return instance;
            }

            string avatarName = InventoryModel.InventoryData.GetAvatarName(avatarId);
            int themeId = InventoryModel.InventoryData.GetAvatarTheme(avatarName).ThemeId;
            GameObject geometry;
            ThemeAssetsLoader.GetPlayerSkinData(themeId).AvatarsByName.TryGetValue(avatarName, out geometry);
            return geometry != null ? Object.Instantiate(geometry) : BlankAvatar(avatarName);
        }

        // a theme without the avatar's geometry gives a blank model, with the top pivot node that the player's view measures
        private static GameObject BlankAvatar(string avatarName)
        {
            var model = new GameObject(avatarName);
            new GameObject(TOP_PIVOT_NODE_NAME).transform.SetParent(model.transform, false);
            return model;
        }

        public GameObject GetAvatar(int avatarId, Utils.ThemeStrategies.AvatarThemeStrategy themeStrategy, AvatarType avatarType = AvatarType.Basic,
                                    AvatarSizeType avatarSize = AvatarSizeType.Small, bool useSmallParticles = false)
        {
            return GetAvatar(avatarId, avatarType, avatarSize, useSmallParticles);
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
    }
}
