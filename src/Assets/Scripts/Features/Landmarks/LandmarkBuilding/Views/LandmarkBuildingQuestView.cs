/*
 * Landmark variant of the building quest view: it has no funds, text or bubble, and a tap on it
 * only raises OnQuestClickedSignal for the mediator to handle. Setup picks the build or revert
 * icon and background color from the quest's landmark action before running the base setup. The
 * scale methods tween the whole view toward fixed sizes to mark the selected tile. Most base
 * animation hooks are left empty, so the animator is driven only through the appear trigger and
 * the IsAnimating flag.
 */
using BoardKings.Building;
using BoardKings.Economy;
using BoardKings.Landmarks.Data;
using DG.Tweening;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;
using BoardKings.Utils;

namespace BoardKings.Quests
{
    public class LandmarkBuildingQuestView : BaseBuildingQuestView
    {
        private const string START_LANDMARK_APPEAR_TRIGGER = "StartLandmarkAppear";
        private const string ANIMATOR_PARAM_IS_ANIMATING = "IsAnimating";

        /// <summary>
        /// Target scales for the view of the highlighted tile and for the views of other tiles,
        /// reached over SCALE_TWEEN_DURATION seconds.
        /// </summary>
        private const float SELECTED_SCALE = 1.2f;
        private const float UNSELECTED_SCALE = 0.8f;
        private const float SCALE_TWEEN_DURATION = 0.25f;
        
        public readonly Signal OnQuestClickedSignal = new Signal();

        [SerializeField] protected GameObject _iconBuild;
        [SerializeField] protected GameObject _iconRevert;
        [SerializeField] protected Color _iconBuildBackgroundColor;
        [SerializeField] protected Color _iconRevertBackgroundColor;

        public override void Setup(BKResource availableFunds, int currentScore, BuildingQuestData questData, Vector3 buildingWorldPosition)
        {
            // Killing pending tweens before resetting the scale stops a scale tween from an
            // earlier highlight from overwriting the reset.
            transform.DOKill();
            transform.localScale = Vector3.one;
            
            // Without an action type, the icons and fill colors keep whatever an earlier setup
            // left.
            if (questData.LandmarkActionType.HasValue)
            {
                GameObjectUtils.SafeSetActive(_iconBuild, questData.LandmarkActionType.Value == LandmarkActionType.Build);
                GameObjectUtils.SafeSetActive(_iconRevert, questData.LandmarkActionType.Value == LandmarkActionType.Revert);
                Image questFill = _questFill;
                // Chained assignment: the pointer fill gets the action's color, and the same color
                // is then given to the quest fill.
                Color questPointerFillColor = _questPointerFill.color = questData.LandmarkActionType.Value == LandmarkActionType.Build
                    ? _iconBuildBackgroundColor
                    : _iconRevertBackgroundColor;
                questFill.color = questPointerFillColor;
            }

            base.Setup(availableFunds, currentScore, questData, buildingWorldPosition);
        }

        public void StartLandmarkAppear()
        {
            _questAnimator.SetTrigger(START_LANDMARK_APPEAR_TRIGGER);
        }

        public void SetAnimation(bool isAnimating)
        {
            _questAnimator.SetBool(ANIMATOR_PARAM_IS_ANIMATING, isAnimating);
        }

        protected override void ApplyQuestIcon()
        {
            // The icon on the view is set automatically - no need to do it manually.
        }

        public void ScaleUpQuest()
        {
            // Each scale call kills the running tween first, so rapid highlight changes don't
            // fight over the scale.
            transform.DOKill();
            transform.DOScale(SELECTED_SCALE, SCALE_TWEEN_DURATION);
        }

        public void ScaleDownQuest()
        {
            transform.DOKill();
            transform.DOScale(UNSELECTED_SCALE, SCALE_TWEEN_DURATION);
        }

        public void ResetQuestSacale()
        {
            transform.DOKill();
            transform.DOScale(1f, SCALE_TWEEN_DURATION);
        }


        public override void UpdateAvailableFunds(BKResource availableFunds, int currentScore = 0)
        {
            // no funds available on this view
        }

        protected override void ApplyQuestText()
        {
            // no text available on this view
        }

        public override void OpenBubble()
        {
            OnQuestClickedSignal.Dispatch();
        }

        public override void CloseBubble()
        {
            // No clicking while the landmark is open.
        }

        protected override void ShowClosedState()
        {
            // Always be in the open state.
        }

        protected override void ApplyDefaultAnimatorState()
        {
        }

        protected override void UpdateAnimationHoveringState()
        {
        }

        protected override void UpdateAnimationBigQuestState()
        {
        }

        protected override void TriggerOpenAnimation()
        {
        }
    }
}
