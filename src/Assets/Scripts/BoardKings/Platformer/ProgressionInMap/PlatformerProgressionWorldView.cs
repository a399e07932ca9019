/*
 * Builds and drives a side-scrolling progression strip rendered by its own camera: one
 * instantiated section plus a tinted background clone per bundle, laid out every 16 units,
 * followed by an optional landmark. Initialize must run first, because it creates the avatar and
 * the sections that OnSwitchToProgression, the boss state updates and the chest hit tests rely on.
 * The avatar and camera are placed from the current tile and trail index, and each passed trail's
 * boss is triggered and its chest sprite swapped. Taps on the UI rect are mapped through viewport
 * space into world space and matched against chest positions. A hit is then mapped back to UI
 * coordinates for the returned chest info.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using MideRel.Extensions;
using UnityEngine.UI;
using BoardKings.Utils;

using BoardKings.MissonQuest;

namespace BoardKings.Platformer.Progression
{
    public class PlatformerProgressionWorldView : View
    {
        [SerializeField] private PlatformerProgressionCamera _camera;
        [SerializeField] private Transform _sectionsParent;
        [SerializeField] private PlatformerBGSection _originalBGSection;
        [SerializeField] private GameObject _avatarPrefab;
        [SerializeField] private Transform _avatarParent;
        /// <summary>
        /// Maps a section's normalized index (0 for the first, 1 for the last) to the lerp factor
        /// between CHEST_SMALL_SIZE and CHEST_BIG_SIZE.
        /// </summary>
        [SerializeField] private AnimationCurve _chestSizeCurve;
        /// <summary>
        /// Sprite swapped onto the chests of sections the player has already passed.
        /// </summary>
        [SerializeField] private Sprite _passedChestSprite;
        
        private readonly int BOSS_BEFORE_ANIMATION_HASH = Animator.StringToHash("Before");
        private readonly int BOSS_AFTER_ANIMATION_HASH = Animator.StringToHash("After");
        private readonly Vector3 CHEST_SMALL_SIZE = Vector3.one * 0.7f;
        private readonly Vector3 CHEST_BIG_SIZE = Vector3.one;

        private readonly Vector3 LANDMARK_POSITION = new Vector3(0f, -0.23f, 2f);
        private readonly Vector3 LANDMARK_SCALE = Vector3.one * 2.5f;
        /// <summary>
        /// Used twice: as the gap after the last section's half width when placing the landmark,
        /// and as the extra length added to the returned camera end position.
        /// </summary>
        private readonly float LANDMARK_WIDTH = 2.5f;
        private const float LANDMARK_Y_ANGLE = 225f;

        private const string LAYER_NAME = "PlatformerProgression";

        public RenderTexture RenderTexture {
            get { return _camera.RenderTexture; }
        }

        /// <summary>
        /// One entry per bundle in bundle order, so an index here is both a trail index and an
        /// index into the boss rewards.
        /// </summary>
        private List<PlatformerProgressionSectionReferences> _bossSections = new List<PlatformerProgressionSectionReferences>();

        public const float SECTION_WIDTH = 14f;
        /// <summary>
        /// Together with SECTION_WIDTH this gives the 16-unit stride used for the section layout
        /// and for the trail offsets in avatar and camera placement.
        /// </summary>
        private const float SPACE_BETWEEN_SECTIONS = 2f;
        private int _tilesOffset;

        /// <summary>
        /// Null until Initialize gets past its guard; OnSwitchToProgression returns early while it
        /// is null.
        /// </summary>
        private GameObject _avatar;
        
        public void Initialize(IPlatformerViewModel viewModel, PlatformerProgressionBundle[] platformerBundles, int currentTrailIndex, GameObject landmark)
        {
            // Nothing is built for a missing view model or for no bundles, so the avatar stays
            // null.
            if (viewModel == null || platformerBundles.IsNullOrEmpty())
            {
                return;
            }
            // -7 is minus half of SECTION_WIDTH; the tile offsets added later are relative to this
            // parent.
            Vector3 avatarPosition = new Vector3(-7, _avatarParent.localPosition.y, _avatarParent.localPosition.z);
            _avatarParent.localPosition = avatarPosition;

            gameObject.SafeSetActive(true);

            // Sections must be built before the camera bounds are set, because the returned end
            // position becomes the camera limit.
            float endPosition = InitializeSections(platformerBundles, landmark);
            InizializeAvatar();
            _camera.SetBoundries(endPosition);

            OnSwitchToProgression(viewModel.CurrentTilePosition, viewModel.TotalPathTiles, currentTrailIndex);
        }
        
        public void OnSwitchToProgression(int currentTile, int totalTile, int currentTrailIndex)
        {
            if (_avatar == null)
            {
                return;
            }
            // Converts tile progress into a whole-unit offset inside a 14-unit section. For
            // example, tile 30 of 60 gives 0.5 * 14 = 7, so the offset is 7. Negative tiles count
            // as 0, and the clamp keeps the result between 0 and 13.
            float tileSection = Mathf.Max(currentTile, 0) / ((float) totalTile) * SECTION_WIDTH; 
            int currentSection = (int)Mathf.Clamp(tileSection, 0, SECTION_WIDTH - 1);
            SetAvatarPosition(currentSection, currentTrailIndex);
            SetCameraIdolPosition(currentSection, currentTrailIndex);
            SetBossesAnimationStates(currentTrailIndex);
        }

        public void SetStartScroll(BaseEventData eventData) {
            _camera.SetStartScroll(eventData as PointerEventData);
        }

        public void UpdateScroll(BaseEventData eventData) {
            _camera.UpdateScroll(eventData as PointerEventData);
        }

        public void SetEndScroll(BaseEventData eventData) {
            _camera.SetEndScroll(eventData as PointerEventData);
        }
        public PlatformerProgressionChestInfo ClickPosition(BaseEventData eventData, IPlatformersService PlatformersService)
        {
            return ClickPosition(eventData as PointerEventData, PlatformersService);
        }

        public void SetCameraIdolPosition(int tilePosition, int trailIndex)
        {
            // 16 is the section stride, so trail 2 at offset 7 targets position 39, the same spot
            // the avatar uses.
            _camera.SetToIdolPosition((int)(tilePosition + trailIndex * 16));
        }

        private void InizializeAvatar()
        {
            _avatar = Instantiate(_avatarPrefab, _avatarParent);
        }

        private void SetAvatarPosition(int tile, int trailIndex)
        {
            // Same formula as the camera target, which puts the avatar inside the section of the
            // current trail; its y position is kept.
            _avatar.transform.localPosition = new Vector2(tile + trailIndex * 16, _avatar.transform.localPosition.y);
        }

        private float InitializeSections(PlatformerProgressionBundle[] bundles, GameObject landmark)
        {
            if (bundles.IsNullOrEmpty())
            {
                return 0;
            }

            // The template stays hidden and is only cloned, once per bundle.
            _originalBGSection.gameObject.SetActive(false);

            float currentStartPosition = 0;

            bool? isSectionEnabled;

            for (int i = 0; i < bundles.Length; i++)
            {
                // The stride is 14 + 2 = 16, so section 2 starts at 32; after the loop this holds
                // the start of the last section.
                currentStartPosition = i * SECTION_WIDTH + i * SPACE_BETWEEN_SECTIONS;
                Vector3 sectionPosition = new Vector3(currentStartPosition, 0, 0);

                var sectionReferences = Instantiate(bundles[i].ProgressionSection, _sectionsParent);
                sectionReferences.transform.localPosition = sectionPosition;

                // Chest scale follows the curve along the strip; with 5 bundles, section 2
                // evaluates the curve at 2 / 4 = 0.5.
                SetChestImageSize(sectionReferences.ChestTransform, (float)i / (bundles.Length - 1));
                _bossSections.Add(sectionReferences);
                sectionReferences.BossFadeRenderer.color = bundles[i].BackgroundColor;

                var bgSection = Instantiate(_originalBGSection, _sectionsParent);
                bgSection.gameObject.SetActive(true);
                Vector3 localPosition = new Vector3(sectionPosition.x, 0, bgSection.transform.localPosition.z);
                bgSection.transform.localPosition = localPosition;
                bgSection.SetColor(bundles[i].BackgroundColor);
                bgSection.SetOrder(i);

                // The first section gets true, the last gets false and the rest get null; a single
                // bundle counts as first and gets true.
                if (i != 0 && i != bundles.Length - 1)
                {
                    isSectionEnabled = null;
                }
                else
                {
                    isSectionEnabled = i == 0;
                }
                bgSection.SetEnabled(isSectionEnabled);
            }

            // Without a landmark, the end position is the start of the last section.
            if (landmark == null)
            {
                return currentStartPosition;
            }
            GameObject newLandmark = Instantiate(landmark, _sectionsParent);
            // Places the landmark past the last section: with 3 bundles, 32 + 7 + 2.5 gives 41.5.
            // The x of LANDMARK_POSITION is not used.
            newLandmark.transform.localPosition = new Vector3(currentStartPosition + SECTION_WIDTH / 2 + LANDMARK_WIDTH
                , LANDMARK_POSITION.y, LANDMARK_POSITION.z);
            newLandmark.transform.localScale = LANDMARK_SCALE;
            newLandmark.transform.localRotation = Quaternion.Euler(Vector3.up * LANDMARK_Y_ANGLE);
            // The layer is set on the root and, through GetComponentsInChildren, which also
            // returns the root, on every descendant, so the whole model shares the progression
            // layer.
            newLandmark.layer = LayerMask.NameToLayer(LAYER_NAME);
            var allTransform = newLandmark.GetComponentsInChildren<Transform>();
            foreach (var child in allTransform)
            {
                child.gameObject.layer = LayerMask.NameToLayer(LAYER_NAME);
            }
            newLandmark.SafeSetActive(true);
            // With 3 bundles the returned end is 32 + 2.5 = 34.5.
            currentStartPosition = currentStartPosition + LANDMARK_WIDTH;
            return currentStartPosition;
        }


        private void SetBossesAnimationStates(int trailIndex)
        {
            // Sections before trailIndex count as passed. With trailIndex 2, sections 0 and 1 get
            // the After trigger and the passed chest sprite, and later sections are left
            // untouched.
            for (int i = 0; i < _bossSections.Count; i++)
            {
                bool isOnBoss = i < trailIndex;
                if(isOnBoss)
                {
                    SetBossAnimationState(_bossSections[i].BossAnimator, false);
                }
                SetBossChestState(_bossSections[i].ChestImage, !isOnBoss);
            }
        }

        private void SetBossAnimationState(Animator animator, bool isOnBoss)
        {
            if (animator == null)
            {
                return;
            }
            // True selects the Before trigger and false the After trigger; the only caller here
            // passes false.
            animator.SetTrigger(isOnBoss ? BOSS_BEFORE_ANIMATION_HASH : BOSS_AFTER_ANIMATION_HASH);
        }

        private void SetBossChestState(Image bossChest, bool active)
        {
            if (bossChest.IsNull())
            {
                return;
            }
            // Only passed chests change; an active chest keeps whatever sprite it already has.
            if(!active)
            {
                bossChest.sprite = _passedChestSprite;
            }
        }

        private static Vector2 GetViewportCoord(Vector2 coord, Rect rect)
        {
            // Points outside the rect yield negative infinity instead of a normalized value.
            if (!rect.Contains(coord))
            {
                return Vector2.negativeInfinity;
            }

            // Normalizes into the range 0 to 1: for a rect spanning x from -100 to 100, x 50 gives
            // 0.75.
            var inverseLerpX = Mathf.InverseLerp(rect.min.x, rect.max.x, coord.x);
            var inverseLerpY = Mathf.InverseLerp(rect.min.y, rect.max.y, coord.y);

            return new Vector2(inverseLerpX, inverseLerpY);
        }

        /// <summary>
        /// Inverse of GetViewportCoord: 0.75 on that same rect maps back to 50.
        /// </summary>
        private static Vector2 GetCoordFromViewport(Vector2 coord, Rect rect)
        {
            var lerpX = Mathf.Lerp(rect.min.x, rect.max.x, coord.x);
            var lerpY = Mathf.Lerp(rect.min.y, rect.max.y, coord.y);

            return new Vector2(lerpX, lerpY);
        }

        public PlatformerProgressionChestInfo ClickPosition(PointerEventData eventData, IPlatformersService PlatformersService)
        {            
            // The RectTransform of the object under the pointer defines the rect that the click
            // and chest positions are mapped between.
            var clickObject = eventData.pointerCurrentRaycast.gameObject;
            var raycasterTransform = clickObject.GetComponent<RectTransform>();

            Vector2 clickedPoint = Vector2.negativeInfinity;

            // Converts the screen position into the rect's local space; null is returned when that
            // conversion fails.
            bool localClick = RectTransformUtility.ScreenPointToLocalPointInRectangle(raycasterTransform, eventData.position,
                eventData.pressEventCamera, out clickedPoint);
            if (!localClick)
            {
                return null;
            }

            Vector2 viewportLocation = GetViewportCoord(clickedPoint, raycasterTransform.rect);

            // The viewport point with z 0 becomes a world point; only its x and y matter, because
            // the chest test ignores z.
            Vector3 pos = _camera.Camera.ViewportToWorldPoint(new Vector3(viewportLocation.x, viewportLocation.y));
            Vector3 chestWorldPos = Vector3.negativeInfinity;
            int chestNumber = -1;
            bool isClickedPos = ChestClickedPos(pos, ref chestWorldPos, ref chestNumber);
            if (isClickedPos)
            {
                // The hit chest is projected back through the camera and the rect, so its position
                // is in the same local UI space as the click.
                Vector3 chestViewportLocation = _camera.Camera.WorldToViewportPoint(chestWorldPos);
                Vector2 chestUiLocation = GetCoordFromViewport(chestViewportLocation, raycasterTransform.rect);
                PlatformerProgressionChestInfo chestInfo = new PlatformerProgressionChestInfo();
                chestInfo.position = chestUiLocation;
                // The chest index doubles as the index into BossRewards.
                chestInfo.rewardDataLite = PlatformersService.MassiveTrailData.BossRewards[chestNumber];
                chestInfo.chestNumber = chestNumber;
                return chestInfo;

            }
            return null;
        }

        private bool ChestClickedPos(Vector3 pos, ref Vector3 chestPos, ref int chestNumber)
        {
            // Returns the first chest, in section order, that lies within 1 world unit of the
            // point in the xy plane. z is zeroed on both sides, so the chest position handed back
            // also has z 0.
            for (int i = 0; i < _bossSections.Count; i++)
            {
                PlatformerProgressionSectionReferences _bossSection = _bossSections[i];
                Vector3 bosspos = _bossSection.ChestImage.transform.position;
                bosspos.z = 0;
                pos.z = 0;
                if ((bosspos - pos).magnitude < 1)
                {
                    chestPos = bosspos;
                    chestNumber = i;
                    return true;
                }
            }
            return false;
        }
        
        private void SetChestImageSize(Transform chestTransform, float indexNormalized)
        {
            // The lerp runs from 0.7 to 1 scale, so a curve value of 0.5 gives 0.85.
            chestTransform.localScale = Vector3.Lerp(CHEST_SMALL_SIZE, CHEST_BIG_SIZE, _chestSizeCurve.Evaluate(indexNormalized));
        }
    }
}
