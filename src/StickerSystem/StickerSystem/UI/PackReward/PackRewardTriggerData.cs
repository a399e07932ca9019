/*
 * Serializable UI data for the trigger shown with a pack reward. It is built from a tutorial asset
 * bundle's trigger entries, matched by asset id.
 */
using System;
using MideRel.Extensions;
using Object = UnityEngine.Object;
using Color = UnityEngine.Color;
using Sprite = UnityEngine.Sprite;
using System.Linq;


namespace BoardKings.StickerSystem
{
    [Serializable]
    public class PackRewardTriggerData
    {
        public string Description;
        public Color UiColor;
        public Sprite TriggerIcon;

        public PackRewardTriggerData() {}

        /// <summary>
        /// Returns null when the bundle has no triggers, when no trigger id matches, or when
        /// description is null or empty. SingleOrDefault throws InvalidOperationException if two
        /// triggers share the id, and a null bundle throws NullReferenceException.
        /// </summary>
        public static PackRewardTriggerData FromAssetBundle(StickerAlbumTutorialAssets bundle, string triggerAssetId, string description)
        {
            if (bundle.Triggers.IsNullOrEmpty())
            {
                return null;
            }

            var matchingTrigger = bundle.Triggers.SingleOrDefault(
                (StickerTutorialTriggerBundle trigger) => { return trigger.Id == triggerAssetId; });

            if (matchingTrigger == null ||
                description.IsNullOrEmpty())
            {
                return null;
            }

            var triggerData = new PackRewardTriggerData
            {
                Description = description,
                TriggerIcon = matchingTrigger.TriggerIcon,
                UiColor = matchingTrigger.TriggerColor
            };

            return triggerData;
        }
    }
}
