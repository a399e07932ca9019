/*
 * Moves this transform to a tile in a coroutine-driven jump. The configured jump curve is rebuilt
 * so it starts at the current height and lands on the target height; each frame then lerps
 * position and rotation by normalized time, takes the height from that curve, and adds optional
 * curve-driven tilts.
 */
using System;
using System.Collections;
using BoardKings.Player;
using MideRel.Extensions;
using UnityEngine;

namespace BoardKings.Utils.Animations
{
	public class Jumper : MonoBehaviour
	{
		public IEnumerator AnimateToTile(PlayerStepAnimationData animationData, Vector3 finalPosition, Quaternion finalRotation,
			float distanceToNextTile, float animationPlaybackSpeed = 1f, Action ticked = null, Action onFinished = null)
		{
			var adjustedJumpCurve = GetAdjustedJumpCurve(animationData.JumpCurve, finalPosition.y);
			var animationPostDelay = animationData.PostStepDelay;

			// Duration grows with distance and with animationPlaybackSpeed, so larger speed values
			// lengthen the jump: 0.4s per step over 2 tiles at speed 1 gives 0.8s.
			var animationDuration = animationData.StepDuration * distanceToNextTile * animationPlaybackSpeed;

			var jumpFromPosition = transform.position;
			var fromRotation = transform.rotation;

			var elapsed = 0f;
			do
			{
				if (elapsed > 0)
					yield return null;

				// Clamping makes the last t exactly 1, so the loop ends on finalPosition and
				// finalRotation.
				elapsed = Mathf.Min(elapsed + Time.deltaTime, animationDuration);

				var t = elapsed / animationDuration;

				var localHeight = adjustedJumpCurve.Evaluate(t);

				var currentJumpBasePosition = Vector3.Lerp(jumpFromPosition, finalPosition, t);
				currentJumpBasePosition.y = localHeight;

				transform.position = currentJumpBasePosition;

				transform.rotation = Quaternion.Lerp(fromRotation, finalRotation, t);

				// Curve values are scaled by 90 into degrees and applied after the rotation lerp;
				// curves with fewer than two keys are ignored.
				if (animationData.VerticalRotationCurve != null && animationData.VerticalRotationCurve.length >= 2)
					transform.RotateAround(transform.position, transform.right, animationData.VerticalRotationCurve.Evaluate(t) * 90);

				if (animationData.HorizontalRotationCurve != null && animationData.HorizontalRotationCurve.length >= 2)
					transform.RotateAround(transform.position, transform.up, animationData.HorizontalRotationCurve.Evaluate(t) * 90);

				ticked.SafeInvoke();
			} while (elapsed < animationDuration);

			onFinished.SafeInvoke();

			if (animationPostDelay > 0)
				yield return new WaitForSeconds(animationPostDelay);
		}

		private AnimationCurve GetAdjustedJumpCurve(AnimationCurve additionCurve, float nextTileHeight)
		{
			var keys = additionCurve.keys;

			keys[0].value = transform.position.y;
			for (var i = 1; i < keys.Length - 1; i++)
			{
				// Middle keys become offsets above a straight line between the two heights: going
				// from y 0 to 2, a key at time 0.5 with value 1 ends at 2.
				var y = Mathf.Lerp(transform.position.y, nextTileHeight, keys[i].time);
				keys[i].value += y;
			}

			keys[keys.Length - 1].value = nextTileHeight;

			return new AnimationCurve(keys);
		}
	}
}
