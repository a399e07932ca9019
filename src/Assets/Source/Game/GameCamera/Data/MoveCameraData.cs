/*
 * Carries one camera move request: target position and look-at point, whether to snap, and
 * optional duration and rotation.
 */
using UnityEngine;

namespace BoardKings.GameCamera.Data
{
	public class MoveCameraData
	{
		public Vector3 WorldPosition { get; set; }

		public Vector3 LookAt { get; set; }

		public bool Immediate { get; set; }

		public float? Duration { get; set; }

		public Quaternion? Rotation { get; set; }

		public bool ReleaseCameraOnFinish { get; set; }

		public MoveCameraData ()
		{
		}
	}
}
