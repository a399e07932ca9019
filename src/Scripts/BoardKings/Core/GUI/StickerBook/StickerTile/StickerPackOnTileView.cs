/*
 * Sets the material and particle color of a board-tile pack from a skin, or puts on the fallback
 * material when there is no skin.
 */
using BoardKings.StickerSystem;
using MideRel.Extensions;
using UnityEngine;

namespace BoardKings.GUI.StickerBook
{
	public class StickerPackOnTileView : strange.extensions.mediation.impl.View
	{
		[SerializeField]
		private Renderer _packRenderer;
		[SerializeField]
		private ParticleSystem _particleSystem;
		
		public void SetSkin(StickerPackSkin skin)
		{
			if(skin == null)
			{
				// With no skin, only the material changes; the particle color keeps whatever it
				// had before.
				SetPackSkinMaterial(StickerExtensions.GetFallbackPackOnTileMaterial());
				return;
			}
			SetPackSkinMaterial(skin.PackOnBoardMaterial);
			SetPackParticlesColor(skin.PackColor);
		}

		private void SetPackSkinMaterial(Material packSkinPackOnBoardMaterial)
		{
			if(packSkinPackOnBoardMaterial == null)
			{
				// A null material leaves the current renderer material in place.
				return;
			}
			_packRenderer.material = packSkinPackOnBoardMaterial;
		}

		private void SetPackParticlesColor(Color particleStartColor)
		{
			var main = _particleSystem.main;
			// The two-color gradient makes each particle's start color fall between the pack color
			// and white.
			main.startColor = new ParticleSystem.MinMaxGradient(particleStartColor, Color.white);
		}
	}
}
