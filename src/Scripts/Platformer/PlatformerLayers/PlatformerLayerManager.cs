/*
 * Clones a world layer setup under itself and drives its glue layers. SetUpLayers must come first;
 * Initialize then gives each section a tile range from the view model's milestone steps, and every
 * camera move is forwarded to all of them.
 */
using UnityEngine;

namespace BoardKings.Platformer
{
	public class PlatformerLayerManager : MonoBehaviour, IPlatformerMoveable
	{
		private const int SECTION_SIZE = 10;

		private PlatformerWorldLayers _layers;

		public void SetUpLayers(PlatformerWorldLayers layers)
		{
			_layers = Instantiate(layers, transform);
		}

		public void Initialize(PlatformerCamera camera, IPlatformerViewModel viewModel)
		{
			foreach (PlatformerGluePieceAssetPool pool in _layers.AssetPools)
			{
				pool.Initialize();
			}

			// A count mismatch aborts before any layer gets a range or is initialized.
			if (viewModel.MilestoneSections.Count != _layers.Sections.Length)
			{
				Debug.LogError("Wrong milestone count for this platformer setup");
				return;
			}

			int sum = 0;
			for (int i = 0; i < viewModel.MilestoneSections.Count; i++)
			{
				int steps = viewModel.MilestoneSections[i].Steps;

				// The first section starts SECTION_SIZE before tile 0, so steps 5 and 8 give
				// ranges −10..5 and 5..13.
				int sectionRangeStart = i == 0 ? -SECTION_SIZE : sum;
				foreach (PlatformerParallaxGlueLayer layer in _layers.Sections[i].Layers)
				{
					layer.SetNewRange(sectionRangeStart, sum + steps);
				}

				sum += viewModel.MilestoneSections[i].Steps;
			}

			foreach (PlatformerWorldLayers.Section section in _layers.Sections)
			{
				foreach (PlatformerParallaxGlueLayer layer in section.Layers)
				{
					layer.Initialize(camera);
				}
			}
		}

		public void OnCameraMoved(float xMovement, PlatformerCamera camera)
		{
			foreach (PlatformerWorldLayers.Section section in _layers.Sections)
			{
				foreach (PlatformerParallaxGlueLayer layer in section.Layers)
				{
					layer.OnCameraMoved(xMovement, camera);
				}
			}
		}
	}
}
