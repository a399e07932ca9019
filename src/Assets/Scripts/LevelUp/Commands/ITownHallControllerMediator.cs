/*
 * Creates the town hall office from a Resources prefab on first use, caches its camera and
 * sequence animator, and plays its enter animation. The mayor can be set before or after the
 * office exists: it is stored and applied once the office is created. InitializeTownHall must run
 * before ResetAnimator, PlayEnterTownhall or ToggleTownhallOffice, which all use the cached office
 * and animator.
 */
using BoardKings.Board;
using BoardKings.Board.Data;
using BoardKings.Board.Signals;
using BoardKings.GameCamera;
using BoardKings.Utils.Animation;
using RSG;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace BoardKings.LevelUp
{
	public class TownHallControllerView : View
	{
		public Camera TownHallCamera { get { return _townhallCamera; } }

		[SerializeField]
		private string _townhallPrefabPath;

		private BasicAnimationState _townhallEnterAnimationState;

		private TownHallOffice _townhallHolder;
		private Animator _townhallSequenceAnimator;
		private Camera _townhallCamera;

		private GameObject _currentMayor;

		private readonly int PLAY_TRIGGER_HASH = Animator.StringToHash("Play");
		private readonly int ENTER_TOWNHALL_ANIMATION_HASH = Animator.StringToHash("Mayor_Office_Enter");

		public void InitializeTownHall()
		{
			// Only the first call loads and instantiates the prefab; later calls just disable the
			// office camera again.
			if (_townhallHolder == null)
			{
				var prefabAsset = Resources.Load(_townhallPrefabPath);
				var prefab = Instantiate(prefabAsset, transform, false) as GameObject;

				_townhallHolder = prefab.GetComponent<TownHallOffice>();
				_townhallCamera = _townhallHolder.OfficeCamera;
				_townhallSequenceAnimator = _townhallHolder.SequenceAnimator;

				// A mayor stored before the office existed is applied now; a stored null changes
				// nothing here.
				if (_currentMayor != null)
				{
					_townhallHolder.SetMayor(_currentMayor);
				}
			}

			TownHallCamera.enabled = false;
		}

		public void SetMayor(GameObject mayorPrefab)
		{
			_currentMayor = mayorPrefab;
			if (_townhallHolder == null)
			{
				return;
			}

			if (mayorPrefab == null)
			{
				_townhallHolder.ShowDefaultMayor();
			}
			else
			{
				_townhallHolder.SetMayor(mayorPrefab);
			}
		}

		public void ResetAnimator()
		{
			// Rebind plus Update(0) puts the animator back in its default state, so the enter
			// sequence starts over each time it is played.
			_townhallSequenceAnimator.Rebind();
			_townhallSequenceAnimator.Update(0);
			_townhallSequenceAnimator.enabled = true;
		}

		public IPromise PlayEnterTownhall()
		{
			_townhallEnterAnimationState = _townhallSequenceAnimator.GetBehaviour<BasicAnimationState>();
			// The exit promise is requested before the Play trigger is set, so it is already
			// waiting when the Mayor_Office_Enter state starts and ends.
			var promise = _townhallEnterAnimationState.GetExitPromise(ENTER_TOWNHALL_ANIMATION_HASH);
			_townhallSequenceAnimator.SetTrigger(PLAY_TRIGGER_HASH);

			return promise;
		}

		public void ToggleTownhallOffice(bool show)
		{
			Utils.GameObjectUtils.SafeSetActive(_townhallHolder.gameObject, show);
		}
	}
}
