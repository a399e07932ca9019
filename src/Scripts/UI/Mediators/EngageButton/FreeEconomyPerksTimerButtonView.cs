/*
 * View for the perk timer button: a clock split into colored slices, one per active timer, plus a
 * seconds label for the final countdown. An overlay scales in and out to hide visual swaps. Clicks
 * go to the callback the mediator assigns.
 */
using System;
using BoardKings.FreeEconomy;
using BoardKings.GUI.SlicedUIImage;
using BoardKings.LoginSettings;
using BoardKings.Utils;
using MideRel.Extensions;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.EngageButton {
    public class FreeEconomyPerksTimerButtonView : BaseCallOutButtonView {

        private const float OVERLAY_ANIMATION_TIME = .5f;

        [SerializeField]
        private RectTransform _overlayCoverImage;

        [SerializeField]
        private GameObject _clockHand;

        [SerializeField]
        private SlicedUIImage _slicedTimer;

        [SerializeField]
        private FreeEconomyPerksUiDataSO _perksUiData;

        [SerializeField]
        private Text _lastSecondsTimerText;

        #region handlers

        public Action OnClickedAction;

        public void OnClicked() {
            OnClickedAction.SafeInvoke();
        }

        #endregion

        public void PlayOverlayAnimation(bool showHandWhenDone, bool keepClockHandVisibility = false, Action OnClockCovered = null) {
            // Completes any running overlay tween first. The sequence's id is the overlay itself,
            // so this call also reaches an earlier sequence.
            _overlayCoverImage.DOKill(true);
            _overlayCoverImage.gameObject.SafeSetActive(true);
            _overlayCoverImage.localScale = Vector3.zero;
            DOTween.Sequence()
            .Append(_overlayCoverImage.DOScale(1, OVERLAY_ANIMATION_TIME).SetEase(Ease.OutCirc).OnComplete(() => {
                if (!keepClockHandVisibility) {
                    _clockHand.SafeSetActive(showHandWhenDone);
                    _lastSecondsTimerText.gameObject.SafeSetActive(!showHandWhenDone);
                    if (showHandWhenDone) {
                        _slicedTimer.SetOverlayFill(0);
                    }
                }
                OnClockCovered.SafeInvoke();
            }))
            .Append(_overlayCoverImage.DOScale(0, OVERLAY_ANIMATION_TIME).SetEase(Ease.InCirc).OnComplete(() => {
                _overlayCoverImage.gameObject.SafeSetActive(false);
            }))
            .SetId(_overlayCoverImage)
            .Play();
        }

        public void UpdateTimersSlices(List<KeyValuePair<PerkTimerType, long>> activeTimers) {
            List<Color> timerColors = new List<Color>();
            foreach (var timer in activeTimers) {
                // Each active perk type needs an entry in the UI data asset, or the dictionary
                // lookup throws. Colors follow the list's order, soonest timer last.
                timerColors.Add(_perksUiData.FreeEconomyPerksDataMap[timer.Key].PerkColor);
            }

            // An empty list leaves the current slices as they are.
            if(timerColors.IsNullOrEmpty()) {
                return;
            }

            _slicedTimer.SetSlicesColors(timerColors);
            _slicedTimer.AmountOfSlices = activeTimers.Count;
        }

        public void UpdateLastSecondsTimer(int secondsUntilEnd, float percentToFill) {
            _lastSecondsTimerText.text = secondsUntilEnd.ToString();
            _slicedTimer.SetOverlayFill(percentToFill);
        }
    }
}
