/*
 * Hands a sprite to whichever callback is assigned to UpdateSprite. The constructor hooks the
 * promise: a resolved sprite is stored and forwarded, and a failure forwards the provider's
 * default avatar. Assigning a callback pushes the stored sprite, or the default if there is none,
 * right away.
 */
using System;
using MideRel.Extensions;
using strange.extensions.promise.api;
using UnityEngine;

namespace BoardKings.Player.Profile
{
	public class ProfilePictureLoader : IProfilePictureLoader
	{
		private Action<Sprite> _updateSprite;

		private readonly IPromise<Sprite> _spritePromise;
		private readonly IProfilePictureProvider _profilePictureProvider;

		private Sprite _currentSprite;

		public ProfilePictureLoader(IPromise<Sprite> spritePromise, IProfilePictureProvider profilePictureProvider)
		{
			_spritePromise = spritePromise;
			_profilePictureProvider = profilePictureProvider;
			_spritePromise.Then(OnPictureUpdated);
			_spritePromise.Fail(OnPromiseFailed);
		}

		public Action<Sprite> UpdateSprite
		{
			get { return _updateSprite; }
			set
			{
				_updateSprite = value;
				// A callback assigned before the promise resolves gets the default avatar first,
				// then the real picture through OnPictureUpdated once the promise resolves.
				OnPictureUpdated(_currentSprite ?? _profilePictureProvider.DefaultAvatar);
			}
		}

		// The holder lets go: the loaded picture is no longer handed to it.
		public void Reset()
		{
			_updateSprite = null;
		}

		private void OnPromiseFailed(Exception obj)
		{
			// The failure path leaves _currentSprite unset, so a callback assigned later still
			// falls back to the default avatar.
			_updateSprite.SafeInvoke(_profilePictureProvider.DefaultAvatar);
		}

		private void OnPictureUpdated(Sprite sprite)
		{
			_currentSprite = sprite;
			_updateSprite.SafeInvoke(sprite);
		}
	}
}
