/*
 * Pooled shelf slot that keeps a row of pooled gatcha box objects along local forward, spaced by
 * _gatchaOffsetZ and skinned with the shelf skin. DropGatchaLoadNext takes the front box, appends
 * a new box at the back, slides the rest one spacing forward, and tweens the front box down while
 * rotating it. When the drop tween completes, the leftover tweens are destroyed, the dropped box
 * returns to the pool and DropAnimationFinished fires. When the slot itself returns to its pool,
 * it returns all its boxes and forgets the skin.
 */
using System;
using System.Collections.Generic;
using MideRel.Extensions;
using MideRel.JellyTween;
using MideRel.JellyTween.Base;
using MideRel.JellyTween.Base.Easing;
using BoardKings.Themes.Data;
using BoardKings.Utils;
using UnityEngine;

namespace BoardKings.Gatcha
{
	public class GatchaShelfSlotView : MonoBehaviour, IFastPoolItem
	{
		[SerializeField]
		private GameObject _gatchaPrefab;

		[SerializeField]
		private float _gatchaOffsetZ;

		[SerializeField]
		private float _dropAnimationTime = 1f;

		[SerializeField]
		private EaseType _dropAnimationEase = EaseType.linear;

		[SerializeField]
		private EaseType _dropRotationAnimationEase = EaseType.linear;

		private MoveTween _dropAnimationTween;
		private RotateTween _dropRotationAnimationTween;

		/// <summary>
		/// Ordered front first: index 0 is the next box to drop.
		/// </summary>
		private List<GameObject> _currentGatchas = new List<GameObject>(); 

		private GameObject _targetDropGatcha;
		private Vector3 _dropStartPosition;
		private Vector3 _targetDropPosition;
		private IPlayerSkinAssets _shelfSkin;

		public event Action<GatchaShelfSlotView> DropAnimationFinished;

		/// <summary>
		/// Re-skins existing boxes first. If the slot already has at least as many boxes as
		/// requested, it adds nothing. Otherwise it places one box per entry at z = 0, d, 2d, and
		/// so on; with d = 0.5 and three entries, the boxes sit at 0, 0.5 and 1.
		/// </summary>
		public void LoadGatchas(List<BaseGatchaData> gatchas, IPlayerSkinAssets gatchaSkin)
		{
			// Must be set before any box is borrowed, because BorrowGatchaBox skins with this
			// value.
			_shelfSkin = gatchaSkin;
			ThemeCurrentGatchas();
			if (_currentGatchas.Count >= gatchas.Count)
			{
				return;
			}

			Vector3 currentPosition = Vector3.zero;
			for (int i = 0; i < gatchas.Count; i++)
			{
				AddGatcha(gatchas[i], currentPosition);
				currentPosition += Vector3.forward * _gatchaOffsetZ;
			}
		}

		private void ThemeCurrentGatchas()
		{
			foreach (GameObject gatcha in _currentGatchas)
			{
				gatcha.ChangeSkin(_shelfSkin, Utils.ThemeStrategies.GatchaThemeLitStrategy.Instance);
			}
		}

		private void AddGatcha(BaseGatchaData gatchaData, Vector3 localPosition)
		{
			GameObject gatchaGO = BorrowGatchaBox();
			gatchaGO.transform.SetParent(transform, false);
			gatchaGO.transform.localPosition = localPosition;
			// Each box faces opposite to the slot's forward.
			gatchaGO.transform.forward = -transform.forward;
			_currentGatchas.Add(gatchaGO);
		}

		public void OnFastInstantiate()
		{
		}

		public void OnFastDestroy()
		{
			foreach (GameObject gatcha in _currentGatchas)
			{
				ReturnGatchaBox(gatcha);
			}
			_currentGatchas.Clear();
			_shelfSkin = null;
		}

		private FastPool GetGatchaPool()
		{
			return FastPoolManager.GetPool(_gatchaPrefab, true);
		}

		/// <summary>
		/// toY is the world height the front box drops to.
		/// </summary>
		public void DropGatchaLoadNext(BaseGatchaData nextGatcha, float toY)
		{
			_targetDropGatcha = _currentGatchas.PopFirst();
			GameObject lastGatcha = _currentGatchas.GetLast();
			// The new box goes one spacing behind the current last box. After the shift below, it
			// ends where that last box was: boxes at 0, 0.5 and 1 drop the 0, add one at 1.5, then
			// shift to 0, 0.5 and 1.
			Vector3 nextGatchaLocalPos = lastGatcha.transform.localPosition + Vector3.forward * _gatchaOffsetZ;
			AddGatcha(nextGatcha, nextGatchaLocalPos);
			_dropStartPosition = _targetDropGatcha.transform.position;
			// Moves along the box's down axis by its height above toY. When the box's up is world
			// up, a box at y=3 with toY=1 moves 2 units and lands exactly at y=1.
			_targetDropPosition = _dropStartPosition + (-_targetDropGatcha.transform.up) * (_dropStartPosition.y - toY);
			foreach (GameObject gatcha in _currentGatchas)
			{
				Vector3 toLocalPosition = gatcha.transform.localPosition - Vector3.forward * _gatchaOffsetZ;
				Vector3JellyTween.Play<MoveTween>(gatcha.gameObject, toLocalPosition, _dropAnimationTime, EaseType.linear);
			}
			_dropAnimationTween = Vector3JellyTween.Play<MoveTween>(_targetDropGatcha.gameObject, _targetDropPosition, _dropAnimationTime, _dropAnimationEase);
			_dropAnimationTween.OnTweenComplete = OnDropTweenComplete;
			// Rotation toward -90° about X runs over the same duration as the drop.
			_dropRotationAnimationTween =
				Vector3JellyTween.Play<RotateTween>(_targetDropGatcha.gameObject, -Vector3.right * 90f, _dropAnimationTime, _dropRotationAnimationEase);
		}

		/// <summary>
		/// The callback is cleared first and the event is raised last, so listeners see the row
		/// settled and the dropped box already back in the pool. The MoveTween components left on
		/// the remaining boxes are removed so they do not linger on pooled objects.
		/// </summary>
		private void OnDropTweenComplete()
		{
			_dropAnimationTween.OnTweenComplete = null;
			foreach (GameObject gatcha in _currentGatchas)
			{
				MoveTween gachaMoveTween = gatcha.GetComponent<MoveTween>();
				if (gachaMoveTween != null)
				{
					Destroy(gachaMoveTween);
				}
			}
			Destroy(_dropAnimationTween);
			Destroy(_dropRotationAnimationTween);
			ReturnGatchaBox(_targetDropGatcha);
			DropAnimationFinished.SafeInvoke(this);
		}

		private void OnDropAnimationProgress(float ratio)
		{
			_targetDropGatcha.transform.position = Vector3.Lerp(_dropStartPosition, _targetDropPosition, ratio);
		}

		/// <summary>
		/// Every borrowed box is skinned with the current shelf skin.
		/// </summary>
		private GameObject BorrowGatchaBox()
		{
			GameObject borrowedGatchaGO = GetGatchaPool().FastInstantiate(transform);
			borrowedGatchaGO.ChangeSkin(_shelfSkin, Utils.ThemeStrategies.GatchaThemeLitStrategy.Instance);
			return borrowedGatchaGO;
		}
		
		/// <summary>
		/// The skin is cleaned before the box goes back to the pool, so reused boxes start
		/// unskinned.
		/// </summary>
		private void ReturnGatchaBox(GameObject targetGatcha)
		{
			targetGatcha.CleanSkin(Utils.ThemeStrategies.GatchaThemeLitStrategy.Instance);
			GetGatchaPool().FastDestroy(targetGatcha);
		}
	}
}
