/*
 * Wraps a FastPool for one glue prefab; Initialize must run before any piece is taken. Pieces come
 * out active with no parent given, and go back inactive under this object.
 */
using UnityEngine;

namespace BoardKings.Platformer
{
	public class PlatformerGluePieceAssetPool : MonoBehaviour
	{
		[SerializeField] private GameObject _gluePiece;

		public GameObject GluePiece { get { return _gluePiece; } }

		private FastPool _gluePool;

		public void Initialize()
		{
			_gluePiece.SetActive(false);
			_gluePool = FastPoolManager.GetPool(_gluePiece, true);
			_gluePool.NotificationType = PoolItemNotificationType.NONE;
			_gluePool.ParentOnCache = false;
		}

		public GameObject GetGluePiece()
		{
			GameObject glue = _gluePool.FastInstantiate(null);
			glue.SetActive(true);

			return glue;
		}

		public void ReturnGlue(GameObject gluePiece)
		{
			gluePiece.SetActive(false);
			gluePiece.transform.SetParent(transform);
			_gluePool.FastDestroy(gluePiece);
		}
	}
}
