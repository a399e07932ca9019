/*
 * Plays a building's creation or upgrade animation. It triggers an animator and, in a coroutine,
 * drives the target's height, Y rotation and scale from the curves of the chosen
 * UpgradeAnimationData. At the data's switch time it raises OnUpgradeSwitchBuilding once and moves
 * the height offset from the current building to the next one. When the elapsed fraction reaches
 * one, it raises OnUpgradeAnimationComplete and accepts new requests again.
 */
using System.Collections;
using strange.extensions.mediation.impl;
using UnityEngine;
using strange.extensions.signal.impl;
using BoardKings.Building.Signals;

namespace BoardKings.Building
{
	public class UpgradeAnimationController : View
	{
		[SerializeField]
		GameObject _animationTarget;
		[SerializeField]
		Animator _animator;

		[SerializeField]
		UpgradeAnimationData _creationAnimationCurves = new UpgradeAnimationData();
		[SerializeField]
		UpgradeAnimationData _upgradeAnimationCurves = new UpgradeAnimationData();
		[SerializeField]
		UpgradeAnimationData _dependancyUpgradeAnimationCurves = new UpgradeAnimationData();

		float _duration;
		float _upgradeSwitchTime;
		bool _isSwitched;

		static readonly int AnimationTriggerCreation = Animator.StringToHash("Creation");
		static readonly int AnimationTriggerUpgrade = Animator.StringToHash("Upgrade");
		static readonly int AnimationTriggerDependencyUpgrade = Animator.StringToHash("DependencyUpgrade");

		const float COMPLETE_TIME_FRACTION = 1.0f;
		const float FULL_ROTATION = 360.0f;

		bool _isAnimating;
		float _time;

		public Signal OnUpgradeSwitchBuilding {get;private set;}
		public Signal OnUpgradeAnimationComplete {get;private set;}

		public UpgradeAnimationController()
		{
			OnUpgradeAnimationComplete = new Signal();
			OnUpgradeSwitchBuilding = new Signal();
		}
        
		public void PlayUpgradeAnimation(UpgradeAnimationType animationType, float currentOffset, float nextOffset, float baseOffset)
		{
			// Requests made while an animation is running are dropped, not queued.
			if (_isAnimating)
			{
				return;
			}

			_isAnimating = true;
			_time = 0.0f;
			_isSwitched = false;
			UpgradeAnimationData animationData;


			if (animationType == UpgradeAnimationType.Creation)
			{
				_animator.SetTrigger(AnimationTriggerCreation);
				animationData = _creationAnimationCurves;
			}
			else if (animationType == UpgradeAnimationType.Upgrade)
			{
				_animator.SetTrigger(AnimationTriggerUpgrade);
				animationData = _upgradeAnimationCurves;
			}
			else
			{
				// Any type other than Creation or Upgrade falls through to the dependency-upgrade
				// trigger and curves.
				_animator.SetTrigger(AnimationTriggerDependencyUpgrade);
				animationData = _dependancyUpgradeAnimationCurves;
			}

			_duration = animationData.duration;
			_upgradeSwitchTime = animationData.switchTime;

			StartCoroutine(AnimateBuilding(animationData, currentOffset, nextOffset, baseOffset));
		}

		IEnumerator AnimateBuilding(UpgradeAnimationData animationData, float prevOffset, float nextOffset, float baseOffset)
		{
			Vector3 evaluatedPosition = new Vector3();
			Vector3 evaluatedRotation = new Vector3();
			Vector3 evaluatedScale = new Vector3();
			float timeFraction = 0.0f;


			while (timeFraction < COMPLETE_TIME_FRACTION)
			{
				_time += Time.deltaTime;
				// Elapsed time divided by duration gives the curve input; with a duration of 1 s
				// and 0.25 s elapsed, the input is 0.25.
				timeFraction = _time / _duration;

				evaluatedPosition = _animationTarget.transform.position;
				float summedOffset;
				// Before the switch time the height is based on the current building's offset, and
				// after it on the next building's offset.
				if (_time < _upgradeSwitchTime){
					summedOffset = -prevOffset - baseOffset;
				}else{
					summedOffset = -nextOffset - baseOffset;
				}
				// The curve value scales the negated offset sum, and baseOffset is added back.
				// With curve 0.5, prevOffset 2 and baseOffset 1, y = 0.5 × -3 + 1 = -0.5.
				evaluatedPosition.y = animationData.yPositionCurve.Evaluate(timeFraction) * summedOffset + baseOffset;
				_animationTarget.transform.position = evaluatedPosition;

				evaluatedRotation = _animationTarget.transform.rotation.eulerAngles;
				// The rotation curve gives a fraction of a full turn, so 0.5 means 180 degrees
				// around Y; the other axes are kept.
				evaluatedRotation.y = animationData.yRotationCurve.Evaluate(timeFraction) * FULL_ROTATION;
				_animationTarget.transform.rotation = Quaternion.Euler(evaluatedRotation);

				// scaleCurves must hold at least three curves, read as x, y and z in that order.
				evaluatedScale.x = animationData.scaleCurves[0].Evaluate(timeFraction);
				evaluatedScale.y = animationData.scaleCurves[1].Evaluate(timeFraction);
				evaluatedScale.z = animationData.scaleCurves[2].Evaluate(timeFraction);

				_animationTarget.transform.localScale = evaluatedScale;

				if (_time >= _upgradeSwitchTime && _isSwitched == false)
				{
					OnUpgradeSwitchBuilding.Dispatch();
					_isSwitched = true;
				}

				yield return new WaitForEndOfFrame();
			}

			_isAnimating = false;
			OnUpgradeAnimationComplete.Dispatch();
		}
	}
}
