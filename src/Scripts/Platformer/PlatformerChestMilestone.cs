/*
 * Gives every chest part the bronze material for milestone index 0 and the silver one for any
 * other index; the milestone placer calls Initialize.
 */
using UnityEngine;

namespace BoardKings.Platformer
{
	public class PlatformerChestMilestone : MonoBehaviour
	{
		[SerializeField] private MeshRenderer[] _chestParts;

		[SerializeField] private Material _bronzeMat;
		[SerializeField] private Material _silverMat;

		public void Initialize(int milestoneIndex)
		{
			InitializeMat(milestoneIndex == 0 ? _bronzeMat : _silverMat);
		}
		
		private void InitializeMat(Material mat)
		{
			foreach (MeshRenderer chestPart in _chestParts)
			{
				chestPart.material = mat;
			}
		}
	}
}
