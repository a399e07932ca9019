/*
 * Plays one of four clips chosen at random, then dispatches the player view on the bubble signal,
 * which the mediator listens to in order to show the bubble.
 */
using BoardKings.Audio.SFX;
using BoardKings.Player.Base;
using strange.extensions.signal.impl;
using UnityEngine;

namespace BoardKings.Player.Miscousy
{
	public class MiscousyController : IMiscousyController
	{
		private readonly string[] _miscousyClips = new string[] { "Miscousy1", "Miscousy2", "Miscousy3", "Miscousy4" };
		
		private readonly Signal<BasePlayerView> _showMiscousyBubble = new Signal<BasePlayerView>();

		[Inject]
		public ISFXManager SFXManager { get; private set; }
		
		public void SayMiscousy(BasePlayerView basePlayerView)
		{
			string clipName = GetRandomMiscousyClip();
			SFXManager.Play( clipName );
			_showMiscousyBubble.Dispatch( basePlayerView );
		}

		public Signal<BasePlayerView> ShowMiscousyBubble()
		{
			return _showMiscousyBubble;
		}

		private string GetRandomMiscousyClip()
		{
			// Random.Range with ints excludes the maximum, so the index is 0 to 3.
			return _miscousyClips[ Random.Range( 0, _miscousyClips.Length ) ];
		}
	}
}
