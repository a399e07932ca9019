/*
 * Returns the injected LayoutGameBubble as the view that the base quest mediator works with.
 */
using BoardKings.Quests;

namespace BoardKings.LayoutGame
{
    public class LayoutGameBubbleMediator : BaseQuestViewMediator
    {
        [Inject]
        public LayoutGameBubble MediatedView { get; private set; }

        protected override BaseQuestView MediatedBaseQuestView
        {
            get { return MediatedView; }
        }
    }
}
