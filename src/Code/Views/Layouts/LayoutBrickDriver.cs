/*
 * Drives a layout brick's Animator: Initialize snaps it back to its default state at once, and
 * Hide fires the Hide trigger and returns the closing state's exit promise.
 */
using BoardKings.Utils.Animation;
using RSG;
using UnityEngine;
namespace BoardKings.Layouts
{
	public class LayoutBrickDriver : MonoBehaviour
	{
		[SerializeField]
		private Animator _animator;

		private static readonly int HideHash = Animator.StringToHash("Hide");

		public void Initialize()
		{
			_animator.Rebind ();
			_animator.Update (0f);
		}

		public IPromise Hide()
		{
			_animator.SetTrigger (HideHash);

			return _animator.GetBehaviour<BasicClosedAnimationState> ().GetExitPromise (HideHash);
		}
	}
}
