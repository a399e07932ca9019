/*
 * Scrolls the landscape by shifting the offset of two material textures instead of moving the
 * transform, at a quarter of the parallax rate, (LayerDeapth − 1) × movement.
 */
using UnityEngine;

namespace BoardKings.Platformer
{
	public class PlatformerLanscape : PlatformerParallaxLayer
	{
		[SerializeField] private MeshRenderer _meshRenderer;
		private Vector2 _offset;
		private Material _mat;

		private void Awake()
		{
			_mat = _meshRenderer.material;
		}

		public override void OnCameraMoved(float xMovement, PlatformerCamera camera)
		{
			_offset.x += xMovement * (LayerDeapth - 1f) / 4f;

			_mat.SetTextureOffset("_MainTex", _offset);
			_mat.SetTextureOffset("_NextTex", _offset);
		}
	}
}
