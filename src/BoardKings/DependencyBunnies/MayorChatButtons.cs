/*
 * Holds a mayor chat's exit and skip buttons, lets a caller show or hide each one and register
 * callbacks, and forwards ExitPressed and SkipPressed to those callbacks.
 */
using System;
using BoardKings.Utils;
using MideRel.Extensions;
using UnityEngine;

namespace BoardKings.DependencyBunnies
{
	public class MayorChatButtons : MonoBehaviour
	{
		[SerializeField] private GameObject _exitButton;
		[SerializeField] private GameObject _skipButton;

		private Action _onExitPressed;
		private Action _onSkipPressed;

		/// <summary>
		/// Calling this again replaces both earlier callbacks.
		/// </summary>
		public void RegisterActions(Action onExit, Action onSkip)
		{
			_onExitPressed = onExit;
			_onSkipPressed = onSkip;
		}

		public void SetActiveButtons(bool exitActive, bool skipActive)
		{
			_exitButton.SafeSetActive(exitActive);
			_skipButton.SafeSetActive(skipActive);
		}

		public void ExitPressed()
		{
			_onExitPressed.SafeInvoke();
		}

		public void SkipPressed()
		{
			_onSkipPressed.SafeInvoke();
		}
	}
}
