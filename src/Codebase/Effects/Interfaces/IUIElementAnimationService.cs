/*
 * Initialized with an IUIElementAnimator, it animates a UI element from path data and returns a
 * promise, calling onSectionDone with an int for each section.
 */
using RSG;
using System;

namespace BoardKings.Effects
{
	public interface IUIElementAnimationService
	{
		void Initialize(IUIElementAnimator uiAnimator);
		IPromise AnimateUIElement(UIElementPathAnimationData animationData, Action<int> onSectionDone);
	}
}
