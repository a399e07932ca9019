/*
 * Camera input contract: a ProcessInput call, plus signals for pan start, pan updates carrying two
 * Vector2 values, pan finish and touch finish.
 */
using strange.extensions.signal.impl;
using UnityEngine;

namespace BoardKings.MaxCamera
{
	public interface ICameraMaxInput
	{
		void ProcessInput();

		Signal StartPan { get; }

		Signal<Vector2, Vector2> ProcessPan { get; }

		Signal FinishPan { get; }

		Signal FinishTouch { get; }
	}
}
