/*
 * Places milestone prefabs along the tile track as the view approaches them. Non-last places get
 * chest setup, and the last place's boss, if its prefab has one, goes to a callback.
 * SetUpDefinition makes one place per prefab, Initialize gives each place the last tile of its
 * section and skips places behind the current tile, and OnCameraMoved then creates every pending
 * place that comes in range, in order. ConsumeTileMilestoneChest removes a reached chest after a
 * short delay.
 */
using MideRel.Extensions;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BoardKings.Platformer
{
	public class PlatformerMilestonePlacer : MonoBehaviour, IPlatformerMoveable
	{
		private const float EXTRA_LOAD_RANGE = 10f;
		private static readonly WaitForSeconds DestroyMilestoneDelay = new WaitForSeconds(0.5f);

		[System.Serializable]
		private class MilestonePlace
		{
			public int Index { get; set; }
			public int Tile;
			public bool IsLast { get; set; }
			public GameObject Prefab;
			public GameObject Milestone { get; set; }
		}

		private MilestonePlace[] _milestonePlaces;
		/// <summary>
		/// Next place to spawn; null once the last place has been created.
		/// </summary>
		private MilestonePlace _pendingMilestone;

		private Action<PlatformerBoss> _bossCallback;
		private IPlatformerViewModel _viewModel;

		/// <summary>
		/// Creates one place per prefab, in definition order.
		/// </summary>
		public void SetUpDefinition(PlatformerWorldMilestonesDefinition milestonesDefinition)
		{
			_milestonePlaces = new MilestonePlace[milestonesDefinition.Milestones.Length];

			for (int i = 0; i < _milestonePlaces.Length; i++)
			{
				_milestonePlaces[i] = new MilestonePlace()
				{
					Prefab = milestonesDefinition.Milestones[i]
				};
			}
		}

		/// <summary>
		/// Returns early, leaving callback and view model unset, when there are no places.
		/// </summary>
		public void Initialize(IPlatformerViewModel viewModel, Action<PlatformerBoss> bossCallback)
		{
			if (_milestonePlaces.IsNullOrEmpty())
			{
				return;
			}

			_bossCallback = bossCallback;
			_viewModel = viewModel;

			InitializeMilestoneIndexes();
			InitializeMilestoneTilePlacement(viewModel);

			_pendingMilestone = _milestonePlaces[0];

			// Skips places whose tile is behind the current tile but never moves past the last
			// one; tiles 4, 12 and 20 with current tile 13 leave 20 pending.
			while (_pendingMilestone != null && !_pendingMilestone.IsLast && _pendingMilestone.Tile < viewModel.CurrentTilePosition)
			{
				_pendingMilestone = _milestonePlaces[_pendingMilestone.Index + 1];
			}
		}

		/// <summary>
		/// Only the first non-last place at that tile holding a live milestone is destroyed; its
		/// reference is cleared at once, so a repeat call skips it.
		/// </summary>
		public void ConsumeTileMilestoneChest(int tileIndex)
		{
			for (int i = 0; i < _milestonePlaces.Length; i++)
			{
				if (_milestonePlaces[i].Tile == tileIndex && !_milestonePlaces[i].IsLast)
				{
					if (_milestonePlaces[i].Milestone != null)
					{
						StartCoroutine(DestroyMilestoneRoutine(_milestonePlaces[i].Milestone));
						_milestonePlaces[i].Milestone = null;
						break;
					}
				}
			}
		}

		private IEnumerator DestroyMilestoneRoutine(GameObject milestone)
		{
			yield return DestroyMilestoneDelay;
			Destroy(milestone);
		}

		private void InitializeMilestoneIndexes()
		{
			for (int i = 0; i < _milestonePlaces.Length; i++)
			{
				_milestonePlaces[i].Index = i;
			}

			// Only the final place is marked last; it becomes the boss spot.
			_milestonePlaces[_milestonePlaces.Length - 1].IsLast = true;
		}

		/// <summary>
		/// Tile is the running sum of steps minus 1, so steps 5 and 8 give tiles 4 and 12; there
		/// must be at least as many places as sections.
		/// </summary>
		private void InitializeMilestoneTilePlacement(IPlatformerViewModel viewModel)
		{
			int sum = 0;

			for (int i = 0; i < viewModel.MilestoneSections.Count; i++)
			{
				sum += viewModel.MilestoneSections[i].Steps;
				_milestonePlaces[i].Tile = sum - 1;
			}
		}

		/// <summary>
		/// Creates every pending place in range in one call, since each placement advances the
		/// pending place.
		/// </summary>
		public void OnCameraMoved(float xMovement, PlatformerCamera camera)
		{
			while (_pendingMilestone != null && CheckNextMilestonePlacement(xMovement, camera));
		}

		private bool CheckNextMilestonePlacement(float xMovement, PlatformerCamera camera)
		{
			// In range when the tile is less than 10 units past the view's right side,
			// VirtualPosition + Size.
			bool shouldPlaceMilestone = camera.VirtualPosition + camera.Size + EXTRA_LOAD_RANGE > _pendingMilestone.Tile;

			if (shouldPlaceMilestone)
			{
				// Creation must come before advancing, because chest setup reads the pending
				// place's Index.
				CreatePendingMilestone();
				SetNewPendingMilestone();

				return true;
			}

			return false;
		}

		private void CreatePendingMilestone()
		{
			_pendingMilestone.Milestone = Instantiate(_pendingMilestone.Prefab, transform);
			// The tile number is used directly as the local x.
			_pendingMilestone.Milestone.transform.localPosition = new Vector3(_pendingMilestone.Tile, 0f, 0f);

			if (_pendingMilestone.IsLast)
			{
				TryHandleMilestoneBoss(_pendingMilestone.Milestone);
			}
			else
			{
				TryHandleMilestoneChest(_pendingMilestone.Milestone);
			}
		}

		private void SetNewPendingMilestone()
		{
			_pendingMilestone = _pendingMilestone.IsLast ? null : _milestonePlaces[_pendingMilestone.Index + 1];
		}

		private void TryHandleMilestoneBoss(GameObject milestone)
		{
			PlatformerBoss boss = milestone.GetComponent<PlatformerBoss>();

			if (boss != null)
			{
				_bossCallback.SafeInvoke(boss);
			}
		}

		private void TryHandleMilestoneChest(GameObject milestone)
		{
			PlatformerChestMilestone chest = milestone.GetComponent<PlatformerChestMilestone>();

			if (chest != null)
			{
				chest.Initialize(_pendingMilestone.Index);
			}
		}
	}
}
