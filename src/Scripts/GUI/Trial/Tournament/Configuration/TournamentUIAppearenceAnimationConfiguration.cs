/*
 * Serializable inspector settings for a tournament panel's appearance effect: a mask sprite, plus
 * a particle prefab with its position and rotation.
 */
using System;
using UnityEngine;

namespace BoardKings.GUI.Trial.Tournament.Configuration
{
	[Serializable]
	public class TournamentUIAppearenceAnimationConfiguration
	{
		public Sprite AppearenceMaskSprite;
		public GameObject AppearenceParticlesPrefab;
		public Vector3 AppearenceParticlePosition;
		public Vector3 AppearenceParticleRotation;
	}
}
