/*
 * Keeps a bunny quest view's enabled or disabled look in step with affordability, recomputing on
 * player data changes and whenever the view reports SetupFinished. Subclasses supply both checks.
 * UpdateViewAffordability runs first, so the view's funds are current before the enable or disable
 * call.
 */
using BoardKings.Player.Signals;
using strange.extensions.mediation.impl;

namespace BoardKings.Quests
{
    public abstract class BaseBunnyQuestMediator : BaseQuestViewMediator
    {
        [Inject] public PlayerDataChangedSignal PlayerDataChangedSignal {get; private set;}

        public abstract BaseBunnyQuestView MediatedBunnyQuestView {get;}
        protected override BaseQuestView MediatedBaseQuestView => MediatedBunnyQuestView;

        public override void OnRegister()
        {
            PlayerDataChangedSignal.AddListener(SetupViewAffordability);

            MediatedBunnyQuestView.SetupFinished.AddListener(SetupViewAffordability);
            // SetupFinished may have fired before this mediator registered, so an already set-up
            // view is evaluated right away.
            if (MediatedBunnyQuestView.IsSetup)
            {
                SetupViewAffordability();
            }
            
            base.OnRegister();
        }

        public override void OnRemove()
        {
            PlayerDataChangedSignal.RemoveListener(SetupViewAffordability);
            MediatedBunnyQuestView.SetupFinished.RemoveListener(SetupViewAffordability);

            base.OnRemove();
        }

        protected void SetupViewAffordability()
        {
            UpdateViewAffordability();

            bool canAffordQuest = CanAffordQuest();
            if (canAffordQuest)
            {
                MediatedBaseQuestView.EnableQuestView();
            }
            else
            {
                MediatedBaseQuestView.DisableQuestView();
            }
        }

        protected abstract bool CanAffordQuest();
        protected abstract void UpdateViewAffordability();
    }
}
