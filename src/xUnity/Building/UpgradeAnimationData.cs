/*
 * Tuning for one building animation. duration and switchTime are in seconds, the curves are
 * sampled with the elapsed fraction from 0 to 1, and scaleCurves are in x, y, z order.
 */
using System;
using UnityEngine;
namespace BoardKings.Building
{
	[Serializable]
	public class UpgradeAnimationData
	{
		[SerializeField] public float duration = 1.0f;
		[SerializeField] public float switchTime = 0.5f;
		[SerializeField] public AnimationCurve yPositionCurve = new AnimationCurve();
		[SerializeField] public AnimationCurve yRotationCurve = new AnimationCurve();
		[SerializeField] public AnimationCurve[] scaleCurves = new AnimationCurve[] { (new AnimationCurve()), (new AnimationCurve()), (new AnimationCurve()) };
	}
}
