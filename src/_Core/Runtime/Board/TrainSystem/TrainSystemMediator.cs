/*
 * Connects the train view to the train service's signals and runs the travel sequence. Track
 * positions are fractions passed to MoveTrain, and MID_TRACK is the station stop. A Front
 * departure runs from 0.5 to 0.75 before the looping scenery, and the matching arrival runs from
 * 0.25 to 0.5, so the train keeps heading the same way; Back mirrors this.
 * _currentSequenceDirection is written on departure and read when the loop ends. _trainLoop holds
 * the looping sound from departure until arrival.
 */
using BoardKings.Audio;
using BoardKings.Audio.PlaybackToken;
using BoardKings.Audio.SFX;
using BoardKings.Board;
using BoardKings.Board.Signals;
using BoardKings.Building;
using BoardKings.Dice.Signals;
using BoardKings.GameCamera;
using BoardKings.Logs;
using BoardKings.Themes;
using BoardKings.Themes.Data;
using BoardKings.Themes.Signals;
using MideRel.Logs;
using strange.extensions.mediation.impl;
using strange.extensions.promise.api;
using System;
using UnityEngine;

namespace BoardKings.TrainSystem
{
    public class TrainSystemMediator : Mediator
    {
        private const string LOGGER_PREFIX = "TrainSystem";

        /// <summary>
        /// Speed multiplier for the first entrance into the local station.
        /// </summary>
        private const float INITIAL_ENTRANCE_SPEED_FACTOR = 2.5f;
        /// <summary>
        /// MID_TRACK is where the train stops. The halves are the points where departures end and
        /// full arrivals begin, and the short values are closer start points for short arrivals.
        /// </summary>
        private const float MID_TRACK = 0.5f;
        private const float FRONT_TRACK_HALF = 0.75f;
        private const float REAR_TRACK_HALF = 0.25f;
        private const float REAR_TRACK_SHORT_LENGTH = 0.4f;
        private const float FRONT_TRACK_SHORT_LENGTH = 0.6f;
        private const float TRAIN_SOUND_FADE_OUT_DURATION = 0.4f;
        private const float TRAIN_SOUND_FADE_IN_DURATION = 0.4f;

        [Inject]
        public IBoardModel BoardModel { get; private set; }

        [Inject]
        public ISFXManager SFXManager { get; set; }

        [Inject]
        public BoardCreationFinishedSignal BoardCreationFinishedSignal { get; private set; }

        [Inject]
        public ITrainSystemService TrainSystemService { get; private set; }

        [Inject]
        public IGameCameraService GameCameraService { get; private set; }

        [Inject]
        public TrainSystemView MediatedTrainSystemView { get; private set; }

        [Inject]
        public DiceHideSignal DiceHideSignal { get; private set; }

        [Inject]
        public ApplyNewThemeSignal ApplyNewThemeSignal { get; private set; }

        [Inject]
        public IBKLoggingService BKLoggingService { get; private set; }

        [Inject]
        public IThemeAssetsLoader ThemeAssetsLoader { get; private set; }

        private IJellyLogger _logger;
        private TrainDirectionType _currentSequenceDirection;

        private IAudioPlaybackToken _trainLoop;

        /// <summary>
        /// Runs after injection, so BKLoggingService is set. The logger must exist before any
        /// handler below logs.
        /// </summary>
        [PostConstruct]
        public void Initialize()
        {
            _logger = BKLoggingService.GetLogger(LOGGER_PREFIX);
        }

        public override void OnRegister()
        {
            base.OnRegister();
            BoardCreationFinishedSignal.AddListener(OnBoardCreationFinished);
            TrainSystemService.EndTrainLoopSignal.AddListener(EndTrainLoop);
            TrainSystemService.FinallyDepartTrainFromLocalBoard.AddListener(FinallyDepartFromLocalBoard);
            TrainSystemService.TrainEnterLocalBoardStation.AddListener(InitiallyEnterLocalBoard);
            TrainSystemService.StartSequenceDepartToRemoteBoard.AddListener(LeaveFromLocalToRemoteBoard);
            TrainSystemService.StartSequenceDepartToLocalBoard.AddListener(LeaveFromRemoteToLocalBoard);
            // The service keeps a reference to the view's sign, and the sign starts hidden.
            TrainSystemService.TrainStationMinglePlayerSign = MediatedTrainSystemView.TrainStationMinglePlayerSign;
            TrainSystemService.TrainStationMinglePlayerSign.ShowHidePanel(false);
            TrainSystemService.CameraMovedToDefaultAfterPlayerUnloadSignal.AddListener(OnCameraMovedToDefaultAfterPlayerUnload);
            ApplyNewThemeSignal.AddListener(OnBoardSkinChanged);
            // Each listener added here has a matching removal in OnRemove.
            MediatedTrainSystemView.TrainSystemAnimating += OnTrainSystemAnimated;
        }

        public override void OnRemove()
        {
            base.OnRemove();
            BoardCreationFinishedSignal.RemoveListener(OnBoardCreationFinished);
            TrainSystemService.EndTrainLoopSignal.RemoveListener(EndTrainLoop);
            TrainSystemService.FinallyDepartTrainFromLocalBoard.RemoveListener(FinallyDepartFromLocalBoard);
            TrainSystemService.TrainEnterLocalBoardStation.RemoveListener(InitiallyEnterLocalBoard);
            TrainSystemService.StartSequenceDepartToRemoteBoard.RemoveListener(LeaveFromLocalToRemoteBoard);
            TrainSystemService.StartSequenceDepartToLocalBoard.RemoveListener(LeaveFromRemoteToLocalBoard);
            TrainSystemService.CameraMovedToDefaultAfterPlayerUnloadSignal.RemoveListener(OnCameraMovedToDefaultAfterPlayerUnload);
            ApplyNewThemeSignal.RemoveListener(OnBoardSkinChanged);
            MediatedTrainSystemView.TrainSystemAnimating -= OnTrainSystemAnimated;
        }

        private void OnCameraMovedToDefaultAfterPlayerUnload()
        {
            MediatedTrainSystemView.HideScenary();
        }

        /// <summary>
        /// Stores the data before dispatching, so listeners reading LastMovementData see this same
        /// data.
        /// </summary>
        private void OnTrainSystemAnimated(TrainMovementData movementData)
        {
            TrainSystemService.LastMovementData = movementData;
            TrainSystemService.TrainSystemAnimatingSignal.Dispatch(movementData);
        }

        /// <summary>
        /// The view changes theme only once the skin data promise resolves.
        /// </summary>
        private void OnBoardSkinChanged(RSG.IPromise<IBoardSkinData> skinDataPromise)
        {
            skinDataPromise.Then(delegate (IBoardSkinData skinData)
            {
                MediatedTrainSystemView.ChangeTheme(skinData);
            });
        }

        /// <summary>
        /// Outbound trips depart Back with camera shake off, and FinallyDepartFromLocalBoard turns
        /// the shake back on.
        /// </summary>
        private void LeaveFromLocalToRemoteBoard()
        {
            FadeInTrainLoopSound();
            GameCameraService.SetCameraShakeEnabled.Dispatch(false);
            _logger.Log("Departing from local to remote board", LogLevelType.Log);
            DepartFromStationToLoop(TrainDirectionType.Back);
        }

        private void LeaveFromRemoteToLocalBoard()
        {
            SFXManager.Play("StepOnTrainStation", false);
            FadeInTrainLoopSound();
            _logger.Log("Departing from remote to local board", LogLevelType.Log);
            DepartFromStationToLoop(TrainDirectionType.Front);
        }

        /// <summary>
        /// Only one loop sound is kept. A second call logs an error and keeps the existing token.
        /// </summary>
        public void FadeInTrainLoopSound()
        {
            if(_trainLoop != null)
            {
                _logger.Log("Already playing train loop", LogLevelType.Error);
                return;
            }

            this._trainLoop = SFXManager.Play("TrainLoop", true);
            this._trainLoop.VolumeControl.FadeIn(TRAIN_SOUND_FADE_IN_DURATION);
        }

        /// <summary>
        /// Stop runs as the fade-out's completion. The field is cleared at once, so a new fade-in
        /// can start while the old sound is still fading.
        /// </summary>
        public void FadeOutAndStopTrainLoopSound()
        {
            if (_trainLoop == null)
            {
                return;
            }

            this._trainLoop.VolumeControl.FadeOut(TRAIN_SOUND_FADE_OUT_DURATION, _trainLoop.Stop);
            this._trainLoop = null;
        }

        /// <summary>
        /// Realigns the station for every new board. On another player's board, when not riding the
        /// train, the track is set up instantly with the train idle at MID_TRACK. The dice are
        /// hidden in both cases.
        /// </summary>
        private void OnBoardCreationFinished()
        {
            AlignStationToCurrentBoard();
            if (!TrainSystemService.IsOnTrain && !BoardModel.IsOwnBoard)
            {
                MediatedTrainSystemView.Setup();
                MediatedTrainSystemView.PlaceTrainInstantlyAt(MID_TRACK);
                MediatedTrainSystemView.FireTrainSystemAnimatedEvent(TrainModeType.Idle);
                MediatedTrainSystemView.SetTrainVisible(true);
            }
            DiceHideSignal.Dispatch();
        }

        private void AlignStationToCurrentBoard()
        {
            Vector3 currentTrainStationWorldPosition = GetTrainStationBuildingWorldPosition();
            // x is the board position's x plus the half-width of its bounds, y is zero, and z
            // comes from the airport marker. Example: board x 10, extents.x 4 and marker z 3 give
            // (14, 0, 3).
            Vector3 newTrainStationWorldPosition = new Vector3(BoardModel.BoardWorldPosition.x + BoardModel.CurrentBoardModelBounds.extents.x, 0, currentTrainStationWorldPosition.z);
            MediatedTrainSystemView.TrainStationMinglePlayerSign.PlaceForTrainStation(newTrainStationWorldPosition);
            MediatedTrainSystemView.SetTrackCenterAt(newTrainStationWorldPosition);
        }

        private Vector3 GetTrainStationBuildingWorldPosition()
        {
            // The marker of the first Airport building serves as the station location.
            BuildingTileData builingModel = BoardModel.GetFirstBuilding(BuildingType.Airport);
            return builingModel.MarkerPosition;
        }

        private void InitiallyEnterLocalBoard()
        {
            SFXManager.Play("StepOnTrainStation", false);
            _logger.Log("Entring local board for travel", LogLevelType.Log);
            // The train entrance starts only after the track setup animation's promise resolves.
            AnimateTrackApperanceIn().Then(AnimateTrainEntranceToStation);
        }

        private IPromise AnimateTrackApperanceIn()
        {
            return MediatedTrainSystemView.SetupAnimated();
        }

        private void AnimateTrainEntranceToStation()
        {
            // A short Back arrival without scenery: the train moves from 0.6 to 0.5 at 2.5 times
            // speed.
            TrainArriveToStation(TrainDirectionType.Back, TrainMoveType.Deccelerate, INITIAL_ENTRANCE_SPEED_FACTOR, true, false);
        }

        private void FinallyDepartFromLocalBoard()
        {
            GameCameraService.SetCameraShakeEnabled.Dispatch(true);
            _logger.Log("Finally leaving local board", LogLevelType.Log);
            // When the move ends, OnTrainFinalExit runs the view's animated cleanup.
            DepartFromStation(TrainDirectionType.Front, TrainMoveType.Accelerate, OnTrainFinalExit);
        }

        private void OnTrainFinalExit()
        {
            _logger.Log("Train cleanup", LogLevelType.Log);
            MediatedTrainSystemView.CleanUpAnimated();
        }

        /// <summary>
        /// Departure that ends in the looping scenery, which lasts until EndTrainLoopSignal fires.
        /// </summary>
        private void DepartFromStationToLoop(TrainDirectionType direction)
        {
            DepartFromStation(direction, TrainMoveType.AccelerateDecellerate, EnterTrainLoop);
        }

        /// <summary>
        /// Accelerates out, then dispatches the midway signal and brings the train back into the
        /// station in the same direction, with scenery.
        /// </summary>
        private void DepartFromStationToStation(TrainDirectionType direction)
        {
            Action onDepartemptEnd = delegate
            {
                TrainSystemService.TrainReachedMidWayBackToLocalBoard.Dispatch();
                TrainArriveToStation(direction, TrainMoveType.Deccelerate, 1f, false, true);
            };
            DepartFromStation(direction, TrainMoveType.Accelerate, onDepartemptEnd);
        }

        /// <summary>
        /// Dispatches the departed signal and stores the direction before moving; an unknown
        /// direction throws after both. The move runs from MID_TRACK to the half in the travel
        /// direction, with scenery.
        /// </summary>
        private void DepartFromStation(TrainDirectionType direction, TrainMoveType trainMoveType, Action onEnd)
        {
            _logger.Log("Departing from station in direction " + direction, LogLevelType.Log);
            TrainSystemService.TrainDepartedFromStationSignal.Dispatch();
            _currentSequenceDirection = direction;
            float targetDestination = 0;
            switch (direction)
            {
                case TrainDirectionType.Front:
                    targetDestination = FRONT_TRACK_HALF;
                    break;
                case TrainDirectionType.Back:
                    targetDestination = REAR_TRACK_HALF;
                    break;
                default:
                    throw new Exception("Unknown direction " + direction);
            }

            MediatedTrainSystemView.MoveTrain(MID_TRACK, targetDestination, trainMoveType, true, true).Then(onEnd);
        }

        private void EnterTrainLoop()
        {
            _logger.Log("Entring train loop", LogLevelType.Log);
            // Uses the direction stored at departure, so the loop continues that travel direction.
            MediatedTrainSystemView.LoopTrain(_currentSequenceDirection);
            TrainSystemService.TrainLoopStartedSignal.Dispatch();
        }

        private void EndStationToStationMove()
        {
            _logger.Log("Ending train loop", LogLevelType.Log);
            TrainArriveToStation(_currentSequenceDirection, TrainMoveType.Deccelerate, 1);
        }

        /// <summary>
        /// Dispatches the loop-ended signal, then makes a full-length arrival. Example: after a
        /// Back departure, the train runs from 0.75 to 0.5.
        /// </summary>
        private void EndTrainLoop()
        {
            _logger.Log("Ending train loop", LogLevelType.Log);
            TrainSystemService.TrainLoopEndedSignal.Dispatch();
            TrainArriveToStation(_currentSequenceDirection, TrainMoveType.AccelerateDecellerate, 1, false, true);
        }

        /// <summary>
        /// Arrivals start on the side opposite the travel direction and end at MID_TRACK. Front
        /// starts at 0.25, or 0.4 for a short ride; Back starts at 0.75, or 0.6.
        /// </summary>
        private void TrainArriveToStation(TrainDirectionType direction, TrainMoveType trainMoveType, float speedFactor = 1, bool shortRide = false, bool useScenary = true)
        {
            float targetDestination = 0;

            switch (direction)
            {
                case TrainDirectionType.Front:
                    targetDestination = shortRide ? REAR_TRACK_SHORT_LENGTH : REAR_TRACK_HALF;
                    break;
                case TrainDirectionType.Back:
                    targetDestination = shortRide ? FRONT_TRACK_SHORT_LENGTH : FRONT_TRACK_HALF;
                    break;
                default:
                    throw new Exception("Unknown direction " + _currentSequenceDirection);
            }

            float speedMulFactor = speedFactor;
            MediatedTrainSystemView.MoveTrain(targetDestination, MID_TRACK, trainMoveType, useScenary, false, speedMulFactor).Then(OnTrainArrivedToStation);
        }

        private void OnTrainArrivedToStation()
        {
            // The loop sound fades out before listeners learn of the arrival.
            FadeOutAndStopTrainLoopSound();
            TrainSystemService.TrainArrivedToStationSignal.Dispatch();
        }
    }
}
