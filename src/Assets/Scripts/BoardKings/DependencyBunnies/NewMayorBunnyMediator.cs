/*
 * Mediates the new mayor bunny, which walks beside the local player during a layout transition.
 * While PlayerModel.IsInTransition is set, normal movement and initialization are skipped and the
 * view switches to transition speeds. Transition signals then drive the bunny: dice results become
 * a path offset to the player's left, board moves and the last player step snap it into place,
 * player jumps make it jump alongside, and the end of the transition ends its lifecycle. The
 * offset of the last path step is kept so a board move can place the bunny relative to the
 * player's new position.
 */
using System.Collections.Generic;
using BoardKings.Board.Signals;
using BoardKings.Dice.Signals;
using BoardKings.LayoutTransition.Data;
using BoardKings.LayoutTransition.Signals;
using BoardKings.Layouts;
using BoardKings.Player;
using BoardKings.Player.Signals;
using BoardKings.QuestBunnies;
using MideRel.Extensions;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace BoardKings.DependencyBunnies
{
    public class NewMayorBunnyMediator : BaseActorBunnyMediator
    {
        [Inject]
        public ILocalPlayerService LocalPlayerService { get; private set; }
        
        [Inject]
        public ILayoutQuestService LayoutQuestService { get; private set; }
        
        [Inject]
        public NewMayorBunnyView NewMayorBunnyView { get; private set; }
        [Inject]
        public TransitionHasBegunSignal TransitionHasBegunSignal { get; private set; }
        [Inject]
        public TransitionHasEndedSignal TransitionHasEndedSignal { get; private set; }
        [Inject]
        public StartTransitionDiceFlowSignal StartTransitionDiceFlowSignal { get; private set; }
        [Inject]
        public TransitionBoardHasMovedSignal TransitionBoardHasMovedSignal { get; private set; }
        [Inject]
        public TransitionPlayerSteppedSignal TransitionPlayerSteppedSignal { get; private set; }
        
        
        public override BaseActorBunnyView DependencyBunnyMediatedView => NewMayorBunnyView;

        /// <summary>
        /// Offset from the player at the last step of the most recent path; zero until a dice path
        /// has been followed, so an earlier board move puts the bunny on the player's position.
        /// </summary>
        private Vector3 _lastMayorOffset;

        public override void OnRegister()
        {
            TransitionHasBegunSignal.AddListener(OnTransitionBegun);
            TransitionHasEndedSignal.AddListener(OnTransitionEnded);
            StartTransitionDiceFlowSignal.AddListener(OnTransitionDiceThrown);
            TransitionBoardHasMovedSignal.AddListener(OnTransitionBoardMoved);
            LocalPlayerService.JumpToWorldPositionSignal.AddListener(OnPlayerJump);
            TransitionPlayerSteppedSignal.AddListener(OnTransitionPlayerStepped);
            base.OnRegister();
        }

        public override void OnRemove()
        {
            TransitionHasBegunSignal.RemoveListener(OnTransitionBegun);
            TransitionHasEndedSignal.RemoveListener(OnTransitionEnded);
            StartTransitionDiceFlowSignal.RemoveListener(OnTransitionDiceThrown);
            TransitionBoardHasMovedSignal.RemoveListener(OnTransitionBoardMoved);
            LocalPlayerService.JumpToWorldPositionSignal.RemoveListener(OnPlayerJump);
            TransitionPlayerSteppedSignal.RemoveListener(OnTransitionPlayerStepped);
            base.OnRemove();
        }

        protected override void MoveBunny(bool shouldAnimate)
        {
            // During a transition the transition signals own the bunny's position, so the normal
            // move is skipped.
            if (PlayerModel.IsInTransition)
            {
                return;
            }
            
            base.MoveBunny(shouldAnimate);
        }

        protected override void OnViewInitialized(bool startOnPosition)
        {
            if (PlayerModel.IsInTransition)
            {
                // A view that initializes mid-transition only gets the transition speeds, not its
                // usual placement.
                NewMayorBunnyView.PrepareForTransition();
                return;
            }
            
            base.OnViewInitialized(startOnPosition);
        }

        private void OnPlayerJump(PlayerJumpToPositionData jumpData)
        {
            // Jumps outside a transition are left to the normal movement.
            if (PlayerModel.IsInTransition == false)
            {
                return;
            }
            // With no forward given, the bunny's own forward is used.
            var playerForward = jumpData.Forward.HasValue ? jumpData.Forward.Value : transform.forward;
            // Negating up × forward gives the horizontal left of the player: for forward (0,0,1),
            // up × forward is (1,0,0), so the offset points along (-1,0,0).
            Vector3 directionNormal = -Vector3.Cross(Vector3.up, playerForward.normalized);
            var offsetFromPlayer = directionNormal * NewMayorBunnyView.DistanceFromPlayer;
            DependencyBunnyMediatedView.JumpBunny(transform.position, jumpData.ToPosition + offsetFromPlayer, playerForward);
        }
        
        private void OnTransitionBegun()
        {
            NewMayorBunnyView.PrepareForTransition();
            SetQuestVisibilty();
        }

        private void OnTransitionEnded()
        {
            DependencyBunnyMediatedView.EndLifecycle();
        }
        
        private void OnTransitionDiceThrown(TransitionThrowDiceResponse diceResponse)
        {
            // Missing move data or an empty step list leaves the bunny where it is.
            if (diceResponse.MoveData == null || diceResponse.MoveData.Steps.IsNullOrEmpty())
            {
                return;
            }
            
            FollowPath(diceResponse.MoveData.Steps);
        }

        private void FollowPath(List<PlayerWorldPositionStepMoveData> playerSteps)
        {
            var bunnyPath = new List<BaseActorBunnyView.BunnyPathPoint>();
            // The path starts at the bunny's current pose so the walk begins from where it stands.
            bunnyPath.Add(new BaseActorBunnyView.BunnyPathPoint() {Point = transform.position, EndRotation = transform.rotation});
            for (int i = 0; i < playerSteps.Count; i++)
            {
                var stepData = playerSteps[i];
                // Rotating Vector3.left by the step's rotation gives the player's left at that
                // step; with identity rotation and distance 2, the offset is (-2,0,0).
                var offsetFromPlayer = stepData.Direction * Vector3.left * NewMayorBunnyView.DistanceFromPlayer;
                bunnyPath.Add(new BaseActorBunnyView.BunnyPathPoint()
                {
                    Point = stepData.StepPosition + stepData.PositionOffset + offsetFromPlayer,
                    EndRotation = stepData.Direction 
                });
                // Overwritten on each step, so only the last step's offset remains for
                // OnTransitionBoardMoved.
                _lastMayorOffset = offsetFromPlayer;
            }
            
            DependencyBunnyMediatedView.MoveBunnyOnPath(bunnyPath);
        }

        private void OnTransitionBoardMoved(Vector3 newPlayerPosition)
        {
            // Keeps the current rotation and places the bunny at the last path offset from the
            // player's new position.
            DependencyBunnyMediatedView.SetPosition(newPlayerPosition + _lastMayorOffset, transform.rotation);
        }

        private void OnTransitionPlayerStepped(PlayerWorldPositionStepMoveData stepData)
        {
            // Only the last step snaps the bunny to its final pose; earlier steps are left to the
            // path movement.
            if (stepData == null || stepData.IsLastStep == false)
            {
                return;
            }
            
            var offsetFromPlayer = stepData.Direction * Vector3.left * NewMayorBunnyView.DistanceFromPlayer;
            DependencyBunnyMediatedView.SetPosition(stepData.StepPosition + stepData.PositionOffset + offsetFromPlayer, stepData.Direction);
        }
    }
}
