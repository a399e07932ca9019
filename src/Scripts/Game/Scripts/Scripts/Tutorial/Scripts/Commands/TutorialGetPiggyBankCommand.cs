/*
 * Runs the tutorial step that reveals the piggy bank building once the player rolls. Two tokened
 * actions run side by side. One finalizes its token after the player's next move. The other is
 * started at a delay of 2 after the move begins and finalizes when the camera has zoomed to the
 * piggy bank. The FinishedTokenedActions override then plays the currency effects, reports
 * analytics, and schedules the building reveal and camera reset on the delayed dispatcher. Without
 * the NoCash flag the step releases right there. With it, release waits until the camera reset has
 * animated the board's pass-by bonuses.
 */
using BoardKings.Analytics.Events;
using BoardKings.Audio.SFX;
using BoardKings.Board;
using BoardKings.Building;
using BoardKings.Building.Signals;
using BoardKings.Economy;
using BoardKings.Game.DisplayManager;
using BoardKings.Game.FeatureFlags;
using BoardKings.GUI.MainPanel;
using BoardKings.LoginSettings;
using BoardKings.Path.Data;
using BoardKings.Tutorial.Effects;
using BoardKings.Utils.DelayDispatch;
using System;
using System.Collections.Generic;

namespace BoardKings.Tutorial.Commands
{
    public class TutorialGetPiggyBankCommand : BaseWaitForThrowsTutorialCommand, IDisplayBorrower
    {
        /// <summary>
        /// Delays passed to IDelayedDispatcher.Dispatch. The building appears 0.5 after the tokened
        /// actions finish (0.8 with NoCash), and the camera resets 2.3 after the reveal, so at 2.8
        /// or 3.1 in total.
        /// </summary>
        private const float DELAY_BEFORE_PIGGY_BANK_APPEAR = 0.5f;
        private const float DELAY_BEFORE_NO_CASH_PIGGY_BANK_APPEAR = 0.8f;
        private const float DELAY_BEFORE_STARS_EFFECT = 1.55f;
        private const float DELAY_BEFORE_CAMERA_RESET = 2.3f;
        private const float DELAY_BEFORE_CAMERA_ZOOM = 2f;
        private const byte NA = 0;

        [Inject]
        public IDisplayManager DisplayManager { get; private set; }
        [Inject]
        public IBoardModel BoardModel { get; private set; }
        [Inject]
        public IDelayedDispatcher DelayedDispatcher { get; private set; }
        [Inject]
        public IFeatureFlagsModel FeatureFlagsModel { get; private set; }
        [Inject]
        public ISFXManager SFXManager { get; private set; }
        [Inject]
        public ILoginSettingsModel LoginSettingsModel { get; private set; }
        [Inject]
        public BuildingDataChangedSignal BuildingDataChangedSignal { get; private set; }

        protected override void InternalExecute()
        {
            // Paired with Release in EndStep; the command stays alive through the delayed steps
            // that follow.
            Retain();
            WaitForStartMove(OnMoveStarted, true);
            StartTokenedAction(WaitForPlayerMoves);
        }

        private void OnMoveStarted()
        {
            // The zoom's token is only created when this delay of 2 after the move start elapses,
            // not when the command begins.
            DelayedDispatcher.Dispatch(() =>
            {
                StartTokenedAction(ZoomToPiggyBank);
            }, DELAY_BEFORE_CAMERA_ZOOM);
        }

        private void WaitForPlayerMoves(string moveToken)
        {
            WaitForMoves(1, () =>
            {
                FinalizeWithToken(moveToken);
            }, true);
        }

        private void ZoomToPiggyBank(string zoomToken)
        {
            // The callback closes over this action's own token, so finishing the camera move
            // finalizes the zoom action and not the move action.
            Action finalizeCallback = () =>
            {
                FinalizeWithToken(zoomToken);
            };
            DisplayManager.UseDisplayer<ITutorialEffectsManagerDisplayer>(this, displayer =>
            {
                // The NoCash flag selects a different camera framing for the piggy bank.
                CameraDirectionData cameraDirectionData = FeatureFlagsModel.NoCash ? displayer.NoCashPiggyBankCameraDirectionData : displayer.PiggyBankCameraDirectionData;
                StartMoveCamera(cameraDirectionData, false, finalizeCallback);
            });
        }

        protected override void FinishedTokenedActions()
        {
            base.FinishedTokenedActions();
            ShowCarrotsCurrency();
            ShowCarrotsAnimation();
            ReportPiggyAnalytics();
            // With NoCash off, the building appears 0.5 after this point and EndStep runs just
            // below, so the delayed reveal and camera reset still run after Release. With NoCash
            // on, EndStep is reached from ResetCamera instead.
            float delay = FeatureFlagsModel.NoCash ? DELAY_BEFORE_NO_CASH_PIGGY_BANK_APPEAR : DELAY_BEFORE_PIGGY_BANK_APPEAR;
            DelayedDispatcher.Dispatch(ShowPiggyBankBuilding, delay);
            ChangeMainButtonVisibility(false);
            if (FeatureFlagsModel.NoCash == false)
            {
                EndStep();
            }
        }

        private void ReportPiggyAnalytics()
        {
            // Describes the piggy bank as a level-1 building for both analytics events; NA (0)
            // fills the two leading byte arguments of the upgrade event.
            BuildingData piggyBankData = new BuildingData { Level = 1, Type = BuildingType.PiggyBank };
            BKAnalyticsEventUpgradeBuilding upgradeBuildingEvent = new BKAnalyticsEventUpgradeBuilding(NA, NA, piggyBankData);
            ReportToAnalytics(upgradeBuildingEvent);

            BKAnalyticsEventLevelUp buildingLevelUpEvent = new BKAnalyticsEventLevelUp(piggyBankData.Type);
            ReportToAnalytics(buildingLevelUpEvent);
        }

        private void ShowPiggyBankBuilding()
        {
            // Sets the model's first piggy bank tile to level 1, then dispatches
            // BuildingDataChangedSignal so listeners redraw it. The camera reset is chained from
            // here, so its 2.3 delay counts from the reveal.
            BuildingTileData piggyBankTile = BoardModel.GetFirstBuilding(BuildingType.PiggyBank);
            piggyBankTile.BuildingData.Level = 1;
            SFXManager.Play("DependencyUpgrade", false);
            BuildingDataChangedSignal.Dispatch();
            DelayedDispatcher.Dispatch(ResetCamera, DELAY_BEFORE_CAMERA_RESET);
        }

        private void ResetCamera()
        {
            ReturnCameraToDefault();
            // Only the NoCash path ends the step here, once the board visuals have finished
            // animating toward the piggy bank tile.
            if (FeatureFlagsModel.NoCash)
            {
                ShowBoardVisuals(true, EndStep);
            }
        }

        private void ShowCarrotsAnimation()
        {
            DisplayManager.UseDisplayer<ITutorialEffectsManagerDisplayer>(this, displayer =>
            {
                // The stars effect is delayed by 1.55, while the money flight starts at once;
                // NoCash picks the cash effect over the carrots one.
                DelayedDispatcher.Dispatch(() =>
                {
                    displayer.ShowPiggyRisingStarsEffect();
                }, DELAY_BEFORE_STARS_EFFECT);
                if (FeatureFlagsModel.NoCash)
                {
                    displayer.ShowCashToPiggyBankEffect();
                }
                else
                {
                    displayer.ShowCarrotsToPiggyBankEffect();
                }
            });
        }

        private void ShowCarrotsCurrency()
        {
            DisplayManager.UseDisplayer<IMainPanelDisplayer>(this, displayer =>
            {
                displayer.ShowHideCurrencyDisplay(CurrencyDisplayType.Carrots, true);
            });
        }

        private void ShowBoardVisuals(bool animate, Action onEnd = null)
        {
            DisplayManager.UseDisplayer<IBoardDisplayer>(this, displayer =>
            {
                // The bonus list is rebuilt on each call from the current board and login
                // settings.
                List<BKResource> dataToUse = GetPassbyResources();
                displayer.AnimateBuildingsToLandOnTile(TutorialConsts.PIGGY_BANK_INDEX, dataToUse, animate, onEnd);
            });
        }

        private List<BKResource> GetPassbyResources()
        {
            List<BKResource> dataToUse = new List<BKResource>();
            // Produces one bonus per path tile in tile order, so list position i matches tile i;
            // tile indices are narrowed to byte for the lookup.
            for (int i = 0; i < BoardModel.PathTiles.Count; i++)
            {
                BuildingTileData buildingTileData = BoardModel.GetAttachedBuilding((byte)i);
                BKResource bkResource;
                // Special progression buildings get their bonus from the board's progression
                // level; all others from their own level and their house order position.
                if (buildingTileData.BuildingData.IsSpecialProgressionBuilding())
                {
                    bkResource = LoginSettingsModel.GetSpecialBuildingPassbyBonus(BoardModel.ProgressionLevel);
                }
                else
                {
                    bkResource = LoginSettingsModel.GetRegularBuildingPassbyBonus(buildingTileData.BuildingData.Level, BoardModel.GetHouseOrderPosition(buildingTileData.BuildingIndex));
                }
                dataToUse.Add(bkResource);
            }
            return dataToUse;
        }

        private void EndStep()
        {
            // Restores the main button that FinishedTokenedActions hid, then releases the command.
            ChangeMainButtonVisibility(true);
            Release();
        }

        protected override void SkipStep()
        {
            ShowCarrotsCurrency();
            ReturnCameraToDefaultImmediate();
            if (FeatureFlagsModel.NoCash)
            {
                ShowBoardVisuals(false);
            }
        }
    }
}
