/*
 * The platformer test scene's own UI forwards jump and attack clicks to the scene controller. It
 * shows the tile position and the boss health read from the controller's view model. Initialize
 * must run first, because every other method reads _controller. ShowPrize opens the milestone
 * panel and returns a promise that resolves when the close button is clicked.
 */
using BoardKings.MissonQuest;
using RSG;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.Platformer.TaskHandlers
{
    // The platformer test scene's own UI: the world's picture, the position and boss counters,
    // jump and attack buttons, and the prize of a reached milestone
    public class ToolsPlatformerMockUI : MonoBehaviour
    {
        private const string TILE_COUNTER_FORMAT = "Tile : {0} / {1}";
        private const string HEALTH_FORMAT = "Health : {0} / {1}";
        private const string PRIZE_FORMAT = "Milestone {0} reached";

        [SerializeField] private RawImage _world;
        [SerializeField] private Text _tileCounter;
        [SerializeField] private Text _healthCounter;
        [SerializeField] private Button _jumpButton;
        [SerializeField] private int _jumpSteps = 1;
        [SerializeField] private Button _attackButton;
        [SerializeField] private WheelSlotType _attackSlot = WheelSlotType.WoodenBall;
        [SerializeField] private GameObject _prizePanel;
        [SerializeField] private Text _prizeText;
        [SerializeField] private Button _prizeCloseButton;

        private PlatfomerSceneController _controller;
        private Promise _prizePromise;

        public void Initialize(PlatfomerSceneController controller, RenderTexture worldTexture, PlatformerBundle bundle)
        {
            _controller = controller;
            _world.texture = worldTexture;
            // Jump steps and attack slot are read at click time, so changing them in the inspector
            // during play takes effect on the next click.
            _jumpButton.onClick.AddListener(() => _controller.PressedJump(_jumpSteps));
            _attackButton.onClick.AddListener(() => _controller.PressedAttack(_attackSlot));
            _prizeCloseButton.onClick.AddListener(ClosePrize);
            _prizePanel.SetActive(false);

            UpdateCurrentPosition(controller.ViewModel.CurrentTilePosition);
            UpdateDamageCounter();
        }

        public void UpdateCurrentPosition(int tile)
        {
            _tileCounter.text = string.Format(TILE_COUNTER_FORMAT, tile, _controller.ViewModel.AmountOfTiles);
        }

        public void UpdateDamageCounter()
        {
            var viewModel = _controller.ViewModel;
            // Boss health is clamped at zero for display, so -15 of 100 shows "Health : 0 / 100".
            _healthCounter.text = string.Format(HEALTH_FORMAT, Mathf.Max(viewModel.BossCurrentHP, 0), viewModel.BossMaxHP);
        }

        public IPromise ShowPrize(int milestoneId)
        {
            // A new call replaces the pending promise, so only the latest promise is resolved when
            // the panel closes.
            _prizePromise = new Promise();
            // Milestone ids are zero-based and shown one-based, so id 0 reads "Milestone 1
            // reached".
            _prizeText.text = string.Format(PRIZE_FORMAT, milestoneId + 1);
            _prizePanel.SetActive(true);
            return _prizePromise;
        }

        private void ClosePrize()
        {
            _prizePanel.SetActive(false);
            // The field is cleared before resolving, so a handler that calls ShowPrize again
            // inside Resolve keeps its new promise. A close click with nothing pending just hides
            // the panel.
            var promise = _prizePromise;
            _prizePromise = null;
            if (promise != null)
            {
                promise.Resolve();
            }
        }
    }
}
