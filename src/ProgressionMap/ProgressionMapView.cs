/*
 * Panel wrapper around a ProgressionMap. Opening and closing only dispatch the map's own signals,
 * and setup calls pass the layout, loading bundle and map provider straight through. The view
 * itself fills the score and level labels, the mood sprite and the screen scale. OpenMap makes the
 * map visible before opening it at the given layout index.
 */
using System.Collections.Generic;
using BoardKings.Utils;
using BoardKings.Utils.GUI;
using UnityEngine;
using Utils.GUI;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using UnityEngine.UI;

namespace BoardKings.ProgressionMap
{
    public class ProgressionMapView : View, IUIPanel, IScreenUIAdjustable
    {
        [SerializeField] RectTransform _scaledRoot;
        [SerializeField] ProgressionMap _progressionMap;

        [SerializeField] Text  _scoreLabel;
        [SerializeField] Text  _levelLabel;
        [SerializeField] Image _bunnyMoodSprite;

        public Signal OnOpenSignal
        {
            get { return _progressionMap.OnOpenSignal; }
        }

        public Signal OnCloseSignal
        {
            get { return _progressionMap.OnCloseSignal; }
        }

        public void Close(object context)
        {
            OnCloseSignal.Dispatch();
        }

        /// <summary>
        /// Left empty; setup happens through InitializeMap, InitializeProvider and
        /// InitializeScores.
        /// </summary>
        public void Initialize(object context)
        {
        }

        public void Open(object context)
        {
            OnOpenSignal.Dispatch();
        }

        public void SetVisibility(bool visibility)
        {
            _progressionMap.SetVisibility(visibility);
        }

        public void InitializeMap(List<MapBundlePayload> layoutMap, ProgressionMapBundle loadingBundle)
        {
            _progressionMap.Initialize(layoutMap, loadingBundle);
        }

        public void InitializeScores(int playerScore, int playerLevel)
        {
            _scoreLabel.text = StringFormattingUtils.GetCommaCurrency(playerScore);
            // The level is shown one higher, so level 0 reads as 1.
            _levelLabel.text = StringFormattingUtils.GetCommaCurrency(playerLevel + 1);
        }

        public void OpenMap(int currentLayoutIndex)
        {
            SetVisibility(true);
            _progressionMap.Open(currentLayoutIndex);
        }

        public void InitializeProvider(IProgressionMapGetter mapGetter)
        {
            _progressionMap.InitializeProvider(mapGetter);
        }

        public void AdjustUIToScreenSize(ICanvasScreenManager canvasScreenManager)
        {
            // Divides the current scale, so each call shrinks it again: a ratio of 1.25 turns
            // scale 1 into 0.8, and a second call turns it into 0.64.
            _scaledRoot.localScale /= canvasScreenManager.GoldenAspectRatio;
        }

        public void UpdateMoral(Sprite bunnySprite)
        {
            // A null sprite leaves the mood image as it was.
            if (bunnySprite != null)
            {
                _bunnyMoodSprite.sprite = bunnySprite;
            }
        }
    }
}
