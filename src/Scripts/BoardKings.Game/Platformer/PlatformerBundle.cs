/*
 * ScriptableObject asset, created from the Scriptables menu, that groups what one platformer
 * needs: world, general UI, progress bar, wheel, tutorial, reward and transition definitions, plus
 * popup content. PlatformerBundleData is an asset-bundle data entry whose Name returns its Id.
 */
using BoardKings.AssetBundles;
using UnityEngine;

namespace BoardKings.Platformer
{
    [CreateAssetMenu(fileName = "PlatformerBundle", menuName = "Scriptables/Platformer Bundle")]
    public class PlatformerBundle : ScriptableObject
    {
        public string Id;
        [Header("Platformer")] public PlatformerWorldBundle PlatformerWorld;
        [Header("General UI")] public PlatformerGeneralDefinitions  GeneralDefinitions;

        public RectTransform ExpirationPopupDynamicContent;
        
        public RectTransform MassiveTrailExpirationPopupDynamicContent;

        [Header("Progress Bar")] public PlatformerProgressBarDefinitions ProgressBarDefinitions;
        public bool IsBossCompletionPositive;

        [Header("Wheel")] public PlatformerWheelDefinitions WheelDefinitions;

        [Header("Tutorial")] public PlatformerTutorialDefinitions TutorialDefinitions;

        [Header("Reward")] public PlatformerChestRewardProxy RewardProxy;

        [Header("Platformers Transition")] public RectTransform TransitionPopup;
    }

    [System.Serializable]
    public class PlatformerBundleData : AssetBundleData<string>
    {
        public override string Name => Id;
    }
}
