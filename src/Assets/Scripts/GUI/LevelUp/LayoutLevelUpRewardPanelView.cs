/*
 * Panel view for the layout-transition level-up rewards. It relays Open contexts to its mediator,
 * resets the animator and visuals in Initialize, and plays one extra-perk card at a time through
 * the shared _goldPerkDriver. Each card is a promise that resolves after the driver's appear
 * delay, plus the minimize step when requested. BeforeCloseSequence scales the content to zero and
 * fades the background. Initialize undoes that scale and alpha for the next opening.
 */
using BoardKings.LayoutTransition.Signals;
using BoardKings.LevelUp.Communication;
using BoardKings.Utils;
using BoardKings.Utils.GUI;
using RSG;
using strange.extensions.signal.impl;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Utils.GUI;
using MideRel.Extensions;

namespace BoardKings.GUI.LevelUp
{
    public class LayoutLevelUpRewardPanelView : BaseLevelUpRewardPanelView
    {
        public readonly Signal<TransitionLevelUpSignalContext> OpenSignal = new Signal<TransitionLevelUpSignalContext>();

        [SerializeField]
        private Transform _innerChildren;

        [SerializeField]
        private Image _background;

        private const float TIME_OF_BEFORE_CLOSING_ANIMATION = 0.5f;
        private const float DEFAULT_BG_ALPHA = 0.4f;

        public override void Open(object context)
        {
            // Any context that is not a TransitionLevelUpSignalContext is dispatched as null, and
            // the mediator ignores null.
            OpenSignal.Dispatch(context as TransitionLevelUpSignalContext);
        }

        public override void Close(object context)
        {
            // Rebinding puts the animator back to its initial state before the object is
            // deactivated.
            _animator.Rebind();

            HideCapacityIndicators();

            gameObject.SetActive(false);
        }

        public void Initialize()
        {
            // Update(0) applies the rebound default pose at once, so no frame shows the previous
            // end state.
            _animator.Rebind();
            _animator.Update(0.0f);

            GameObjectUtils.SafeSetActive(gameObject, true);
            _animator.enabled = true;

            SetupPerks();

            GameObjectUtils.SafeSetActive(_extraPerkOne.Blueprint, false);
            GameObjectUtils.SafeSetActive(_extraPerkTwo.Blueprint, false);

            // Scale and alpha are reset because BeforeCloseSequence leaves the content scaled to
            // zero and the background faded to zero.
            _innerChildren.localScale = Vector3.one;

            ImageUtils.SetAlpha(_background, DEFAULT_BG_ALPHA);

            // The title's open trigger fires after _timeForTitleAppear seconds. Perk cards can
            // start playing in the meantime.
            StartCoroutine(AppearRoutine());
        }

        private void SetupPerks()
        {
            GameObjectUtils.SafeSetActive(_goldPerkDriver.gameObject, false);
        }

        /// <summary>
        /// Each call reuses the same _goldPerkDriver, so the sequence must finish one card's
        /// promise before starting the next.
        /// </summary>
        public IPromise PlayExtraPerkAnimation(ExtraPerkDataWrapper perkData, bool shouldMinimize = false)
        {
            var perkPack = GetExtraPerkPack(perkData.PerkType);
            if (perkPack == null)
            {
                // A perk type with no pack resolves at once, so a sequence skips it instead of
                // stalling.
                return Promise.Resolved();
            }

            HideCapacityIndicators();

            var isMultiplierUnlock = perkData.PerkType == UpgradePerkType.MultiplierUnlock;
            // Multiplier unlocks use MULTIPLIER_FORMAT on the amount. Every other type uses the
            // addition-style currency text.
            var whatNumberText = isMultiplierUnlock ? string.Format(MULTIPLIER_FORMAT, perkData.Amount)
                                                    : perkData.Amount.GetAdditionCommaCurrencyText();
            // A what text from the perk data, such as a multiplier title, overrides the pack's
            // default format.
            var whatText = !perkData.WhatFormat.IsNullOrEmpty() ? perkData.WhatFormat : perkPack.whatFormat;
            var whyColor = perkPack.whyColor;

            // Without a parsable hex colour, the background stays fully transparent, which sends
            // the driver down its default-colour branch.
            Color bgColor = Color.clear;
            if(!perkData.BackgroundColor.IsNullOrEmpty())
            {
                ColorUtility.TryParseHtmlString(perkData.BackgroundColor, out bgColor);
            }

            _goldPerkDriver.Initialize(perkPack, bgColor,
                                        whyColor,
                                        whatNumberText,
                                        whatText,
                                        perkPack.whyFormat.Replace("\\n", "\n"));

            var promise = new Promise();
            // The promise resolves only when the driver's delayed callback fires, and when
            // minimizing only after HandleExtraPerkAppearDone finishes too.
            _goldPerkDriver.Appear(() =>
            {
                if (shouldMinimize)
                {
                    HandleExtraPerkAppearDone(perkData)
                                .Then(promise.Resolve);
                }
                else
                {
                    promise.Resolve();
                }
            });
            return promise;
        }

        public IPromise BeforeCloseSequence()
        {
            var promise = new Promise();

            // Running tweens on both targets are killed first, so a repeated call does not stack
            // scale or fade tweens.
            _innerChildren.DOKill();
            _background.DOKill();
            // The promise follows only the scale tween. The fade runs alongside it for the same
            // 0.5 seconds.
            _innerChildren.DOScale(Vector3.zero, TIME_OF_BEFORE_CLOSING_ANIMATION).SetEase(Ease.InBack)
                          .OnComplete(() =>
                          {
                              promise.Resolve();
                          });

            _background.DOFade(0.0f, TIME_OF_BEFORE_CLOSING_ANIMATION);
            return promise;
        }

        private IEnumerator AppearRoutine()
        {
            yield return new WaitForSeconds(_timeForTitleAppear);
            _animator.SetTrigger(OpenSingleHash);
        }

        public override void AdjustUIToScreenSize(ICanvasScreenManager canvasScreenManager)
        {
        }
    }
}
