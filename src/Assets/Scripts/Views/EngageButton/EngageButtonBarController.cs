/*
 * Applies EngageButtonBarData to a slider and a text. A present progress value sets the slider and
 * shows its container, and an absent one hides the container. A null text leaves the current text
 * unchanged. IsVisible toggles the whole bar's GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.EngageButton
{
    public class EngageButtonBarController : MonoBehaviour
    {
        [Tooltip("Slider element inside the bar")]
        [SerializeField]
        private Slider _barSlider;

        [Tooltip("Textual element inside the bar")]
        [SerializeField]
        private Text _barText;

        [Tooltip("The gameobject that contains the slider elements, used to turn on/off the progress visuals")]
        [SerializeField]
        private GameObject _sliderBarContainer;

        public bool IsVisible
        {
            set { gameObject.SetActive(value); }
            // activeSelf reads only this object's own flag, so it can be true while a parent is
            // inactive.
            get { return gameObject.activeSelf; }
        }

        public void SetData(EngageButtonBarData data)
        {
            // For example, data built from 0.4f shows the slider at 0.4 and keeps the text. Data
            // built from "x" hides the slider and sets the text to "x".
            if (data.Progress.HasValue)
            {
                SetProgress(data.Progress.Value);
                SetProgressBarVisibility(true);
            }
            else
            {
                SetProgressBarVisibility(false);
            }

            if (data.Text != null)
            {
                SetText(data.Text);
            }
        }

        private void SetText(string text)
        {
            _barText.text = text;
        }

        private void SetProgress(float progress)
        {
            _barSlider.value = progress;
        }

        private void SetProgressBarVisibility(bool value)
        {
            _sliderBarContainer.SetActive(value);
        }
    }
}
