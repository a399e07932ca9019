/*
 * Drives the avatar's Animator from a small state machine: setting PlayerAnimationState to a new
 * value runs HandleAnimationState, and setting the same value does nothing. IdleImmediate and Card
 * fire their trigger once and then switch to Idle. Idle keeps a coroutine that fires a random idle
 * trigger every _idleAnimationPeriod seconds. Startup waits _initialIdleDelay before the first
 * idle.
 */
using BoardKings.Player.Base;
using UnityEngine;

namespace BoardKings.Player
{
	public class PlayerView : BasePlayerView 
	{
		[SerializeField] private Animator _animator;
		
		public static readonly int[] IdleTriggers = { Animator.StringToHash("Idle1"), Animator.StringToHash("Idle2") };
		
		public static readonly int IdleStackedTrigger = Animator.StringToHash("IdleStacked");
		public static readonly int CardTrigger = Animator.StringToHash("Card");
		public static readonly int StaticTrigger = Animator.StringToHash("Static");
		
		private PlayerAnimationState _playerAnimationState;
		private Coroutine _idleCoroutine;

		[SerializeField] private float _idleAnimationPeriod = 6.0f;
		[SerializeField] private float _initialIdleDelay = 2.2f;

		public PlayerAnimationState PlayerAnimationState
		{
			get { return _playerAnimationState; }
			set
			{
				if(_playerAnimationState != value)
				{
					_playerAnimationState = value;
					HandleAnimationState();
				}
			}
		}

		public void OnStartupSequenceComplete()
		{
			// Unity cannot start a coroutine on an inactive object, so an inactive view skips the
			// initial idle.
			if(!gameObject.activeSelf)
			{
				return;
			}
			
			StartCoroutine( "InitialIdleSetup" );
		}
		
		private System.Collections.IEnumerator InitialIdleSetup()
		{
			yield return new WaitForSeconds( _initialIdleDelay );
			PlayerAnimationState = PlayerAnimationState.IdleImmediate;
			yield return null;
		}

		private void HandleAnimationState()
		{
			switch( PlayerAnimationState )
			{
				case PlayerAnimationState.Static:
					
					if(_idleCoroutine != null)
					{
						// The idle coroutine is started and stopped by name, because StopCoroutine
						// with a string only stops coroutines started with that string. Static
						// fires StaticTrigger only when no idle coroutine is tracked.
						StopCoroutine( "PlayIdleAfterDelay" );
						_idleCoroutine = null;
					}
					else
					{
						StopAvatarAnimation();
					}
			
					break;
				case PlayerAnimationState.IdleImmediate:
					
					StopCoroutine( "PlayIdleAfterDelay" );
					_idleCoroutine = null;
					
					PlayRandomIdleAnimation();
					// Setting Idle re-enters HandleAnimationState through the setter, which
					// restarts the periodic idle, so the next idle plays a full period after this
					// one.
					PlayerAnimationState = PlayerAnimationState.Idle;
					break;
				
				case PlayerAnimationState.Idle:
					
					StopCoroutine( "PlayIdleAfterDelay" );
					_idleCoroutine = StartCoroutine( "PlayIdleAfterDelay" );
					break;
				
				case PlayerAnimationState.Card:
					
					StopCoroutine( "PlayIdleAfterDelay" );
					_idleCoroutine = null;
					
					PlayCardAnimation();
					PlayerAnimationState = PlayerAnimationState.Idle;
					break;
			}
		}
		
		private System.Collections.IEnumerator PlayIdleAfterDelay()
		{
			while( PlayerAnimationState == PlayerAnimationState.Idle )
			{
				yield return new WaitForSeconds( _idleAnimationPeriod );
				PlayRandomIdleAnimation();
			}
			
			_idleCoroutine = null;
			yield return null;
		}
		
		private void PlayRandomIdleAnimation()
		{
			// More than one member on the player's stack selects the stacked idle; otherwise Idle1
			// or Idle2 is picked at random.
			var isStacked = CurrentStackToken != null &&  CurrentStackToken.Stack != null && CurrentStackToken.Stack.RegisteredStackMembersCount > 1;

			if( isStacked )
			{
				_animator.SetTrigger( IdleStackedTrigger );
			}
			else
			{
				var useIdle1 = IdleTriggers[ Random.Range( 0, IdleTriggers.Length ) ];
				_animator.SetTrigger( useIdle1 );
			}
		}

		private void PlayCardAnimation()
		{
			_animator.SetTrigger( CardTrigger );
		}

		private void StopAvatarAnimation()
		{
			_animator.SetTrigger( StaticTrigger );
		}
	}
}
