/*
 * Shows a bar with an optional slider and text, whose inner width comes from inspector presets
 * keyed by size type. Awake applies the Normal preset, SetData fills progress and text from bar
 * data, and IsVisible toggles the whole object.
 */
using System;
using MideRel.Extensions;
using System.Linq;
using BoardKings.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.EngageButton {
    public class EnergyBarView : MonoBehaviour {

        [Serializable]
        private class BarSizeData {
            public EnergyBarSizeType SizeType;
            public float Width;
        }

        public enum EnergyBarSizeType {
            Normal,
            SuperSize,
        }

        // size for each of the bars size presets
        [SerializeField]
        private BarSizeData[] barSizes;

        // for changing the size of the inner bar - energy/boost
        [SerializeField]
        private RectTransform _barRect;

        [Tooltip("Slider element inside the bar")]
        [SerializeField]
        private Slider _barSlider;

        [Tooltip("Textual element inside the bar")]
        [SerializeField]
        private Text _barText;

        [Tooltip("The gameobject that contains the slider elements, used to turn on/off the progress visuals")]
        [SerializeField]
        private GameObject _sliderBarContainer;

        private void Awake()
        {
            SetSize(EnergyBarSizeType.Normal);
        }

        public bool IsVisible {
            get {
                // activeSelf reflects only this object's own flag, so it can be true while a
                // parent is inactive.
                return gameObject.activeSelf;
            }
            set {
                gameObject.SafeSetActive(value);
            }
        }

        public void SetData(EngageButtonBarData data) {
            // A null Progress hides the slider container instead of showing an empty bar.
            if (data.Progress.HasValue) {
                SetProgress(data.Progress.Value);
                SetProgressBarVisibility(true);
            } else {
                SetProgressBarVisibility(false);
            }

            // A null Text leaves the previous text in place.
            if (data.Text != null) {
                SetText(data.Text);
            }
        }

        public void SetSize(EnergyBarSizeType sizeType) {
            // Uses the first preset with a matching size type, and leaves the width unchanged if
            // none matches. Only the width is replaced; the current height is kept.
            var foundSize = barSizes.FirstOrDefault(data => { return data.SizeType == sizeType; });

            if(foundSize != null) {
                _barRect.sizeDelta = new Vector2(foundSize.Width, _barRect.sizeDelta.y);
            }
        }

        private void SetText(string text) {
            _barText.text = text;
        }

        private void SetProgress(float progress) {
            _barSlider.value = progress;
        }

        private void SetProgressBarVisibility(bool value) {
            _sliderBarContainer.SetActive(value);
        }
    }
}
