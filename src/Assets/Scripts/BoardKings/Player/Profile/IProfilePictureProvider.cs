/*
 * Supplies profile pictures: a default avatar sprite, a promise-returning batch cache built from
 * arrays of URLs and ids, and loaders for a player or a URL.
 */
using strange.extensions.promise.api;
using UnityEngine;

namespace BoardKings.Player.Profile
{
	public interface IProfilePictureProvider
	{
		Sprite DefaultAvatar { get; }

		IPromise CachePlayers( string[] pictureUrls, string[] pictureIds );

		IProfilePictureLoader GetProfilePictureLoader( BasePlayer player );

		IProfilePictureLoader GetProfilePictureLoader( string fullURL );
	}
}
