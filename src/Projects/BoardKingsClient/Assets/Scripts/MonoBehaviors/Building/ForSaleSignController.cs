/*
 * Sizes and places a sign. The image edge scales linearly with tile count, and positioning parents
 * the sign at a pivot and turns it to face a direction.
 */
namespace BoardKings.Building
{
	using UnityEngine;

	public class ForSaleSignController : MonoBehaviour
	{

		// Editor properties
		[SerializeField]
		private RectTransform _landMarkingImageRectTransform;
		[SerializeField]
		private float _edgeSizePerTile = 400f;

		public void SetTileSize(int edgeTiles)
		{
			// Example: 2 edge tiles at 400 per tile gives a sizeDelta of 800 by 800.
			_landMarkingImageRectTransform.sizeDelta = new Vector2(edgeTiles, edgeTiles) * _edgeSizePerTile;
		}

		public void PositionAt(Transform pivot, Vector3 direction)
		{
			this.transform.SetParent(pivot);
			this.transform.localPosition = Vector3.zero;
			this.transform.localRotation = Quaternion.LookRotation(direction, Vector3.up);
		}
	}
}
