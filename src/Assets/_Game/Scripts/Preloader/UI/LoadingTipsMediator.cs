/*
 * When tips arrive by signal, it appends them to the model and shows a random tip at once. It then
 * reschedules itself through the delayed dispatcher to show another every eight seconds. The
 * latest token is kept, so destroying the mediator cancels the pending switch.
 */
using System.Collections.Generic;
using BoardKings.Preloader.Signals;
using BoardKings.Utils.DelayDispatch;
using strange.extensions.mediation.impl;

namespace BoardKings.Preloader.UI
{
    public class LoadingTipsMediator : Mediator
    {
        private const float PAUSE_BEFORE_NEXT_TIP = 8;

        [Inject] public ILoadingTipsModel LoadingTipsModel { get; private set; }
        [Inject] public IDelayedDispatcher DelayedDispatcher { get; private set; }
        [Inject] public LoadingTipsView LoadingTipsView { get; private set; }
        
        [Inject] public LoadLoadingTipsSignal LoadLoadingTipsSignal { get; private set; }

        private string _delayedDispatcherToken;
        
        public override void OnRegister()
        {
            LoadLoadingTipsSignal.AddListener(SetupTips);
        }

        public override void OnRemove()
        {
            LoadLoadingTipsSignal.RemoveListener(SetupTips);
        }

        private void SetupTips(List<LoadingTipItem> tipsItems)
        {
            LoadingTipsModel.LoadTips(tipsItems);
            
            DelayedSwitchTips();
        }

        private void DelayedSwitchTips()
        {
            var randomTip = LoadingTipsModel.GetRandomTip();
            DisplayTip(randomTip);
            
            // Each run schedules the next, so tips keep changing until a dispatch is cancelled.
            // With no tips, the model logs a warning and the view gets an empty string.
            _delayedDispatcherToken = DelayedDispatcher.Dispatch(DelayedSwitchTips, PAUSE_BEFORE_NEXT_TIP);
        }

        private void DisplayTip(string tipText)
        {
            LoadingTipsView.UpdateTip(tipText);
        }

        private void OnDestroy()
        {
            if(_delayedDispatcherToken == null) return;
            DelayedDispatcher.Cancel(_delayedDispatcherToken);
        }
    }
}
