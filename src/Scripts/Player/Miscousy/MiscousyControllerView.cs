/*
 * Shows pooled bubble prefabs on the main UI canvas; Initialize must run before ShowBubble, since
 * it stores the canvas and builds the pool.
 */
using System.Collections;
using BoardKings.GUI.UICanvas;
using BoardKings.Player.Base;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace BoardKings.Player.Miscousy
{
	public class MiscousyControllerView : View
	{
		private const float TIME_TO_SHOW_BUBBLE = 0.3f;
		
		[SerializeField] private GameObject miscousyPrefab;

		private FastPool _miscousyPool;

		private IMainUICanvas _uiCanvas;
		
		public void Initialize( IMainUICanvas uiCanvas )
		{
			_uiCanvas = uiCanvas;
			InitializePool();	
		}
		
		/// <summary>
		/// Each call takes its own bubble, parents it to the canvas without keeping its world
		/// position, and places it by converting the world position through the main camera. The
		/// bubble goes back to the pool after 0.3 seconds, so overlapping calls show several
		/// bubbles at once.
		/// </summary>
		private IEnumerator ShowBubbleCorutine( Vector3 position )
		{
			GameObject bubble = _miscousyPool.FastInstantiate();
			bubble.transform.SetParent( _uiCanvas.Canvas.transform, false );
			bubble.GetComponent<RectTransform>().anchoredPosition = _uiCanvas.GetCanvasPosition( Camera.main, position );
			yield return new WaitForSeconds( TIME_TO_SHOW_BUBBLE );
			_miscousyPool.FastDestroy( bubble );
		}

		public void ShowBubble( Vector3 position )
		{
			StartCoroutine( ShowBubbleCorutine( position ) );
		}

		private void InitializePool()
		{
			_miscousyPool = FastPoolManager.CreatePool( miscousyPrefab, true );
			_miscousyPool.NotificationType = PoolItemNotificationType.None;
			_miscousyPool.ParentOnCache = true;
		}
	}
}
