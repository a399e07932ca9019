/*
 * shows one building's quest marker by hosting a single pooled sub view whose prefab depends on
 * the quest type and on affordability. Setup stores the quest and its position, and each
 * OnPlayerDataChange picks a prefab, swaps the sub view when the prefab changes, and sets it up. A
 * sub view goes back to its pool one frame later through a coroutine; data that arrives while that
 * is pending is held back, and only the latest is replayed once the return completes.
 */
using System;
using System.Collections;
using BoardKings.Building;
using BoardKings.Economy;
using MideRel.Extensions;
using MideRel.Utils;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace BoardKings.Quests
{
    public class QuestPanelMetaView : View, IBaseQuestView
    {
        [SerializeField]
        private BuildingQuestView _buildingQuestViewPrefab;

        [SerializeField]
        private DependencyBuildingQuestView _dependencyBuildingQuestPrefab;

        [SerializeField]
        private PoliceQuestView _policeQuestViewPrefab;

        [SerializeField]
        private CanAlmostAffordBuildingQuestView _canAlmostAffordbuildingQuestViewPrefab;

        [SerializeField]
        private QuickRecoveryBuildingQuestView _quickRecoveryBuildingQuestViewPrefab;

        [SerializeField]
        private SaleQuestView _saleQuestViewPrefab;

        private QuestType _questType;

        private Vector3 _position;

        private bool _autoHover;
        private bool _bigModeAvailable;

        private BaseBuildingQuestView _currentPrefab;
        private BaseBuildingQuestView _currentView;

        public BuildingQuestData QuestData { get; set; }

        public void OnPlayerDataChange(BuildingAffordableType buildingAffordable, BKResource playerResources, int currentProgress)
        {
            // calls before Setup are ignored, since QuestData and the position are not set yet
            if (!_isSetup) return;

            // while a return is pending, each call replaces the held action, so only the latest
            // data is replayed; the counter is only ever compared with zero
            if (_waitForDestroy > 0)
            {
                _waitForDestroy++;
                _onDestroySubMetaAction = () =>
                {
                    OnPlayerDataChange(buildingAffordable, playerResources, currentProgress);
                };
                return;
            }

            // NotAffordable shows nothing; with _currentPrefab cleared, the next affordable call
            // creates a new sub view
            if (buildingAffordable == BuildingAffordableType.NotAffordable)
            {
                ReturnCurrentToPool();
                return;
            }

            var newPrefab = GetPrefabBasedOnAffordability(buildingAffordable);

            // for example, a Regular quest going from Affordable to AffordableWithGems switches
            // from the plain building view to the almost-affordable view; the old one returns next
            // frame, and this call goes on to create the new one now even though the return is
            // pending
            if (newPrefab != _currentPrefab && _currentPrefab != null)
            {
                ReturnCurrentToPool();
            }

            if (newPrefab != _currentPrefab)
            {
                _currentPrefab = newPrefab;
                // each prefab has its own pool, created on first use
                var pool = FastPoolManager.GetPool(_currentPrefab.gameObject, true);
                pool.NotificationType = PoolItemNotificationType.Interface;
                pool.ParentOnCache = true;
                _currentView = pool.FastInstantiate<BaseBuildingQuestView>(transform as RectTransform);
            }

            // an unchanged prefab keeps the same sub view, which is simply set up again with the
            // new data
            if (_currentView != null)
            {
                _currentView.AutoHover = _autoHover;
                _currentView.BigModeAvailable = _bigModeAvailable;
                _currentView.Setup(playerResources, currentProgress, QuestData, _position );
            }
        }

        private bool _isSetup;

        public readonly strange.extensions.signal.impl.Signal SetupFinished = new strange.extensions.signal.impl.Signal();

        /// <summary>
        /// SetupFinished is dispatched only after the fields are set, because
        /// QuestPanelMetaMediator reacts by reading QuestData and calling OnPlayerDataChange
        /// </summary>
        public void Setup(BuildingQuestData questData, Vector3 position)
        {
            QuestData = questData;
            _questType = questData.UpgradeData.QuestType;
            _position = position;
            _isSetup = true;

            SetupFinished.Dispatch();
        }

        public Vector3 QuestWorldPosition { get { return _position; } }

        /// <summary>
        /// the stored value is applied to sub views created later, and the current one is updated
        /// at once
        /// </summary>
        public bool AutoHover
        {
            get { return _autoHover; }
            set
            {
                _autoHover = value;
                if (_currentView != null)
                {
                    _currentView.AutoHover = value;
                }
            }
        }

        public bool BigModeAvailable
        {
            get { return _bigModeAvailable; }
            set {
                _bigModeAvailable = value;
                if (_currentView != null)
                {
                    _currentView.BigModeAvailable = value;
                }
            }
        }

        public void SetSiblingIndex(int index)
        {
            gameObject.transform.SetSiblingIndex(index);
        }

        public void OnInstatiate()
        { }

        /// <summary>
        /// called by QuestPanelMetaMediator when the marker returns to its pool
        /// </summary>
        public void Reset()
        {
            _isSetup = false;
            ReturnCurrentToPool();
        }

        private int _waitForDestroy = 0;
        private Action _onDestroySubMetaAction;

        /// <summary>
        /// the fields are cleared at once so the next call starts fresh, while the coroutine gets
        /// the view and prefab as arguments and still returns the right instance to the right pool
        /// </summary>
        private void ReturnCurrentToPool()
        {
            if (_currentView != null)
            {
                _waitForDestroy = 1;
                JBMonoHelper.HelperGameObject.StartJellyCoroutine(ReturnCurrentToPool(_currentView, _currentPrefab));
                _currentView = null;
            }
            _currentPrefab = null;
            
        }

        /// <summary>
        /// waits one frame before returning the sub view, then clears the pending flag and runs the
        /// held OnPlayerDataChange once before dropping it
        /// </summary>
        private IEnumerator ReturnCurrentToPool(BaseBuildingQuestView currentView, BaseBuildingQuestView currentPrefab)
        {
            yield return null;
            var pool = FastPoolManager.GetPool(currentPrefab.gameObject, true);
            pool.NotificationType = PoolItemNotificationType.Interface;
            pool.FastDestroy(currentView);
            _waitForDestroy = 0;
            
            _onDestroySubMetaAction.SafeInvoke();
            _onDestroySubMetaAction = null;
        }

        /// <summary>
        /// Dependency quests on a police building use the police view and other Dependency quests
        /// the dependency view; Regular quests choose by affordability, and types not listed fall
        /// back to the plain building view
        /// </summary>
        private BaseBuildingQuestView GetPrefabBasedOnAffordability(BuildingAffordableType affordAble)
        {
            switch (_questType)
            {
                case QuestType.Dependency:
                    if (QuestData.BuildingTileData.BuildingData.Type == BuildingType.Police)
                    {
                        return _policeQuestViewPrefab;
                    }

                    return _dependencyBuildingQuestPrefab;
                case QuestType.Repair:
                    return _buildingQuestViewPrefab;
                case QuestType.QuickRecovery:
                    return _quickRecoveryBuildingQuestViewPrefab;
                case QuestType.Regular:
                    if (affordAble == BuildingAffordableType.AffordableWithGems)
                    {
                        return _canAlmostAffordbuildingQuestViewPrefab;
                    }

                    if (affordAble == BuildingAffordableType.AffordableWithSale)
                    {
                        return _saleQuestViewPrefab;
                    }

                    return _buildingQuestViewPrefab;

                default:
                    return _buildingQuestViewPrefab;
            }
        }
    }
}
