/*
 * Gathers building-related prefabs, a smoke offset and three sets of upgrade animation data into
 * one inspector-edited asset. The references sit in private serialized fields and leave only
 * through read-only properties, so code using the asset can read them but not reassign them.
 * Lookup is its whole job; it contains no logic.
 */
using BoardKings.Board;
using BoardKings.Building;
using BoardKings.Utils;
using UnityEngine;

namespace BoardKings.Scriptables
{
    [CreateAssetMenu(menuName = "Scriptables/Building Asset Container")]
    public class ScriptableBuildingAssetContainer : ScriptableObject
    {
        /// <summary>
        /// SerializeField lets the inspector assign these private fields while keeping them out of
        /// the public API.
        /// </summary>
        [SerializeField] private BuildingTileProxy _buildingProxy;
        [SerializeField] private GameObject _occupyTakeBackPrefab;
        [SerializeField] private GameObject _occupyMiniGamePrefab;
        [SerializeField] private MingleHoverPrice _mingleHoverPricePrefab;
        [SerializeField] private GameObject _piggyBankMiniGamePrefab;
        [SerializeField] private GameObject _destroyMiniGamePrefab;
        [SerializeField] private GameObject _bunniesPointingToQuestPrefab;
        [SerializeField] private GameObject _bunniesPointingToFixQuestPrefab;
        /// <summary>
        /// Vector3 is a struct, so the property hands out a copy and changing that copy leaves the
        /// asset's value alone.
        /// </summary>
        [SerializeField] private Vector3 _damagedBuildingSmokeOffset;
        /// <summary>
        /// Three separate curve sets: one for creation, one for an upgrade, and one exposed as
        /// DependancyUpgradeAnimationCurves; the caller picks which one to play.
        /// </summary>
        [SerializeField] private UpgradeAnimationData _creationAnimationCurves;
        [SerializeField] private UpgradeAnimationData _upgradeAnimationCurves;
        [SerializeField] private UpgradeAnimationData _dependencyUpgradeAnimationCurves;
        
        public BuildingTileProxy BuildingProxy { get { return _buildingProxy; } }
        public MingleHoverPrice MingleHoverPricePrefab { get { return _mingleHoverPricePrefab; } }
        public GameObject PiggyBankMiniGamePrefab { get { return _piggyBankMiniGamePrefab; } }
        public GameObject DestroyMiniGamePrefab { get { return _destroyMiniGamePrefab; } }
        public GameObject BunniesPointingToQuestPrefab { get { return _bunniesPointingToQuestPrefab; } }
        public GameObject BunniesPointingToFixQuestPrefab { get { return _bunniesPointingToFixQuestPrefab; } }
        public Vector3 DamagedBuildingSmokeOffset { get { return _damagedBuildingSmokeOffset; } }

        public UpgradeAnimationData CreationAnimationCurves { get { return _creationAnimationCurves; } }
        public UpgradeAnimationData UpgradeAnimationCurves   { get { return _upgradeAnimationCurves; } }
        public UpgradeAnimationData DependancyUpgradeAnimationCurves   { get { return _dependencyUpgradeAnimationCurves; } }

    }
}
