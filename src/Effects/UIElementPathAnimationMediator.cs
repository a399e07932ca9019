/*
 * Connects the injected animation service to its view: on registration it hands itself to the
 * service as the animator, and each request is passed straight to the mediated view.
 */
using System;

using RSG;

using BoardKings.Utils.StrangeIOC;

namespace BoardKings.Effects
{
    public class UIElementPathAnimationMediator : BaseMediator<UIElementPathAnimationView>, IUIElementAnimator
    {
        [Inject]
        public IUIElementAnimationService UIElementAnimationService { get; private set; }

        public override void OnRegister()
        {
            this.UIElementAnimationService.Initialize(this);
            base.OnRegister();
        }

        public IPromise AnimateUIElement(UIElementPathAnimationData animationData, Action<int> onSectionDone)
        {
            return this.MediatedView.AnimateUIElement(animationData, onSectionDone);
        }
    }
}
