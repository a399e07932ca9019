// Stand-in for EZ Camera Shake (EZCameraShake): a shake that fades in, then out, and the offsets it gives each frame.
using UnityEngine;

namespace EZCameraShake
{
	public enum CameraShakeState { FadingIn, FadingOut, Inactive }

	public class CameraShakeInstance
	{
		private readonly float _magnitude, _roughness, _fadeInTime, _fadeOutTime;
		private float _fade, _noiseTime;
		private bool _fadingOut;
		private int _lastFrame = -1;
		private Vector3 _shake;

		public Vector3 PositionInfluence;
		public Vector3 RotationInfluence;

		// The shake fades in over fadeInTime seconds to full strength, then out over fadeOutTime seconds.
		public CameraShakeInstance(float magnitude, float roughness, float fadeInTime, float fadeOutTime)
		{
			_magnitude = magnitude;
			_roughness = roughness;
			_fadeInTime = fadeInTime;
			_fadeOutTime = fadeOutTime;
			_fade = fadeInTime > 0f ? 0f : 1f;
			_fadingOut = fadeInTime <= 0f;
		}

		public CameraShakeState CurrentState
		{
			get
			{
				if (!_fadingOut)
					return CameraShakeState.FadingIn;
				return _fade > 0f ? CameraShakeState.FadingOut : CameraShakeState.Inactive;
			}
		}

		// This frame's shake (each axis within +-magnitude, scaled by the fade); it moves on once per frame.
		public Vector3 UpdateShake()
		{
			if (_lastFrame == Time.frameCount)
				return _shake;
			_lastFrame = Time.frameCount;
			float dt = Time.deltaTime;
			if (!_fadingOut)
			{
				_fade = _fadeInTime > 0f ? Mathf.Min(1f, _fade + dt / _fadeInTime) : 1f;
				_fadingOut = _fade >= 1f;
			}
			else
				_fade = _fadeOutTime > 0f ? Mathf.Max(0f, _fade - dt / _fadeOutTime) : 0f;
			_noiseTime += dt * _roughness;
			_shake = new Vector3(Mathf.Sin(_noiseTime * 7.3f), Mathf.Sin(_noiseTime * 11.1f + 1f), Mathf.Sin(_noiseTime * 5.7f + 2f)) * (_magnitude * _fade);
			return _shake;
		}
	}

	public static class CameraUtilities
	{
		public static Vector3 MultiplyVectors(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		}
	}
}
