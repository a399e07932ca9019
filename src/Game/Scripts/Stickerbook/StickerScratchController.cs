/*
 * Runs a scratch-card minigame on an opened lucky sticker, in which the player rubs a cover off a
 * 3x3 grid of prize cells. CreateSticker builds the card, the grid and the prize display, then
 * animates the card into place. Pointer events and Update then move a touch image that a
 * render-texture camera draws into the cover mask, and they mark cells as scratched. When every
 * cell is cleared, CheckWin runs a promise sequence of animations and callbacks. It ends in
 * ResetAndHide, which tears the grid down, so the next CreateSticker must rebuild it before Reset
 * is called.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BoardKings.Audio.PlaybackToken;
using BoardKings.Audio.SFX;
using BoardKings.Back;
using BoardKings.GUI.StickerBook.Model;
using BoardKings.PlayerTrial.Data;
using BoardKings.Stickerbook.Minigames;
using BoardKings.Stickerbook.UI;
using BoardKings.StickerSystem;
using BoardKings.StickerSystem.Definitions;
using BoardKings.Utils;
using BoardKings.Utils.Extensions;
using DG.Tweening;
using MideRel.Extensions;
using MideRel.Logs;
using MideRel.SaveManger;
using RSG;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Utils.GUI;
using Random = UnityEngine.Random;

namespace BoardKings.Stickerbook
{
    /// <summary>
    /// Holds one open sticker at a time; _openSticker stays non-null from CreateSticker until
    /// CloseSticker, and CreateSticker ignores calls in between.
    /// </summary>
    public class StickerScratchController : MonoBehaviour, IScreenUIAdjustable, IPointerDownHandler, IPointerUpHandler
    {
        private const string CELL_ELEMENT_PATH = "UI/StickerMinigameScratch/GridCell";
        private const string BLAST_ANIMATION_NAME = "ConversionScratch";
        /// <summary>
        /// Persisted flag that decides whether the tutorial hand appears; it defaults to false and
        /// is set once the player first touches the card.
        /// </summary>
        public bool WasLuckyStickerSeen
        {
            get { return JellySaveManager.Load(PLAYERPREFS_LUCKYSTICKER_WAS_SEEN, false); }
            set { JellySaveManager.SaveBool(PLAYERPREFS_LUCKYSTICKER_WAS_SEEN, value, false); }
        }
        private const int GRID_SIZE = 3;
        private const int SMALL_GRID_SIZE = 3;

        private const float DELAY_BEFORE_HIDE = 2f;

        private const string PLAYERPREFS_LUCKYSTICKER_WAS_SEEN = "LuckyStickerWasSeen";

        [Header("Controllers")]
        [SerializeField]
        private StickerAToBController _stickerAToBController;
        [Header("Texts")]
        [SerializeField]
        private Text _descriptionStickerText;
        [SerializeField]
        private Text _paginationStickerText;

        [SerializeField]
        private Text _descriptionText1;
        [SerializeField]
        private Text _descriptionText2;
        
        [Header("General References")]
        [SerializeField]
        private Button _background;
        [SerializeField]
        private Transform _layersParent;
        [SerializeField]
        private Transform _mainHolder;
        [SerializeField]
        private RectTransform _uiParentTransform;

        [Header("Outline")]
        [SerializeField]
        private Image _frameImage;
        [SerializeField]
        private Image _strokeOuter;
        [SerializeField]
        private Image _strokeInner;
        [SerializeField]
        private Image _shadowInner;
        [SerializeField]
        private RectTransform _rectTransform;
        
        [SerializeField]
        private GameObject[] _rarityStars;

        [Header("ScratchMiniGame Fields")]
        [SerializeField]
        private ParticleSystem _particalsFx;
        [SerializeField]
        private RectTransform _fxHolder;
        [SerializeField]
        private RectTransform _gridHolder;
        [SerializeField]
        private Slider _slider;
        [SerializeField]
        private Image _scratchImage;
        [SerializeField]
        private Transform _flyObjectHolder;
        [SerializeField]
        private ScratchWinningHolder _scratchWinningHolder;
        [SerializeField]
        private UnityEngine.Animation _conversionAnimation;
        [SerializeField]
        private ParticleSystem _explodingDotsParticleSystem;       

        [SerializeField]
        private GameObject _coverParent;
        [SerializeField]
        private RawImage _coverMaskImage;
        [SerializeField]
        private RawImage _coverShadowMaskImage;

        [SerializeField]
        private GameObject _tutorialHand;

        private IBackManager _backManager;
        private ISFXManager _sfxManager;

        /// <summary>
        /// Parallel to _cellPoints: entry i of each list describes the same grid cell, and
        /// UpdateGridState relies on that shared index.
        /// </summary>
        private List<StickerMinigameCellElement> _grid = new List<StickerMinigameCellElement>();

        private Image _touchImage;
        private RectTransform _touchImageHolder;

        private Camera _camera;
        private Camera _rtCamera;

        /// <summary>
        /// True only between an accepted pointer down and the following pointer up; Update does its
        /// scratch sampling only while it is set.
        /// </summary>
        private bool _isActive;
        private ParticleSystem.EmissionModule _emissionModul;

        /// <summary>
        /// Distance within which a touch can scratch a cell, set by CreateGrid from the cell size;
        /// it also sets the sampling step length in Update.
        /// </summary>
        private float _fingerRadius;
        /// <summary>
        /// Overwritten last by AdjustUIToScreenSize with a factor that converts screen pixels into
        /// the card's local units.
        /// </summary>
        private float _scaleFactor;

        private Vector2 _anchorPointInScreenSpace;
        private StickerLayerDefinitions _openSticker;
        private StickerMiniGame _stickerMiniGame;
        private LuckyStickerMiniGameAssets _cashedAssets;

        private Action<string, GiftingValuablesType> _onMiniGameFinished;
        private Action _onMiniGameWin;
        private List<GridModel> _cellPoints;

        private StickerViewModel _stickerViewModel;

        private Promise _waitPromise;
        /// <summary>
        /// True from Reset until CheckWin finds every cell scratched; while false, pointer input is
        /// ignored.
        /// </summary>
        private bool _isPlaying;
        /// <summary>
        /// Last sampled touch position in card-local units, so Update can fill in the path between
        /// frames.
        /// </summary>
        private Vector2 _lastPointer;

        private IAudioPlaybackToken _scratchToken;
        private float _pitch;

        /// <summary>
        /// Must run before CreateSticker and before any pointer input, because those paths use the
        /// back manager, cameras, touch image and callbacks stored here.
        /// </summary>
        public void Initialize(
            IBackManager backManager,
            Camera camera,
            StickerScratchCamera scratchCamera,
            Action<string, GiftingValuablesType> OnMiniGameFinished,
            Action OnMiniGameWin,
            ISFXManager sfxManager)
        {
            _onMiniGameFinished = OnMiniGameFinished;
            _onMiniGameWin = OnMiniGameWin;

            _backManager = backManager;
            _camera = camera;

            _rtCamera = scratchCamera.RtCamera;
            _touchImage = scratchCamera.TouchImage;
            _touchImageHolder = scratchCamera.TouchImageHolder;
            _sfxManager = sfxManager;
        }

        public void CreateSticker(
            Vector3 startPosition,
            StickerParallaxAssets parallaxAssets,
            StickerStyle stickerStyle,
            string pagination,
            StickerViewModel stickerViewModel,
            StickerAlbumStickerAssets albumAssets,
            LuckyStickerMiniGameAssets miniGameAssets)
        {
            if (_openSticker != null)
                return;

            InitializeSticker();

            // Shows the scratch cover again, after an earlier game may have hidden it.
            _coverParent.SafeSetActive(true);
            _stickerViewModel = stickerViewModel;
            _scratchImage.sprite = miniGameAssets.LuckyStickerBack;
            _openSticker = CreateLayers(parallaxAssets.ParallaxPrefab);
            _particalsFx =
                Instantiate(miniGameAssets.LuckyStickerFx, _fxHolder).GetComponent<ParticleSystem>();

            if (stickerStyle != null)
            {
                SetOutlineMaterial(stickerStyle);
            }

            gameObject.SafeSetActive(true);

            // A non-empty tooltip list is read at indexes 0 and 1, so it needs at least two
            // entries.
            if (!miniGameAssets.MiniGameTooltips.IsNullOrEmpty())
            {
                _descriptionText1.text = miniGameAssets.MiniGameTooltips[0];
                _descriptionText2.text = miniGameAssets.MiniGameTooltips[1];
            }

            _descriptionStickerText.text = stickerViewModel.DescriptionText;
            _paginationStickerText.text = pagination;
            SetRarity(stickerViewModel.Definition.Rarity);

            _background.gameObject.SafeSetActive(true);

            _stickerMiniGame = stickerViewModel.LuckyStickerMinigame;
            _cashedAssets = miniGameAssets;
            // CreateGrid must come before Reset, because Reset walks _cellPoints, which is null
            // after a previous ResetAndHide.
            CreateGrid(miniGameAssets);
            Reset();

            // The UI is enabled and the back handler registered only after the card finishes
            // flying from startPosition to its place.
            _stickerAToBController
                .StickerAToB(startPosition, _openSticker.Layers)
                .Then(() =>
                {
                    SetUIEnabled(true);
                    _backManager.RegisterBack(gameObject, null, false);
                });

            // Finds the asset entry whose gift type string matches the first prize's enum name,
            // and counts the grid cells of that type for the winning display.
            var canSet = false;
            foreach (var cellInfo in _cashedAssets.Cells)
            {
                if (cellInfo.GiftType == _stickerMiniGame.Prizes[0].Type.ToString())
                {
                    var requiredElementsCount = 0;
                    foreach (var cell in _grid)
                    {
                        if (cell.Type == _stickerMiniGame.Prizes[0].Type)
                            requiredElementsCount++;
                    }

                    _scratchWinningHolder.Initialize(cellInfo.CellSprite, _stickerMiniGame.Prizes[0].Amount,
                        requiredElementsCount, cellInfo.GiftType, cellInfo.GiftName, cellInfo.TextColor, _sfxManager,
                        _stickerMiniGame.Prizes[0].Multiplier.ApproximatelyEquals(0f, float.Epsilon)
                            ? 1f
                            : _stickerMiniGame.Prizes[0].Multiplier);

                    canSet = true;
                    break;
                }
            }

            if (!canSet)
            {
                JellyLogger.Log("PRIZE NOT SUPPORTED: {0}", LogLevelType.Error, new object[] { _stickerMiniGame.Prizes[0].Type });
            }

            if (!WasLuckyStickerSeen)
            {
                ShowTutorialHand();
            }
        }

        /// <summary>
        /// Destroys the instantiated layer object and clears _openSticker, which lets CreateSticker
        /// accept the next sticker.
        /// </summary>
        public void CloseSticker()
        {
            if (_openSticker != null)
            {
                Destroy(_openSticker.gameObject);
                _openSticker = null;
            }

            _descriptionText1.gameObject.SafeSetActive(false);
            _descriptionText2.gameObject.SafeSetActive(false);

            gameObject.SafeSetActive(false);
            _backManager.UnregisterBack(gameObject);
        }

        private void InitializeSticker()
        {
            _conversionAnimation.SafePlayStop(false);
            SetUIEnabled(false);
        }

        /// <summary>
        /// Description texts are shown only when enabled and non-empty; the layout is then rebuilt
        /// at once so the parent fits the texts that are now visible.
        /// </summary>
        private void SetUIEnabled(bool enabled)
        {
            _background.gameObject.SafeSetActive(enabled);
            _background.interactable = enabled;

            _descriptionText1.gameObject.SafeSetActive(enabled && !_descriptionText1.text.IsNullOrEmpty());
            _descriptionText2.gameObject.SafeSetActive(enabled && !_descriptionText2.text.IsNullOrEmpty());

            LayoutRebuilder.ForceRebuildLayoutImmediate(_uiParentTransform);
        }

        private StickerLayerDefinitions CreateLayers(StickerLayerDefinitions layersObject)
        {
            return Instantiate(layersObject, _layersParent);
        }

        private void SetOutlineMaterial(StickerStyle style)
        {
            if (style == null) return;

            _frameImage.material = style.FrameMaterial;
            _strokeOuter.color = style.ColorStrokeOuter;
            _strokeInner.color = style.ColorStrokeInner;
            _shadowInner.color = style.ColorShadowInner;
        }

        /// <summary>
        /// A star is shown when its index is at most the rarity value. For example, rarity 0 shows
        /// one star and rarity 2 shows the first three.
        /// </summary>
        private void SetRarity(StickerRarityType rarity)
        {
            for (var index = 0; index < _rarityStars.Length; index++)
            {
                _rarityStars[index].SafeSetActive(index <= (int) rarity);
            }
        }

        /// <summary>
        /// The first factor scales the main holder and the card's final animated scale. The field
        /// is then reassigned to 1 / CanvasScale / card scale. For example, CanvasScale 2 with a
        /// card scale of 1 gives 0.5, which halves mouse pixels in OnPointerDown.
        /// </summary>
        public void AdjustUIToScreenSize(ICanvasScreenManager canvasScreenManager)
        {
            _scaleFactor = 1.0f / canvasScreenManager.GoldenAspectRatio;
            _mainHolder.localScale = Vector3.one * _scaleFactor;
            _stickerAToBController.EndScale = _scaleFactor;
            _scaleFactor = 1.0f / canvasScreenManager.CanvasScale / _rectTransform.localScale.x;
        }

        private void Awake()
        {
            // Caches the card's anchor in the scaled screen space that OnPointerDown subtracts
            // from, together with the emission module that later steps toggle and tune.
            _anchorPointInScreenSpace = GetAnchorPosition();
            _emissionModul = _particalsFx.emission;
        }


        /// <summary>
        /// Returns every cell to value 1 (unscratched), clears each cell's sub-points and wipes the
        /// cover mask texture. It then stops the end particles and reopens input; _cellPoints must
        /// be non-null.
        /// </summary>
        public void Reset()
        {
            foreach (var item in _grid)
            {
                item.Value = 1f;
                item.Reset();
            }

            foreach (var cellPoint in _cellPoints)
            {
                cellPoint.Reset();
            }

            ResetAlphaProcess();

            _explodingDotsParticleSystem.Stop();
            _isPlaying = true;
        }

        /// <summary>
        /// Follows the pointer each frame while scratching: moves the particle and touch holders to
        /// the local mouse point and scratches along the path since the last frame.
        /// </summary>
        void Update()
        {
            if (_isActive)
            {
                Vector2 pointer;
                RectTransformUtility.ScreenPointToLocalPointInRectangle(_rectTransform,
                    new Vector2(Input.mousePosition.x, Input.mousePosition.y), _camera, out pointer);

                var anchoredPosition = pointer;

                _fxHolder.anchoredPosition = _touchImageHolder.anchoredPosition = anchoredPosition;

                // With no previous point, only the current position is tested and the scratch
                // pitch resets to 1.
                if (_lastPointer == Vector2.zero)
                {
                    UpdateGridState(_fxHolder.anchoredPosition);
                    if (_scratchToken != null && _scratchToken.VolumeControl != null)
                    {
                        _scratchToken.VolumeControl.Pitch = 1f;
                        _pitch = 0f;
                    }
                }
                else
                {
                    var mag = Vector2.Distance(_fxHolder.anchoredPosition, _lastPointer);
                    // Splits the movement into steps of one fifth of the finger radius, so a fast
                    // swipe cannot skip a cell. For example, a radius of 100 gives a step of 20; a
                    // 70-unit move gives ceil(3.5) = 4 samples at 25%, 50%, 75% and 100% of the
                    // path.
                    var sTep = Mathf.Max(1, Mathf.CeilToInt(mag / (_fingerRadius * 0.2f)));

                    // Speed is the movement measured in those steps. Below 0.3 the stored pitch
                    // drops to 0; otherwise the pitch is half the speed clamped to 0.9..1.3, so
                    // 3.5 gives 1.75, clamped to 1.3.
                    var spd = mag / (_fingerRadius * 0.2f);
                    if (spd < 0.3f)
                    {
                        if (_scratchToken != null && _scratchToken.VolumeControl != null)
                        {
                            _pitch = 0f;
                        }
                    }
                    else
                    {
                        _scratchToken.VolumeControl.Pitch = _pitch = Mathf.Clamp(spd / 2, 0.9f, 1.3f);
                    }

                    for (var i = 1; i <= sTep; i++)
                    {
                        var pointR = Vector2.Lerp(_lastPointer, _fxHolder.anchoredPosition, (float) i / sTep);
                        UpdateGridState(pointR);
                    }
                }
                _lastPointer = _fxHolder.anchoredPosition;
            }
        }

        /// <summary>
        /// Tests one sample point against every cell: it tracks the nearest cell, marks reachable
        /// cells as scratched, and updates progress and particle emission. _grid must be non-empty
        /// because the nearest-cell search starts at index 0.
        /// </summary>
        private void UpdateGridState(Vector2 anchoredPosition)
        {
            float value = 0;
            var minDist = float.MaxValue;
            StickerMinigameCellElement minCell = _grid[0];

            for (int i = 0; i < _grid.Count; i++)
            {
                var grid = _grid[i];
                var distance = Vector2.Distance(grid.Position, anchoredPosition);

                if (distance < minDist)
                {
                    minDist = distance;
                    minCell = grid;
                }

                // A cell counts only if its centre is within the finger radius, it is not already
                // scratched, and its sub-point model reports it scratched at this point; each cell
                // therefore plays the colour sound once.
                if (distance < _fingerRadius &&
                    !_cellPoints[i].IsScratched &&
                    _cellPoints[i].CheckIsScratched(anchoredPosition, _fingerRadius))
                {
                    grid.Value = 0;
                    grid.UpdateColor();
                    _sfxManager.Play("StickerBookScratchTileColor");
                }

                value += grid.Value;
                // The slider shows the scratched fraction: after the last cell, 9 cells with 6
                // still at value 1 give 1 - 6/9 ≈ 0.33.
                _slider.value = 1f - value / _grid.Count;
                // Emission follows the nearest cell's value, so particles stream at 1000 per
                // distance unit over unscratched cells and stop over cleared ones.
                _emissionModul.rateOverDistance = minCell.Value * 1000f;
            }
        }
        /// <summary>
        /// Ends a stroke: hides the touch image and stops the render camera, so nothing more is
        /// drawn into the mask. It silences the scratch sound, drops its token and checks for a
        /// win.
        /// </summary>
        public void OnPointerUp(PointerEventData data)
        {
            if (!_isPlaying)
                return;

            _isActive = false;
            _touchImage.gameObject.SetActive(false);
            _rtCamera.enabled = false;
            
            if (_scratchToken != null && _scratchToken.VolumeControl != null)
                _scratchToken.VolumeControl.Pitch = 0f;
            _pitch = 0f;
            _scratchToken = null;            

            CheckWin();
        }

        public void OnPointerDown(PointerEventData data)
        {
            if (!_isPlaying)
                return;

            if (!WasLuckyStickerSeen)
            {
                HideTutorialHand();
            }

            // Pointer position in scaled screen units relative to the card anchor; it also seeds
            // _lastPointer, so the first Update interpolates from the touch point.
            Vector2 screenRelativePointerPosition =
                new Vector2(Input.mousePosition.x, Input.mousePosition.y) * _scaleFactor;
            var localPosition = screenRelativePointerPosition - _anchorPointInScreenSpace;
            _touchImageHolder.anchoredPosition = localPosition;
            _fxHolder.anchoredPosition = _lastPointer = localPosition;
            UpdateScratchSound();

            _isActive = true;
            _touchImage.gameObject.SetActive(true);
            // Emission is by distance, so it stays off until the end of the frame; the holder's
            // jump to the new touch point is then not emitted as a trail.
            _emissionModul.enabled = false;
            // A random rotation gives each stroke's brush mark a different orientation in the
            // mask.
            _touchImageHolder.localEulerAngles = Vector3.forward * Random.Range(0, 360);
            _rtCamera.enabled = true;

            Action callBack = () => { _emissionModul.enabled = true; };
            StartCoroutine(callBack.WaitForEndOfFrame());
        }

        /// <summary>
        /// Starts the scratch sound only when there is no live token or volume control. The
        /// callback re-enters this method, so a new playback begins whenever the previous one has
        /// lost its control.
        /// </summary>
        private void UpdateScratchSound()
        {
            if (_scratchToken == null || _scratchToken.VolumeControl == null)
            {
                _scratchToken = _sfxManager.Play("StickerBookScratchSound", false, 0f, 0.4f, () => { UpdateScratchSound();});
                _scratchToken.VolumeControl.Pitch = _pitch;
            }
        }

        private Vector2 GetAnchorPosition()
        {
            var screenPos = _camera.WorldToScreenPoint(_rectTransform.position) * _scaleFactor;
            return new Vector2(screenPos.x, screenPos.y);
        }

        /// <summary>
        /// Creates the mask render texture once and shares it between the render camera and both
        /// cover images. Every call then clears it to black, which erases the marks of earlier
        /// strokes.
        /// </summary>
        private void ResetAlphaProcess()
        {
            if (_rtCamera.targetTexture == null)
            {
                _rtCamera.targetTexture = new RenderTexture(626, 1024, 0);
                _coverMaskImage.texture = _rtCamera.targetTexture;
                _coverShadowMaskImage.texture = _rtCamera.targetTexture;
            }

            RenderTexture.active = _rtCamera.targetTexture;
            GL.Clear(true, true, Color.black);
            RenderTexture.active = null;
        }

        /// <summary>
        /// Builds a fresh 3x3 grid inside the card, minus a 15-unit horizontal and 30-unit vertical
        /// margin. Gifts is read by counter = i*3 + j, so it needs at least 9 entries, filled
        /// column by column from the bottom.
        /// </summary>
        private void CreateGrid(LuckyStickerMiniGameAssets assets)
        {
            _grid = new List<StickerMinigameCellElement>();
            _cellPoints = new List<GridModel>();

            var width = _rectTransform.rect.width - 15f;
            var height = _rectTransform.rect.height - 30f;

            var localCellWidth = width / GRID_SIZE;
            var localCellHeight = height / GRID_SIZE;

            // Finger radius is the root mean square of the cell sides. A 315x450 card gives
            // 300x420, cells of 100x140 and a radius of sqrt((10000 + 19600) / 2) ≈ 121.7.
            _fingerRadius = Mathf.Sqrt((localCellWidth * localCellWidth + localCellHeight * localCellHeight) / 2);

            var halfWidth = width / 2;
            var halfHeight = height / 2;

            var counter = 0;
            var cellPrefab = Resources.Load<StickerMinigameCellElement>(CELL_ELEMENT_PATH);

            for (int i = 0; i < GRID_SIZE; i++)
            {
                for (int j = 0; j < GRID_SIZE; j++)
                {
                    var cell = Instantiate(cellPrefab);
                    cell.Type = _stickerMiniGame.Gifts[counter];

                    // Cell centres sit at half-cell offsets from the lower-left corner. With a
                    // width of 300, columns land at x = -100, 0 and 100.
                    var x = (i * localCellWidth) - halfWidth + (localCellWidth * 0.5f);
                    var y = (j * localCellHeight) - halfHeight + (localCellHeight * 0.5f);
                    var position = new Vector2(x, y);

                    _grid.Add(cell);
                    _grid[_grid.Count - 1].InitImage("Cell" + i + j, position, _gridHolder, localCellWidth, localCellHeight, assets.GetCellInfo(_stickerMiniGame.Gifts[counter].ToString()));
                    counter++;
                    _cellPoints.Add(CreateCellPoint(cell.GetComponent<RectTransform>().sizeDelta, position));
                }
            }
        }

        /// <summary>
        /// Splits one cell into 3x3 sub-cell centres, shifted by the cell's position into
        /// card-local space, for GridModel to test scratches against.
        /// </summary>
        private GridModel CreateCellPoint(Vector2 size, Vector2 position)
        {
            var width = size.x;
            var height = size.y;

            var localCellWidth = width / SMALL_GRID_SIZE;
            var localCellHeight = height / SMALL_GRID_SIZE;

            var halfWidth = width / 2;
            var halfHeight = height / 2;

            var points = new List<CellModel>(9);
            for (int i = 0; i < SMALL_GRID_SIZE; i++)
            {
                for (int j = 0; j < SMALL_GRID_SIZE; j++)
                {
                    var x = (i * localCellWidth) - halfWidth + (localCellWidth * 0.5f);
                    var y = (j * localCellHeight) - halfHeight + (localCellHeight * 0.5f);
                    var cellModel = new CellModel(new Vector2(x, y) + position);
                    points.Add(cellModel);
                }
            }

            return new GridModel(points);
        }


        /// <summary>
        /// Ends the game only when every cell's value is below 0.2. It then stops the sound, locks
        /// input and runs the reward sequence one step after another.
        /// </summary>
        private void CheckWin()
        {
            foreach (var cell in _grid)
            {
                if (cell.Value >= 0 + 0.2f)
                    return;
            }

            if (_scratchToken != null && _scratchToken.VolumeControl != null)
                _scratchToken.Stop();

            if (_stickerMiniGame.Prizes.IsNullOrEmpty())
                return;

            var prize = _stickerMiniGame.Prizes[0];
            _isPlaying = false;

            // The order is: cells fly to the card together with the finish callback, the winning
            // holder shows, 1 s wait, the holder hides, the reward effect plays, 2 s wait. Finally
            // fires the win callback and tears down even if a step rejects.
            Promise
                .Sequence(() => ShowMoveWinCells(prize.Type), _scratchWinningHolder.Show, () => DoDelay(1),
                    _scratchWinningHolder.Hide, () => ShowRewardFx(prize.Type), () => DoDelay(DELAY_BEFORE_HIDE))
                .Finally(() =>
                {
                    PerformShowReward();
                    ResetAndHide();
                });
        }


        /// <summary>
        /// Starts a fly animation for each cell of the prize type toward the card centre, fires the
        /// finish callback, and resolves when all of them resolve.
        /// </summary>
        private IPromise ShowMoveWinCells(GiftingValuablesType prizeType)
        {

            var promises = new List<IPromise>();
            foreach (var cell in _grid)
            {
                if (cell.Type == prizeType)
                    promises.Add(cell.ShowRewardAnim(_flyObjectHolder, _rectTransform.position));
            }

            _sfxManager.Play("StickerBookScratchFoldingCrystals");

            promises.Add(PerformMiniGameComplete(_stickerViewModel));

            return Promise.All(promises);
        }

        /// <summary>
        /// Spawns the gift particle at the card's x and y while keeping its own z, starts the
        /// conversion animation, and resolves at once without waiting for either.
        /// </summary>
        private IPromise ShowRewardFx(GiftingValuablesType prizeType)
        {
            var fx = Instantiate(_cashedAssets.GetCellInfo(prizeType.ToString()).GiftParticle, _flyObjectHolder, false);
            fx.transform.position = new Vector3(_rectTransform.position.x, _rectTransform.position.y, fx.transform.position.z);
            fx.gameObject.SetActive(true);
            _conversionAnimation.enabled = true;
            _conversionAnimation.Play(BLAST_ANIMATION_NAME);
            return Promise.Resolved();
        }

        public void ShowExplodingDots()
        {
            _sfxManager.Play("StickerBookScratchEndPoof");
            _explodingDotsParticleSystem.Play();
        }

        public void ShowCardScaling()
        {
            // Punches the card scale by 0.2 on x and 0.25 on y over 0.4 s, with 5 vibrations and
            // elasticity 1.
            _mainHolder.DOPunchScale(new Vector3(0.2f, 0.25f), 0.4f, 5, 1f);
        }

        /// <summary>
        /// Order matters: the animation is sampled back to frame 0 and Reset runs while the grid
        /// lists still exist. They are nulled only after the cell and fly objects are destroyed, so
        /// CreateGrid must run again before the next Reset.
        /// </summary>
        private void ResetAndHide()
        {
            _conversionAnimation.Stop(BLAST_ANIMATION_NAME);
            _conversionAnimation.GetClip(BLAST_ANIMATION_NAME).SampleAnimation(gameObject, 0f);

            _stickerMiniGame = null;
            _cashedAssets = null;

            Reset();

            CloseSticker();
            foreach (Transform transform in _flyObjectHolder.transform)
            {
                Destroy(transform.gameObject);
            }

            foreach (Transform transform in _gridHolder)
            {
                Destroy(transform.gameObject);
            }

            _grid = null;
            _cellPoints = null;
        }

        /// <summary>
        /// Uses one shared promise field, so delays must not overlap; the win sequence runs them
        /// one at a time. An inactive object cannot start a coroutine, so the promise resolves at
        /// once.
        /// </summary>
        private IPromise DoDelay(float time)
        {
            _waitPromise = new Promise();

            if (gameObject.activeSelf)
                StartCoroutine(WaitForSeconds(time));
            else
            {
                _waitPromise.Resolve();
            }

            return _waitPromise;
        }

        private IEnumerator WaitForSeconds(float time)
        {
            yield return new WaitForSeconds(time);
            _waitPromise.Resolve();
        }


        /// <summary>
        /// Reports the sticker id and the first prize type to the finish callback; _stickerMiniGame
        /// must still be set.
        /// </summary>
        private IPromise PerformMiniGameComplete(StickerViewModel viewModel)
        {
            _onMiniGameFinished(viewModel.Definition.StickerId, _stickerMiniGame.Prizes[0].Type);
            return Promise.Resolved();
        }

        private void PerformShowReward()
        {
            _onMiniGameWin();
        }

        private void ShowTutorialHand()
        {
            _tutorialHand.SetActive(true);
        }

        private void HideTutorialHand()
        {
            // Touching the card the first time persists the seen flag, so the hand does not appear
            // for later stickers.
            WasLuckyStickerSeen = true;
            _tutorialHand.SetActive(false);
        }

        /// <summary>
        /// Drops callbacks, the sound token, game data and grid lists when the component is
        /// destroyed.
        /// </summary>
        private void OnDestroy()
        {
            _onMiniGameFinished = null;
            _onMiniGameWin = null;
            _sfxManager = null;
            _scratchToken = null;
            _stickerMiniGame = null;
            _cashedAssets = null;
            _cellPoints = null;
            _grid = null;
            _waitPromise = null; 
        }
    }
}
