/*
 * Mediates a landmark quest view as a two-step tile selector. The first click dispatches a
 * highlight for this quest's tile. A click while highlighted clears it and, for a Revert action
 * only, first dispatches the location selection. Every highlight signal, from this or any other
 * landmark quest, pauses or resumes the view animation and rescales the view: larger when its own
 * tile is highlighted, smaller when another is, normal when highlighting ends. On setup, the
 * appear animation is triggered after a delay taken from the quest data.
 */
using BoardKings.Building;
using BoardKings.Building.Signals;
using BoardKings.GUI;
using BoardKings.Landmarks.Signals;
using BoardKings.Quests;
using strange.extensions.mediation.impl;

namespace BoardKings.Quests
{
    public class LandmarkBuildingQuestMediator : BaseBuildingQuestMediator
    {
        [Inject] public LandmarkBuildingQuestView LandmarkBuildingQuestView {get; private set;}
        [Inject] public LandmarkLocationSelectedSignal LandmarkLocationSelectedSignal {get; private set;}
        [Inject] public LandmarkLocationHighlightSignal LandmarkLocationHighlightSignal {get; private set;}

        private BuildingUpgradeData _buildingUpgradeData;
        private bool _isShowingTileHighlight;

        private bool _isFirstSetup = true;
        
        protected override BaseBuildingQuestView MediatedBaseBuildingQuestView => LandmarkBuildingQuestView;

        public override void OnRegister()
        {
            base.OnRegister();
            LandmarkBuildingQuestView.OnQuestClickedSignal.AddListener(OnQuestClicked);
            LandmarkLocationHighlightSignal.AddListener(OnLandmarkLocationHighlighted);
        }

        public override void OnRemove()
        {
            base.OnRemove();
            LandmarkBuildingQuestView.OnQuestClickedSignal.RemoveListener(OnQuestClicked);
            LandmarkLocationHighlightSignal.RemoveListener(OnLandmarkLocationHighlighted);
            _isFirstSetup = true;
        }

        private void OnQuestClicked()
        {
            // Quests without a landmark action type ignore clicks.
            if (!MediatedBaseBuildingQuestView.QuestData.LandmarkActionType.HasValue)
            {
                return;
            }

            var actionType = MediatedBaseBuildingQuestView.QuestData.LandmarkActionType.Value;
            BuildingTileData buildingTileData = MediatedBaseBuildingQuestView.QuestData.BuildingTileData;

            if (_isShowingTileHighlight)
            {
                // For other action types the second click only removes the highlight.
                if (actionType == Landmarks.Data.LandmarkActionType.Revert)
                {
                    LandmarkLocationSelectedSignal.Dispatch(actionType, buildingTileData);
                }

                LandmarkLocationHighlightSignal.Dispatch(false, buildingTileData);
            }
            else
            {
                LandmarkLocationHighlightSignal.Dispatch(true, buildingTileData);
            }
        }

        public override void OnDisabled()
        {
            base.OnDisabled();
            // Resetting here makes the next click after re-enabling start a fresh highlight rather
            // than a selection.
            _isShowingTileHighlight = false;
        }

        protected override void UpdateViewAffordability()
        {
            // no funds available on this view
        }

        protected override void OnViewSetup()
        {
            if (!_isFirstSetup)
            {
                return;
            }

            // The delay length comes from the quest data; the appear trigger fires only if
            // _isFirstSetup still holds once the promise resolves.
            DelayedDispatcher.DelayedPromise(MediatedBaseBuildingQuestView.QuestData.LandmarkDelayBeforeOpen)
                .Then(() =>
                {
                    if(_isFirstSetup)
                        LandmarkBuildingQuestView.StartLandmarkAppear();
                });
        }

        private void OnLandmarkLocationHighlighted(bool showHighlight, BuildingTileData buildingTileData)
        {
            LandmarkBuildingQuestView.SetAnimation(!showHighlight);

            // Example: another quest's tile is highlighted, so the flag is false and this view
            // scales down to 0.8; if the highlighted tile is this quest's own, it scales up to
            // 1.2.
            _isShowingTileHighlight = showHighlight && buildingTileData == MediatedBaseBuildingQuestView.QuestData.BuildingTileData;

            if (!showHighlight)
            {
                LandmarkBuildingQuestView.ResetQuestSacale();
                return;
            }

            if (_isShowingTileHighlight)
            {
                LandmarkBuildingQuestView.ScaleUpQuest();
            }
            else
            {
                LandmarkBuildingQuestView.ScaleDownQuest();
            }
        }
    }
}
