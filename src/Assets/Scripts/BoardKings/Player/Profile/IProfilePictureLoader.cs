/*
 * Loader that delivers a Sprite through a settable callback and can be reset.
 */
using System;
using UnityEngine;

namespace BoardKings.Player.Profile
{
	public interface IProfilePictureLoader
	{
		Action<Sprite> UpdateSprite { get; set; }

		void Reset();
	}
}
