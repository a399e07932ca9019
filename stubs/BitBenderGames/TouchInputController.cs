// Stand-in for BitBender Games' Mobile Touch Camera (BitBenderGames.TouchInputController): the gesture events a camera listens to; there is no touch screen, so they are never raised.
using System;
using UnityEngine;

namespace BitBenderGames
{
	public class TouchInputController : MonoBehaviour
	{
		public event Action<Vector2> OnMultiTouchPanStart;
		public event Action<Vector2> OnMultiTouchPanUpdate;
		public event Action OnMultiTouchTurnStart;
		public event Action<float> OnMultiTouchTurnUpdate;
		public event Action<float> OnPinchStart;
		public event Action<float> OnPinchUpdate;
		public event Action<Vector3> OnDragStart;
		public event Action<Vector3> OnDragUpdate;
	}
}
