/*
 * Holds the animator registered through Initialize and forwards each path-animation request to it,
 * returning that animator's promise; Initialize must run before AnimateUIElement, since
 * _uiAnimator starts null.
 */
using System;

using RSG;

namespace BoardKings.Effects
{
    public class UIElementAnimationService : IUIElementAnimationService
    {
        private IUIElementAnimator _uiAnimator;

        public UIElementAnimationService()
        {
            // Nothing to do here...
        }
        
        public void Initialize(IUIElementAnimator uiAnimator)
        {
            _uiAnimator = uiAnimator;
        }

        public IPromise AnimateUIElement(UIElementPathAnimationData animationData, Action<int> onSectionDone)
        {
            return _uiAnimator.AnimateUIElement(animationData, onSectionDone);
        }
    }
}
