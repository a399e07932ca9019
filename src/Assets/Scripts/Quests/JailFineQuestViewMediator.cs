/*
 * Mediates the jail fine bubble: a buy click, after the base view has already closed the bubble,
 * dispatches CollectJailFineSignal.
 */
using BoardKings.Police.Signals;
using UnityEngine;

namespace BoardKings.Quests
{
    public class JailFineQuestViewMediator : BaseQuestViewMediator
    {
        [Inject]
        public CollectJailFineSignal CollectJailFineSignal { get; private set; }
        [Inject]
        public JailFineQuestView MediatedJailFineQuestView { get; private set; }

        protected override BaseQuestView MediatedBaseQuestView
        {
            get
            {
                return MediatedJailFineQuestView;
            }
        }

        protected override void OnRequestQuestBuyClick()
        {
            CollectJailFineSignal.Dispatch();
        }
    }
}
