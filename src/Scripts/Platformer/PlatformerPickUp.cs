/*
 * Fires the animator's Consume trigger, using a hash computed once for all instances.
 */
using UnityEngine;

namespace BoardKings.Platformer
{
	public class PlatformerPickUp : MonoBehaviour
	{
		private static readonly int ConsumeHash = Animator.StringToHash("Consume");

		[SerializeField] private Animator _animator;

		public void Consume()
		{
			_animator.SetTrigger(ConsumeHash);
		}
	}
}
