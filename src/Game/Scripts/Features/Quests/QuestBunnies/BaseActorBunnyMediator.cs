/*
 * Base mediator for a quest bunny view that moves between a start and an end location. It
 * subscribes to the view's changed, changing, initialized and lifecycle-ended signals on register
 * and unsubscribes on remove. When the board is created or the view initializes, it places the
 * bunny at its end location and then plays idle animations. The move is animated from the start
 * location only on the player's own board and only when the view did not start in position.
 * Subclasses supply the concrete view and can override movement and initialization.
 */
using BoardKings.Quests;
using BoardKings.Quests.Signals;

namespace BoardKings.QuestBunnies
{
    public abstract class BaseActorBunnyMediator : BaseQuestBunnyMediator
    {
        public abstract BaseActorBunnyView DependencyBunnyMediatedView { get; }

        private bool _wasInitialized;

        public override BaseQuestBunnyView MediatedView => DependencyBunnyMediatedView;

        public override void OnRegister()
        {
            DependencyBunnyMediatedView.BunnyChangedSignal.AddListener(SetQuestVisibilty);
            DependencyBunnyMediatedView.BunnyChangingSignal.AddListener(OnBunnyPositionChanging);
            DependencyBunnyMediatedView.OnInitialized.AddListener(OnViewInitialized);
            DependencyBunnyMediatedView.OnLifecycleEndedSignal.AddListener(OnLifecycleEnded);

            // Handles a view that finished initializing before this mediator registered, since its
            // OnInitialized signal would otherwise be missed; _wasInitialized prevents running it
            // twice.
            if (DependencyBunnyMediatedView.IsInitialized && !_wasInitialized)
            {
                OnViewInitialized(DependencyBunnyMediatedView.StartAtPosition);
            }
            base.OnRegister();
        }

        public override void OnRemove()
        {
            DependencyBunnyMediatedView.BunnyChangedSignal.RemoveListener(SetQuestVisibilty);
            DependencyBunnyMediatedView.BunnyChangingSignal.RemoveListener(OnBunnyPositionChanging);
            DependencyBunnyMediatedView.OnInitialized.RemoveListener(OnViewInitialized);
            DependencyBunnyMediatedView.OnLifecycleEndedSignal.RemoveListener(OnLifecycleEnded);
            base.OnRemove();
        }

        protected override void OnBoardCreated()
        {
            // The toggle's result gates the rest: when it returns false, the bunny is neither
            // moved nor has its quest visibility set.
            if (!MediatedView.ToggleShowHideByBoardOwnership(BoardModel.IsOwnBoard))
            {
                return;
            }

            MoveBunny(false);
            SetQuestVisibilty();
        }

        protected virtual void MoveBunny(bool shouldAnimate)
        {
            // Only the player's own board animates the walk; every other case snaps to the end
            // location.
            if (BoardModel.IsOwnBoard && shouldAnimate)
            {
                DependencyBunnyMediatedView.MoveBunny(MediatedView.StartLocation, MediatedView.EndLocation).Then(() =>
                {
                    DependencyBunnyMediatedView.PlayIdleAnimations();
                });
            }
            else
            {
                DependencyBunnyMediatedView.SetPosition(MediatedView.EndLocation);
                DependencyBunnyMediatedView.PlayIdleAnimations();
            }
        }

        protected virtual void OnViewInitialized(bool startOnPosition)
        {
            _wasInitialized = true;
            // A view that starts in position is placed without animation.
            MoveBunny(!startOnPosition);
        }

        protected virtual void OnLifecycleEnded()
        {
            DependencyBunnyMediatedView.ToggleShowHideByBoardOwnership(BoardModel.IsOwnBoard);
        }

        /// <summary>
        /// Hides this bunny's quest panel entry while the bunny is moving.
        /// </summary>
        private void OnBunnyPositionChanging()
        {
            DisplayManager.UseDisplayer<IQuestPanelDisplayer>(this, displayer =>
            {
                displayer.HideBunnyQuest(MediatedView.BunnyType);
            });
        }
    }
}
