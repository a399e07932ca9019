/*
 * Exposes the value of the Slider on the same GameObject as a float. RequireComponent makes sure a
 * Slider is present, and the lookup is cached on first use.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.MiniGames.PiggyBank.UI
{
    [RequireComponent(typeof(Slider))]
    public class MiniGamePiggyBankSlider : MonoBehaviour
    {
        private Slider _slider;

        private Slider Slider {
            get {
                // Unity's overloaded null check is also true for a destroyed component, so a stale
                // cache is fetched again here.
                if (_slider == null) {
                    _slider = GetComponent<Slider>();
                }

                return _slider;
            }
        }

        public float Value {
            get { return Slider.value; }

            set {
                Slider.value = value;
            }
        }
    }
}
