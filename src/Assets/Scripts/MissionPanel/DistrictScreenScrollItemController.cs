/*
 * One page of the district snapping list, laying out a grid of BuildingQuestSlice cells for its
 * district. Selecting the page waits a short cooldown, then loads missions from the delegate only
 * if the page is still selected. Refresh loads them at once. Loading reuses existing slices by
 * index, takes extra ones from a FastPool and returns surplus ones, placing four per row.
 * Deactivation returns every slice to the pool and shows the loading animation again.
 */
using System.Collections;
using System.Collections.Generic;
using BoardKings.Path.Data;
using BoardKings.Utils;
using BoardKings.Utils.GUI;
using MideRel.Extensions;
using MideRel.Utils;
using RSG;
using UnityEngine;

namespace BoardKings.MissionPanel
{
    public class DistrictScreenScrollItemController : MonoBehaviour, ISnappingListItem
    {
        private const float COOLDOWN_AFTER_SELECTION = 0.05f;
        /// <summary>
        /// After four slices, the next one starts a new row at the left edge.
        /// </summary>
        private const int MAX_MISSIONS_PER_ROW = 4;
        
        [SerializeField]
        private GameObject _loadingAnimation = null;
        
        [SerializeField]
        private BuildingQuestSlice _missionPrefab = null;

        [SerializeField]
        private RectTransform _missionHolder = null;

        [SerializeField]
        private float _spacingBetweenMissions;

        [SerializeField]
        private float _spacingBetweenRows;
        
        /// <summary>
        /// Created once and reused by every selection coroutine.
        /// </summary>
        private readonly WaitForSeconds _cooldownWait = new WaitForSeconds(COOLDOWN_AFTER_SELECTION);
        
        private IMissionPanelDelegate _missionPanelDelegate;
        private FastPool _missionPrefabPool;
        private bool _isSelected;
        private BuildingQuestSlice[] _missionPrefabs;
        
        public int ItemIndex { get; private set; }
        public DistrictType DistrictType { get; private set; }

        public void Initialize(int index, DistrictType districtType, IMissionPanelDelegate missionPanelDelegate)
        {
            ItemIndex = index;
            DistrictType = districtType;
            _missionPanelDelegate = missionPanelDelegate;
            // The pool must exist before Refresh or SetSelected, because LoadMissions takes slices
            // from it.
            _missionPrefabPool = FastPoolManager.GetPool(_missionPrefab, true);
        }
        
        public void Refresh()
        {
            LoadMissions();
        }

        public void OnDeactivated()
        {
            // Clearing the flag makes a pending WaitToLoadMissions coroutine stop instead of
            // loading after deactivation.
            _isSelected = false;
            DisposeOfAllMissions();
        }

        public void SetSelected()
        {
            _isSelected = true;
            StartCoroutine(WaitToLoadMissions());
        }

        private IEnumerator WaitToLoadMissions()
        {
            yield return _cooldownWait;
            // The page may have been deactivated during the cooldown; in that case nothing is
            // loaded.
            if (!_isSelected)
            {
                yield break;
            }
            LoadMissions();
        }

        private void DisposeOfAllMissions()
        {
            GameObjectUtils.SafeSetActive(_loadingAnimation.gameObject, true);
            if (_missionPrefabs == null)
            {
                return;
            }
            for (int i = 0; i < _missionPrefabs.Length; i++)
            {
                BuildingQuestSlice missionPrefab = _missionPrefabs[i];
                _missionPrefabPool.FastDestroy(missionPrefab);
            }
            // Nulling the array makes the next LoadMissions create every slice from the pool
            // instead of reusing returned ones.
            _missionPrefabs = null;
        }

        private void LoadMissions()
        {
            // Does nothing until Initialize has supplied a delegate.
            if (_missionPanelDelegate == null)
            {
                return;
            }
            GameObjectUtils.SafeSetActive(_loadingAnimation.gameObject, false);
            List<MissionData> missions = _missionPanelDelegate.GetMissionsForDistrict(DistrictType);
            var missionPrefabs = new BuildingQuestSlice[missions.Count];
            var recycleMissions = _missionPrefabs != null;
            float rowHeight = 0;
            int totalOnRow = 0;
            // Starts one spacing to the left, so the first slice of each row lands at x = 0.
            float posX = -_spacingBetweenMissions;
            float posY = 0;
            int i;
            for (i = 0; i < missions.Count; i ++)
            {
                BuildingQuestSlice slice;
                // Slices from the previous load are reused at the same index; only extra ones come
                // from the pool.
                if (recycleMissions && _missionPrefabs.Length > i)
                {
                    slice = _missionPrefabs[i];
                }
                else
                {
                    slice = _missionPrefabPool.FastInstantiate<BuildingQuestSlice>(_missionHolder);
                }

                slice.SetSlice(missions[i], _missionPanelDelegate);
                
                if (totalOnRow == MAX_MISSIONS_PER_ROW)
                {
                    // Worked example: with a row height of 300 and _spacingBetweenRows of -20, the
                    // second row sits at y = -320. The row height is taken from the last slice
                    // placed on the row.
                    posY += -rowHeight + _spacingBetweenRows;
                    posX = -_spacingBetweenMissions;
                    totalOnRow = 0;
                }
                
                RectTransform sliceTransform = slice.CachedTransform;
                // Falls back to the component's own transform when Awake has not yet set
                // CachedTransform.
                if (sliceTransform == null)
                {
                    sliceTransform = slice.transform as RectTransform;
                }
                sliceTransform.localScale = Vector3.one;
                sliceTransform.localPosition = Vector3.zero;
                sliceTransform.anchoredPosition = new Vector2(
                    posX + _spacingBetweenMissions,
                    posY);
                rowHeight = sliceTransform.sizeDelta.y;
                // The next slice starts one spacing after this slice's right edge. With a width of
                // 200 and a spacing of 10, the four slices on a row land at x = 0, 210, 420 and
                // 630.
                posX = sliceTransform.anchoredPosition.x + sliceTransform.sizeDelta.x;
                
                missionPrefabs[i] = slice;
                totalOnRow++;
            }

            // The new mission list is shorter than the last one, so the unused slices go back to
            // the pool.
            if (recycleMissions && i < _missionPrefabs.Length)
            {
                for (; i < _missionPrefabs.Length; i ++)
                {
                    BuildingQuestSlice missionPrefab = _missionPrefabs[i];
                    _missionPrefabPool.FastDestroy(missionPrefab);
                }
            }
            _missionPrefabs = missionPrefabs;
        }

        /// <summary>
        /// Explicit implementation of the list-item interface, returning the MonoBehaviour's own
        /// transform.
        /// </summary>
        Transform ISnappingListItem.transform
        {
            get { return transform; }
        }
    }
}
