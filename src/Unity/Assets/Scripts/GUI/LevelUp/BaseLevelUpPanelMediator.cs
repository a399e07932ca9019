/*
 * Base mediator for level-up panels. It listens for building upgrades and ignores those at level
 * 1, those of a building type other than ProgressionType, and those at end game. Otherwise it
 * disables the engage button and waits for the next upgrade animation to complete. It then lets
 * the subclass fill the view, plays the panel and announces the start. When the view's animation
 * completes, it re-enables the engage button and dispatches the theme selection from the upgrade
 * response.
 */
using System;
using BoardKings.Building;
using BoardKings.Building.Signals;
using BoardKings.EngageButton;
using BoardKings.GUI.LevelUp.Signals;
using BoardKings.GUI.OverlayPopup;
using BoardKings.GUI.SelectTheme;
using RSG;
using BoardKings.Board;
using BoardKings.Themes.Signals;

namespace BoardKings.GUI.LevelUp
{
    public abstract class BaseLevelUpPanelMediator<T> : BaseOverlayPopupMediator<T> where T : BaseOverlayPopupView
    {
        private const byte TUTORIAL_BUILD_DEPENDENCY_LEVEL = 1;
        
        [Inject]
        public IBoardModel BoardModel { get; set; }
        [Inject]
        public DependencyUpgradedSignal DependencyUpgradedSignal { get; set; }
        [Inject]
        public UpgradeAnimationCompleteSignal UpgradeAnimationCompleteSignal { get; set; }

        [Inject]
        public LevelUpAnimationStartedSignal LevelUpAnimationStartedSignal { get; private set; }

        protected abstract BuildingType ProgressionType { get; }
        protected abstract void PassDataToView(BuildingData building);

        public override void OnRegister()
        {
            base.OnRegister();
            DependencyUpgradedSignal.AddListener(OnDependencyUpgrade);
        }

        public override void OnRemove()
        {
            base.OnRemove();
            DependencyUpgradedSignal.RemoveListener(OnDependencyUpgrade);
        }
		public bool ShouldNotPlayUpgradeAnimation(ServerResponseBuildingUpgrade upgradeData)
		{
            // Level 2 of the matching type without end game plays; level 1 is always skipped.
            bool isTutorialBuild = upgradeData.NewBuildingData.Level == TUTORIAL_BUILD_DEPENDENCY_LEVEL;
            bool isSameBuildType = upgradeData.NewBuildingData.Type == ProgressionType;
            bool isEndGame = upgradeData.EndGameReached;

			return isTutorialBuild || !isSameBuildType || isEndGame;
		}
        public virtual void OnDependencyUpgrade(ServerResponseBuildingUpgrade upgradeData)
        {
            if (ShouldNotPlayUpgradeAnimation(upgradeData))
				return;
         
            var disabledState = new DisabledEngageButtonState();
            // The same state object is kept in the closure and handed back to EnableEngageButton
            // after the panel finishes.
            DisableEngageButton(disabledState);

            Action action = () =>
            {
                Play(upgradeData.NewBuildingData).Then(() =>
                {
                    EnableEngageButton(disabledState);
                    PresentThemeSelection(upgradeData);
                });

                // Dispatched right after the view's Play is called, not when the panel finishes.
                LevelUpAnimationStartedSignal.Dispatch();
            };

            // AddOnce: only the next upgrade animation completion starts this panel.
            UpgradeAnimationCompleteSignal.AddOnce(action);
        }
        protected virtual IPromise Play(BuildingData buildingData)
        {
            Promise promise = new Promise();

            PassDataToView(buildingData);

            // Subscribed before Play, so a completion raised during Play still resolves the
            // promise.
            MediatedView.AnimationComplete.AddOnce(() =>
            {
                promise.Resolve();
            });

            MediatedView.Play();

            return promise;
        }
        protected void PresentThemeSelection(ServerResponseBuildingUpgrade upgradeData)
        {
		    // Copies the four theme selection fields from the upgrade response.
		    var presentData = new PresentThemeSelectionData
		    {
		        ThemeSelectionList = upgradeData.ThemeSelectionList,
		        IsSelectionRefreshable = upgradeData.IsSelectionRefreshable,
		        RefreshPrice = upgradeData.RefreshPrice,
		        NextThemeUnlockScore = upgradeData.NextThemeUnlockScore
		    };

		    GetSignal<PresentThemeSelectionSignal>().Dispatch(presentData);
        }
    }
}
