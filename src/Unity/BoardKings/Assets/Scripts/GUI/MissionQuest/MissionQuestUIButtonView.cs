/*
 * Relays button clicks and IUIPanel open and close calls to its mediator as signals, and runs an
 * endless animator loop. Close stops the loop, reports the close and disables clicks. Open
 * re-enables clicks through the parameterless Initialize.
 */
using System.Collections;
using BoardKings.Utils.GUI;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.Serialization;

namespace BoardKings.GUI.MissionQuest
{
	public class MissionQuestUIButtonView : global::strange.extensions.mediation.impl.View, IUIPanel
	{
		public readonly Signal ShowButtonPressedSignal = new Signal();

		public readonly Signal OnOpenRequestedSignal = new Signal();
		public readonly Signal OnCloseRequestedSignal = new Signal();

		[SerializeField]
		private Animator _animator;

		private readonly int _toCarotAnimationHash = Animator.StringToHash("ToCarot");
		private readonly int _toSwordAnimationHash = Animator.StringToHash("ToSword");

		private bool _showButtonEnabled = true;


		public void ShowClicked()
		{
			// Clicks are dropped between Close and the next Open.
			if(!_showButtonEnabled)
			{
				return;
			}

			ShowButtonPressedSignal.Dispatch();
		}

		/// <summary>
		/// The IUIPanel overload does nothing; Open calls the parameterless overload, which
		/// dispatches the open request.
		/// </summary>
		public void Initialize(object context)
		{}

		public void Open(object context)
		{
			Initialize();
		}

		public void Close(object context)
		{
			StopAllCoroutines();

			OnCloseRequestedSignal.Dispatch();
			_showButtonEnabled = false;
		}

		public void Initialize()
		{
			OnOpenRequestedSignal.Dispatch();
			_showButtonEnabled = true;
		}

		public void StartAnimationRoutine(float longTime, float shortTime)
		{
			// Clears any running loop first, so only one loop runs at a time.
			StopAllCoroutines();

			StartCoroutine(LoopAnimation(longTime, shortTime));
		}

		/// <summary>
		/// Never ends on its own; it stops only through StopAllCoroutines or when the object is
		/// deactivated. Example with 120 and 5: ToCarot fires at 120 s, ToSword at 125 s, ToCarot
		/// again at 245 s.
		/// </summary>
		private IEnumerator LoopAnimation(float longTime, float shortTime)
		{
			while (true)
			{
				yield return new WaitForSeconds(longTime);
				_animator.SetTrigger(_toCarotAnimationHash);

				yield return new WaitForSeconds(shortTime);
				_animator.SetTrigger(_toSwordAnimationHash);
			}
		}
	}
}
