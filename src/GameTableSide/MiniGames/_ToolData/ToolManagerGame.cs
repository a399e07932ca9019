/*
 * Drives a tool-side play session on a layout: it rolls moves for the player, starts a mini-game
 * when a move lands on the right tile, and previews the Big Bertha coin effect. Start calls Init,
 * which wires the camera to the player, rebuilds the tile list and hands those tiles to the
 * player. Init also prepares the mini-game manager when mini-game play is enabled. A move goes
 * StartMove, then the player's callback OnMoveComplete, then either a mini-game whose
 * OnMiniGameComplete callback reopens the main button, or the button reopens at once. The main
 * button is closed while a move or mini-game runs and opened when control returns.
 */
using BoardKings.Effects;
using BoardKings.Layouts.Definitions;
using DG.Tweening;
using MiniGames;
using UnityEngine;

namespace BoardKings.Layouts.Tool {
    public class ToolManagerGame : MonoBehaviour {
        [SerializeField]
        private ToolManagerPlayer _player = null;
        [SerializeField]
        private ToolLayout _layout = null;
        [SerializeField]
        private ToolMainCameraManager _mainGameCameraManager = null;
        [SerializeField]
        private MiniGames.ToolInGameUISimulation _uiManager = null;
        [SerializeField]
        private MiniGames.ToolMiniGameManager _miniGameManager = null;
        [SerializeField]
        private bool _isPlayMiniGame = false;
        [SerializeField]
        private GameObject _bigBerthaPrefab = null;
        [SerializeField]
        private PassByCoinsManager _passByCoinManager;

        [SerializeField]
        private float popDelay = 0.5f;
        [SerializeField]
        private float tilesHighlightInTime = 0.1f;
        [SerializeField]
        private float tilesHighlightOutTime = 1f;
        [SerializeField]
        private float pickDelay = 1f;
        [SerializeField]
        private float outDelay = 0f;

        [SerializeField]
        private int rewardAmount = 0;

        private void Start() {
            Init();
        }

        /// <summary>
        /// The tile list must be refreshed before the player gets it, so the array handed over
        /// matches the current children of the tile container.
        /// </summary>
        private void Init() {
            _uiManager.MainButton.Open();
            _mainGameCameraManager.Init(_player);
            _layout.Connections.Tiles.Refresh();
            _player.Init(_layout.Connections.Tiles.Tiles.ToArray());

            if (!_isPlayMiniGame) { return; }
            ToolMiniGameDataHolder miniGameHolder = _layout.Connections.MiniGameHolder.MiniGame;

            // Falls back to a child search when the holder connection has no mini-game assigned;
            // if neither finds one, mini-game setup is skipped.
            if (miniGameHolder == null) {
                miniGameHolder = _layout.Connections.MiniGameHolder.transform.GetComponentInChildren<ToolMiniGameDataHolder>();
            }

            if (miniGameHolder != null) {
                MiniGameExportData exportsGameData = MiniGameConversionUtils.ToMiniGamesExportData(miniGameHolder.Data);
                MiniGameDataValues values = miniGameHolder.Data.Values;
                // The manager is initialised only when the exported data has a camera, so a holder
                // without one leaves the manager uninitialised.
                if (_miniGameManager != null && exportsGameData.Connections.Camera != null) {
                    this._miniGameManager.Init(exportsGameData, values, _mainGameCameraManager.GameCamera, _uiManager.MiniGameUIManager, null);
                }
            }
        }

        /// <summary>
        /// A mini-game starts only if every check passes: play is enabled, the manager and its
        /// camera exist, the activator is tile-based, the landed tile matches the trigger type, and
        /// either the target is not yet reached or the enemy is replayable.
        /// </summary>
        private bool CanStartMiniGame(TileType tileType) {
            if (!this._isPlayMiniGame) { return false; }
            if (this._miniGameManager == null || this._miniGameManager.Connections.Camera == null) { return false; }
            if (this._miniGameManager.Values.ActivatorsData.ActivatorType != TilesActivatorsType.Tile) { return false; }
            if (tileType != this._miniGameManager.Values.ActivatorsData.TileTriggerType) { return false; }
            if (this._miniGameManager.IsTargetReached && !this._miniGameManager.Values.TargetData.EnemyData.RePlayData.IsRePlayable) { return false; }
            return true;
        }

        public void StartMinigame() {
            _miniGameManager.StartMiniGame(OnMiniGameComplete);
        }

        public void OnMoveComplete(DefinitionTile tile) {
            bool isMiniGame = this.CanStartMiniGame(tile.Type);

            if (isMiniGame) {
                _miniGameManager.StartMiniGame(OnMiniGameComplete);
                _uiManager.MainButton.Close();
            }
            else {
                _uiManager.MainButton.Open();
            }
        }

        public void StartMove() {
            // Unity's integer Random.Range excludes the upper bound, so a roll is 2 to 11 steps.
            _player.Move(UnityEngine.Random.Range(2, 12), OnMoveComplete);
            _uiManager.MainButton.Close();
        }

        public void OnMiniGameComplete() {
            _uiManager.MainButton.Open();
        }

        /// <summary>
        /// Spawns the Big Bertha prefab at its anchor, shakes the camera, and plays a timed
        /// sequence. With the default delays it waits 0.5 s and shows coins on every tile, raises
        /// tile highlight 0 to 1 over 0.1 s, waits 1 s, collects the coins, waits 0 s, starts the
        /// exit animation, and fades the highlight 1 to 0 over 1 s. That is 2.6 s in all. The
        /// prefab is destroyed after the same fade time.
        /// </summary>
        public void PreviewBigBertha() {
            var bigBertha = Instantiate(_bigBerthaPrefab);
            bigBertha.transform.SetParent(_layout.Connections.Anchors.Anchors.BigBertha);
            bigBertha.transform.localPosition = Vector3.zero;

            _mainGameCameraManager.PlayBigBerthaShake();

            Sequence seq = DOTween.Sequence();

            seq.AppendInterval(popDelay);
            seq.AppendCallback(ShowCoins);

            seq.Append(
            DOTween.To(() => {
                return 0.0f;
            }, (val) => {
                foreach (var item in _layout.Connections.Tiles.Tiles) {
                    item.Controller.SetHeighlight(val);
                }
            }, 1, tilesHighlightInTime));

            seq.AppendInterval(pickDelay);
            seq.AppendCallback(PickCoins);
            seq.AppendInterval(outDelay);
            seq.AppendCallback(() => {
                bigBertha.GetComponent<Animator>().SetTrigger("BigBerthaOut");
                // The destroy delay equals the highlight fade time, so the object disappears as
                // the fade ends.
                Destroy(bigBertha, tilesHighlightOutTime);
            });
            seq.Append(
                DOTween.To(() => {
                    return 1.0f;
                }, (val) => {
                    foreach (var item in _layout.Connections.Tiles.Tiles) {
                        item.Controller.SetHeighlight(val);
                    }
                }, 0.0f, tilesHighlightOutTime));
            seq.SetAutoKill().Play();
        }

        /// <summary>
        /// Every tile gets a pass-by coin item worth rewardAmount, which is 0 unless set in the
        /// inspector.
        /// </summary>
        public void ShowCoins() {
            foreach (var item in _layout.Connections.Tiles.Tiles) {
                _passByCoinManager.InitPassByCoinItem(item, rewardAmount, null);
            }
        }

        public void PickCoins() {
            _passByCoinManager.CollectAll();
        }
    }
}
