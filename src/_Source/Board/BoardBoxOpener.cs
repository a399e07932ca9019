/*
 * Stages the board behind an animated layout box and later opens it. SetupBox or SetUpTutorialBox
 * first hides the board model and all path and building tiles, then instantiates the box, and
 * SkinBox can recolour a non-tutorial box. OpenBoard fires the box's Open animation. Entering that
 * state dims the music and plays the opening sound. Leaving it destroys the box and tweens the
 * board shader's transition value from 0 to 1, then shows tiles and buildings before the returned
 * promise resolves. Initialize must be called before any of this, because every collaborator is
 * passed in there.
 */
using System;
using BoardKings.Audio.Music;
using BoardKings.Audio.SFX;
using BoardKings.GameCamera;
using BoardKings.Logs;
using BoardKings.Services;
using BoardKings.Themes.Data;
using BoardKings.Types;
using BoardKings.Utils.Animation;
using BoardKings.Utils.DelayDispatch;
using DG.Tweening;
using MideRel.Logs;
using RSG;
using UnityEngine;

namespace BoardKings.Board
{
    public class BoardBoxOpener : MonoBehaviour
    {
        private const float TILES_SHOW_INTERVAL = 0.05f;
        private const float BUILDINGS_SHOW_INTERVAL = 0.2f;
        private const float VISH_DURATION = 1;
        private const float BOX_OPEN_SOUND_DELAY = 1.05f;
        private const float MUSIC_VOLUME_DIM_FACTOR = 0.33f;
        private const float MUSIC_VOLUME_FADE_OUT_TIME = 0.2f;

        private const string NO_RENDERER_ERROR = "Did not find Renderer on Board";
        /// <summary>
        /// Hash used both to fire the Open trigger and to look up the enter and exit promises of
        /// the Open state.
        /// </summary>
        private static readonly int OpenHash = Animator.StringToHash("Open");
        /// <summary>
        /// Shader property names passed as strings to the board material.
        /// </summary>
        private static readonly string TransitionTextureHash = "_MaskTransition";
        private static readonly string TransitionValueHash = "_Transition";

        [SerializeField] private Transform _boardBoxParent;
        [SerializeField] private LayoutBox _layoutBoxPrefab;
        [SerializeField] private TutorialBoxView _tutorialLayoutBoxPrefab;
        [SerializeField] private GameObject _boardModel;

        [SerializeField] private Texture _transitionTexture;

        /// <summary>
        /// The live box instance; it is non-null only between a setup call and the end of the
        /// opening animation.
        /// </summary>
        private ILayoutBox _layoutBox;

        private IGameCameraService _gameCameraService;
        private IPathTileController _tilesController;
        private IBuildingTileController _buildingsController;
        private IDelayedDispatcher _delayedDispatcher;
        private IJellyLogger _logger;
        private IBKEventService _bkEventService;

        /// <summary>
        /// Marks the current box as the tutorial variant so SkinBox leaves it alone; it is cleared
        /// when the box is destroyed.
        /// </summary>
        private bool _isTutorialBox;
        private ISFXManager _sfxManager;
        private IMusicManager _musicManager;

        public void Initialize(IJellyLogger logger, IGameCameraService gameCameraService, IPathTileController tilesController, IBuildingTileController buildingsController, IDelayedDispatcher delayedDispatcher, IBKEventService bkEventService,
            ISFXManager sfxManager, IMusicManager musicManager)
        {
            _logger = logger;
            _gameCameraService = gameCameraService;
            _tilesController = tilesController;
            _buildingsController = buildingsController;
            _delayedDispatcher = delayedDispatcher;
            _bkEventService = bkEventService;
            _sfxManager = sfxManager;
            _musicManager = musicManager;
        }

        public void SetUpTutorialBox()
        {
            ReadyBoard();

            _layoutBox = Instantiate(_tutorialLayoutBoxPrefab, _boardBoxParent);
            _isTutorialBox = true;
        }

        public void SetupBox(Sprite themeLogo, string layoutName)
        {
            ReadyBoard();

            _layoutBox = Instantiate(_layoutBoxPrefab, _boardBoxParent);

            // The label may be absent on the box; the layout name is shown upper-cased, e.g.
            // "castle" becomes "CASTLE".
            if (_layoutBox.LayoutLabel != null && layoutName != null)
            {
                _layoutBox.LayoutLabel.text = layoutName.ToUpper();
            }

            _layoutBox.Logo.sprite = themeLogo;
        }


        public void SkinBox(IBoardSkinData skinData)
        {
            // Skinning is skipped before any box exists, for the tutorial box, or when no skin
            // data is given.
            if (_layoutBox == null || _isTutorialBox || skinData == null)
            {
                return;
            }

            foreach (var unlitThemeRenderer in _layoutBox.UnlitThemeRenderers)
            {
                unlitThemeRenderer.material = skinData.ColorMapUnlit;
            }

            if (skinData.LayoutNameColor != null && _layoutBox.LayoutLabel != null)
            {
                _layoutBox.LayoutLabel.color = skinData.LayoutNameColor.Color;
            }

            if (skinData.LayoutOutlineColor != null && _layoutBox.LayoutOutline != null)
            {
                _layoutBox.LayoutOutline.effectColor = skinData.LayoutOutlineColor.Color;
            }
        }

        public IPromise OpenBoard(Renderer boardRenderer)
        {
            var openPromise = new Promise();

            // A setup call must come first, since _layoutBox must exist. The enter and exit
            // callbacks are attached before the trigger is set, so they are in place when the Open
            // state is entered.
            var basicOpenState = _layoutBox.Animator.GetBehaviour<BasicClosedAnimationState>();
            basicOpenState.GetEnterPromise(OpenHash).Then(() => { PreBoxOpenAnimation(); });
            basicOpenState.GetExitPromise(OpenHash).Then(() => { PostBoxOpenAnimation(boardRenderer, openPromise); });

            _layoutBox.Animator.SetTrigger(OpenHash);

            return openPromise;
        }

        private void PreBoxOpenAnimation()
        {
            // Runs BOX_OPEN_SOUND_DELAY (1.05 s) after the Open state is entered. The volume
            // before dimming is captured so the sound's completion callback can restore it. For
            // example, 0.9 dims to 0.297 over 0.2 s and returns to 0.9 over 0.1 s once the
            // sequence ends.
            _delayedDispatcher.Dispatch(() =>
            {
                var currentMusicVolume = _musicManager.Channel.AbsoluteVolume;
                var targetMusicVolume = currentMusicVolume * MUSIC_VOLUME_DIM_FACTOR;
                _musicManager.ChangeMusicVolume(MUSIC_VOLUME_FADE_OUT_TIME, targetMusicVolume);
                
                _sfxManager.Play("BoradOpenSequence", false, () =>
                {
                    _musicManager.ChangeMusicVolume(MUSIC_VOLUME_FADE_OUT_TIME / 2, currentMusicVolume);
                });
            }, BOX_OPEN_SOUND_DELAY);
        }

        private void ReadyBoard()
        {
            _boardModel.SetActive(false);
            _tilesController.HideAllTiles();
            _buildingsController.HideAllTiles();
        }

        private void PostBoxOpenAnimation(Renderer boardRenderer, Promise openPromise)
        {
            // Box state is cleared before the board reappears. Later SkinBox calls then see no
            // box, and a new setup is required before another OpenBoard.
            Destroy(_layoutBox.GameObject);
            _layoutBox = null;
            _isTutorialBox = false;
            _boardModel.SetActive(true);

            // Without a renderer the transition is skipped but the sequence continues, so the open
            // promise still resolves.
            if (boardRenderer == null)
            {
                _logger.Log(NO_RENDERER_ERROR, LogLevelType.Error);
                PostBoardVishAniation(openPromise);
                return;
            }

            // The transition value starts at 0 and DOTween drives it to 1 over VISH_DURATION (1
            // s), after which the tiles are revealed.
            boardRenderer.material.SetTexture(TransitionTextureHash, _transitionTexture);
            boardRenderer.material.SetFloat(TransitionValueHash, 0f);
            DOTween.To(() => 0f, x => boardRenderer.material.SetFloat(TransitionValueHash, x), 1f, VISH_DURATION).OnComplete(() => { PostBoardVishAniation(openPromise); });
        }

        private void PostBoardVishAniation(Promise openPromise)
        {
            _bkEventService.PublishEvent(BKEventType.BoardUnboxed);

            // Both delays start together, so path tiles appear after 0.05 s and buildings start
            // after 0.2 s. The open promise resolves only once the buildings' own show promise
            // resolves.
            _delayedDispatcher.DelayedPromise(TILES_SHOW_INTERVAL).Then(() => { _tilesController.ShowAllTiles(); });
            _delayedDispatcher.DelayedPromise(BUILDINGS_SHOW_INTERVAL).Then(() =>
            {
                _buildingsController.ShowAllTiles().Then(() =>
                {
                    openPromise.Resolve();
                });
            });
        }
    }
}
