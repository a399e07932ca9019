/*
 * Draws a smoothed frame time and frame rate in a box at the top left.
 */
using UnityEngine;

namespace BoardKings.GUI.AdminPanel
{
    public class FPSDisplay : MonoBehaviour
    {
        private const float SMOOTHING = 0.1f;

        private float _deltaTime;

        private void Update()
        {
            // Exponential average giving the newest frame a weight of 0.1. Unscaled time keeps it
            // independent of the time scale.
            _deltaTime += (Time.unscaledDeltaTime - _deltaTime) * SMOOTHING;
        }

        private void OnGUI()
        {
            // Until the average becomes positive, nothing is drawn, which avoids dividing by zero.
            if (_deltaTime <= 0f)
            {
                return;
            }
            UnityEngine.GUI.Box(new Rect(10f, 10f, 160f, 25f), string.Format("{0:0.0} ms ({1:0.} fps)", _deltaTime * 1000f, 1f / _deltaTime));
        }
    }
}
