/*
 * The same animation call as the service, without initialization: it returns a promise and takes a
 * section callback.
 */
using RSG;
using System;

namespace BoardKings.Effects
{
	public interface IUIElementAnimator
	{
		IPromise AnimateUIElement(UIElementPathAnimationData animationData, Action<int> onSectionDone);
    }
}
