/*
 * Animates the quest progress bar advancing by one level. Star markers slide one anchor to the
 * left, the slider shrinks from half to empty, and the bound graphics blend from the previous
 * building type's color to the active one's. InitializeProgressAnimation sets the colors and star
 * labels and hides the next-score display. Animate then runs a coroutine whose promise resolves
 * once the motion ends and the next-score display appears. Reset snaps each star back to its own
 * anchor's x.
 */
using BoardKings.Building;
using BoardKings.Scriptables;
using RSG;
using System.Collections;
using UnityEngine;

namespace BoardKings.GUI.QuestMenuPanel
{
	public class QuestMenuProgressBarAnimationMover : MonoBehaviour
	{
		[SerializeField]
		private float _duration;
		[SerializeField]
		private float _startDelay;
		[SerializeField]
		private AnimationCurve _curve;
		[SerializeField]
		private RectTransform _star1Anchor;
		[SerializeField]
		private RectTransform _star2Anchor;
		[SerializeField]
		private RectTransform _star3Anchor;
		[SerializeField]
		private RectTransform _star4Anchor;
		[SerializeField]
		private RectTransform _star1;
		[SerializeField]
		private RectTransform _star2;
		[SerializeField]
		private RectTransform _star3;
		[SerializeField]
		private RectTransform _star4;
		[SerializeField]
		private UnityEngine.UI.Text _starNumber1;
		[SerializeField]
		private UnityEngine.UI.Text _starNumber2;
		[SerializeField]
		private UnityEngine.UI.Text _starNumber3;
		[SerializeField]
		private UnityEngine.UI.Text _starNumber4;
		[SerializeField]
		private UnityEngine.UI.Slider _slider;
		[SerializeField]
		private UnityEngine.UI.Graphic[] _colorBoundStuff;
		[SerializeField]
		private GameObject[] _toDeactivateObjects;
		[SerializeField]
		private Animator _nextScoreAnimator;
		
		private static readonly int HideHash = Animator.StringToHash("Hide");
		private static readonly int AppearHash = Animator.StringToHash("Appear");

		private float _value;
		private Color _fromColor;
		private Color _toColor;

		/// <summary>
		/// Only x changes, so each star keeps its own height and depth.
		/// </summary>
		public void Reset()
		{
			_star1.position = new Vector3(_star1Anchor.position.x, _star1.position.y, _star1.position.z);
			_star2.position = new Vector3(_star2Anchor.position.x, _star2.position.y, _star2.position.z);
			_star3.position = new Vector3(_star3Anchor.position.x, _star3.position.y, _star3.position.z);
			_star4.position = new Vector3(_star4Anchor.position.x, _star4.position.y, _star4.position.z);
		}

		public void InitializeProgressAnimation(BuildingType previousProgressionType, BuildingType activeProgressionType, int progressionLevel)
		{
			_fromColor = BKGraphicSettings.Settings.GetBuildingTypeColor(previousProgressionType);
			_toColor = BKGraphicSettings.Settings.GetBuildingTypeColor(activeProgressionType);

			for (int i = 0; i < _toDeactivateObjects.Length; i++)
			{
				_toDeactivateObjects[i].SetActive(false);
			}

			_nextScoreAnimator.SetTrigger(HideHash);

			ChangeColor(_fromColor);

			// Labels run from one below to two above the level: level 5 gives 4, 5, 6 and 7.
			_starNumber1.text = (progressionLevel - 1).ToString();
			_starNumber2.text = progressionLevel.ToString();
			_starNumber3.text = (progressionLevel + 1).ToString();
			_starNumber4.text = (progressionLevel + 2).ToString();
		}

		public IPromise Animate()
		{
			Promise promise = new Promise();
			StartCoroutine(UpdateRoutine(promise));
			return promise;
		}

		private IEnumerator UpdateRoutine(Promise promise)
		{
			// Drawing the start state before the delay keeps the layout at value 0 while waiting.
			_value = 0f;
			UpdateOnce();
			yield return new WaitForSeconds(_startDelay);
			float timePassed = 0f;
			while (timePassed < _duration)
			{
				_value = _curve.Evaluate(timePassed / _duration);
				UpdateOnce();
				// Time is added after sampling, so the first frame samples the curve at 0.
				timePassed += Time.deltaTime;
				yield return null;
			}

			// The loop stops before reaching the full duration, so the end state is forced to
			// exactly 1 whatever the curve returns.
			_value = 1f;
			UpdateOnce();

			_nextScoreAnimator.SetTrigger(AppearHash);

			promise.Resolve();
		}

		private void UpdateOnce()
		{
			MoveStar(_star1Anchor, _star2Anchor, _star2);
			MoveStar(_star2Anchor, _star3Anchor, _star3);
			MoveStar(_star3Anchor, _star4Anchor, _star4);

			MoveSlider();

			SetColor();
		}

		/// <summary>
		/// Moves star along x from source toward destination by _value: with source x 200,
		/// destination x 100 and _value 0.25, x becomes 175. No clamping, so curve overshoot moves
		/// stars past their anchors.
		/// </summary>
		private void MoveStar(RectTransform destination, RectTransform source, RectTransform star)
		{
			float distance = destination.position.x - source.position.x;
			float distancePassed = distance * _value;
			float postition = source.position.x + distancePassed;
			star.position = new Vector3(postition, star.position.y, star.position.z);

		}

		private void MoveSlider()
		{
			// At value 0 this gives 0.5, at 0.5 it gives 0.25, and at 1 it gives 0.
			_slider.value = (1 - _value) / 2;
		}

		private void SetColor()
		{
			// Mathf.Lerp clamps its factor to 0..1, so curve overshoot never pushes the color past
			// either endpoint.
			ChangeColor(new Color(Mathf.Lerp(_fromColor.r, _toColor.r, _value),
					Mathf.Lerp(_fromColor.g, _toColor.g, _value),
					Mathf.Lerp(_fromColor.b, _toColor.b, _value),
					Mathf.Lerp(_fromColor.a, _toColor.a, _value)));
		}

		private void ChangeColor(Color color)
		{
			for (int i = 0; i < _colorBoundStuff.Length; i++)
			{
				_colorBoundStuff[i].color = color;
			}
		}
	}
}
