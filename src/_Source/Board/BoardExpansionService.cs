/*
 * Runs a board expansion as a five-step promise sequence, each step waiting on a signal or
 * callback from other systems. The steps are: hide the UI and reset the camera; play the
 * pre-expansion animation; rebuild the board from the new data; optionally move the player and
 * play the post-expansion animation; then restore the UI and announce completion. ExpandBoard
 * keeps the in-flight promise, so a repeat request for the same level shares it while a request
 * for another level is rejected. Step state lives in fields set before the sequence starts.
 */
using BoardKings.Board.Data;
using BoardKings.Board.Signals;
using BoardKings.GameCamera;
using BoardKings.GUI.MainPanel.Signals;
using BoardKings.Player;
using BoardKings.Player.Signals;
using RSG;

namespace BoardKings.Board
{
    public class BoardExpansionService : IBoardExpansionService
    {
        [Inject] public IGameCameraService GameCameraService { get; private set; }
        [Inject] public IPlayerModel PlayerModel { get; private set; }

        [Inject] public SetMainUIVisibilitySignal SetMainUIVisibilitySignal { get; private set; }
        [Inject] public PlayPreExpandAnimationSignal PlayPreExpandAnimationSignal { get; private set; }
        [Inject] public PlayPostExpandAnimationSignal PlayPostExpandAnimationSignal { get; private set; }
        [Inject] public BoardExpandAnimationsFinishedSignal BoardExpandAnimationsFinishedSignal { get; private set; }
        [Inject] public BoardDataLoadedSignal BoardDataLoadedSignal { get; private set; }
        [Inject] public KickOffInitializeBoardSignal KickOffInitializeBoardSignal { get; private set; }
        [Inject] public BoardCreationFinishedSignal BoardCreationFinished { get; private set; }
        [Inject] public PlayerHardMovedSignal PlayerHardMovedSignal { get; private set; }

        private BoardData _currentBoardExpansion;
        private Promise _expansionPromise;
        /// <summary>
        /// Target tile index for the player after the rebuild, or null to leave the player where
        /// they are.
        /// </summary>
        private int? _playerNewPosition;

        public IPromise ExpandBoard(BoardData newBoardData, int? playerNewPosition)
        {
            if (newBoardData == null)
            {
                // Null data means there is nothing to expand, so an already resolved promise is
                // returned.
                return Promise.Resolved();
            }

            if (_expansionPromise != null && _expansionPromise.CurState == PromiseState.Pending)
            {
                // While an expansion is pending, a call for the same Level gets the same promise;
                // any other level gets a promise rejected with a null exception.
                return _currentBoardExpansion.Level == newBoardData.Level ? _expansionPromise : Promise.Rejected(null);
            }

            _playerNewPosition = playerNewPosition;
            _currentBoardExpansion = newBoardData;

            // Promise.Sequence calls each step only after the previous step's promise resolves, so
            // a step that never resolves holds back the rest.
            _expansionPromise = Promise.Sequence(
                StartBoardExpansionProcess,
                StartBoardExpansionAnimation,
                OnFinishBoardPreExpansionAnimation,
                OnExtendedBoardCreationFinished,
                OnFinishBoardPostExpansionAnimation
            ) as Promise;

            return _expansionPromise;
        }

        private IPromise StartBoardExpansionProcess()
        {
            var promise = new Promise();

            SetMainUIVisibilitySignal.Dispatch(new SetMainUIVisibilitySignalContext(false, true, false));
            // The finish listener is added before the reset is dispatched, so a completion raised
            // during the dispatch still resolves the promise.
            GameCameraService.ResetCameraToDefaultFinished.AddOnce(promise.Resolve);
            GameCameraService.ResetCameraToDefaultPositionAndFOV.Dispatch();

            return promise;
        }

        private IPromise StartBoardExpansionAnimation()
        {
            var promise = new Promise();
            
            var tilesCount = _currentBoardExpansion.Tiles.Count;
            var layoutId = _currentBoardExpansion.LayoutId ?? tilesCount + "TilesSquare";
            
            PlayPreExpandAnimationSignal.Dispatch(tilesCount, promise.Resolve);

            return promise;
        }

        private IPromise OnFinishBoardPreExpansionAnimation()
        {
            var promise = new Promise();
            
            var completedExpansion = _currentBoardExpansion;
            
            // BoardCreationFinished is listened for before initialization is kicked off, and the
            // loaded-data signal marks this change as GridChanged.
            BoardCreationFinished.AddOnce(promise.Resolve);
            KickOffInitializeBoardSignal.Dispatch(completedExpansion);
            BoardDataLoadedSignal.Dispatch(completedExpansion, true, BoardInitializationType.GridChanged);

            return promise;
        }

        private IPromise OnExtendedBoardCreationFinished()
        {
            var promise = new Promise();
            
            if (_playerNewPosition != null)
            {
                // The index is narrowed to a byte, so values above 255 wrap; e.g. 260 becomes 4.
                PlayerModel.CurrentOnBoardIndex = (byte)_playerNewPosition.Value;
                PlayerHardMovedSignal.Dispatch();
            }
            
            PlayPostExpandAnimationSignal.Dispatch(promise.Resolve);
            GameCameraService.InitializeCamera.Dispatch();
            GameCameraService.ResetCameraToDefaultPositionImmediate.Dispatch();

            return promise;
        }

        private IPromise OnFinishBoardPostExpansionAnimation()
        {
            SetMainUIVisibilitySignal.Dispatch(new SetMainUIVisibilitySignalContext(true, true, true));
            BoardExpandAnimationsFinishedSignal.Dispatch();

            return Promise.Resolved();
        }
    }
}
