/*
 * Shows or removes a single pooled brick collectible under this tile's transform. The pool is
 * created on first show and reused after that. At most one driver is tracked at a time, in
 * _tileCollectibleDriver. Removal detaches the driver at once and returns its object to the pool
 * only after its hide promise resolves.
 */
using BoardKings.Layouts;
using RSG;
using UnityEngine;

namespace BoardKings.Board
{
	public class TileCollectibleController : MonoBehaviour
	{
		[SerializeField] private GameObject _tileCollectiblePrefab;

		private TileCollectibleDriver _tileCollectibleDriver;

		private FastPool _collectibleItemsPool;

		public void ShowHideBrickItem(bool show, bool immediate = false)
		{
			if (show)
			{
				CreateBrick();
			}
			else
			{
				RemoveBrick(immediate);
			}
		}

		private void CreateBrick()
		{
			// Repeated show calls do nothing while a brick exists.
			if (_tileCollectibleDriver != null)
				return;

			InitializeBrickPool();

			_tileCollectibleDriver = _collectibleItemsPool.FastInstantiate<TileCollectibleDriver>(transform);
			_tileCollectibleDriver.transform.localPosition = Vector3.zero;
			_tileCollectibleDriver.transform.localRotation = Quaternion.identity;

			_tileCollectibleDriver.Initialize();
		}

		private void RemoveBrick(bool immediate)
		{
			if (_tileCollectibleDriver == null)
				return;

			// Captured before the field is cleared, so the deferred pool return still knows which
			// object to release.
			var doomedBrick = _tileCollectibleDriver.gameObject;
			_tileCollectibleDriver.Hide(immediate).Then(() => { _collectibleItemsPool.FastDestroy(doomedBrick); });
			// Cleared at once, so a later show can create a new brick while the old one is still
			// hiding.
			_tileCollectibleDriver = null;
		}

		private void InitializeBrickPool()
		{
			if (_collectibleItemsPool != null)
				return;

			_collectibleItemsPool = FastPoolManager.CreatePool(_tileCollectiblePrefab, true, 0, 0);
			_collectibleItemsPool.NotificationType = PoolItemNotificationType.Nothing;
			_collectibleItemsPool.ParentOnCache = true;
		}
	}
}
