/*
 * Animates a star slider and counter toward the number of selected stars, and plays a short run of
 * star clips when the number rises. Initialize reads the conversion tiers once: the last tier sets
 * the slider maximum and scales each tier marker's width. UpdateWithSelectedStars then tweens the
 * slider and text. For a positive delta it also restarts the blink coroutine, replacing any run
 * still in progress.
 */
using System;
using System.Collections;
using System.Linq;
using BoardKings.Utils.Extensions;
using DG.Tweening;
using MideRel.Extensions;
using StickerSystem.Data;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.StickerBook.Duplicates
{
    [RequireComponent(typeof(Slider))]
    [RequireComponent(typeof(UnityEngine.Animation))]
    public class StickerStarsConversionSelectionBarDriver : MonoBehaviour
    {
        private const int MAX_STAR_BLINKS = 5;
        private const float FILL_DURATION_PER_STAR = 0.2f;
        private const float MAX_FILL_DURATION = 1.2f;
        private const float BLINK_WAIT_FACTOR = 0.5f;

        private const string ONE_STAR_ANIMATION = "OneStarAdded";
        private const string ONE_STAR_BLAST_ANIMATION = "OneStarAddedBlast";

        [SerializeField] private Text _starsText;
        [SerializeField] private RectTransform[] _tierTransforms;

        private readonly WaitForSeconds _blinkWait = new WaitForSeconds(0.1f);

        private UnityEngine.Animation _animation;
        private Slider _starSlider;
        private StickerStarsConversionTier _highestTier;
        private Coroutine _blinkSequence;

        public void Initialize(StickerStarsConversionTable data, int totalStars) {
            // With no table or no tiers it returns early, so the slider, animation and highest
            // tier stay unset.
            if (data == null || data.ConversionTiers.IsNullOrEmpty()) {
                return;
            }
            _starSlider = GetComponent<Slider>();
            _animation = GetComponent<UnityEngine.Animation>();
            var tiers = data.ConversionTiers;
            _highestTier = tiers.Last();
            _starSlider.maxValue = _highestTier.Stars;
            _starSlider.minValue = 0;
            var maxSize = _tierTransforms.Max(trans => trans.sizeDelta.x);
            // Each marker's width is the widest marker's width times its share of the last tier's
            // stars, e.g. tiers 10, 25 and 50 with a widest marker of 400 give 80, 200 and 400.
            // Tiers past the marker count are skipped.
            var widthFactors = tiers.Select(tier => (float)tier.Stars / _highestTier.Stars).ToList();
            for (var i = 0; i < widthFactors.Count; i++) {
                if (i >= _tierTransforms.Length) {
                    continue;
                }
                var transform = _tierTransforms[i];
                transform.sizeDelta = new Vector2(maxSize * widthFactors[i], transform.sizeDelta.y);
            }
            _starsText.text = totalStars.ToString();
            _starSlider.value = totalStars;
        }

        public void UpdateWithSelectedStars(int deltaStars, int totalStars) {
            // The slider stops at the highest tier while the text still shows the full total.
            var targetValue = Mathf.Min(totalStars, _highestTier.Stars);
            // Takes 0.2 seconds per star changed, capped at 1.2: a delta of 3 takes 0.6 seconds,
            // 10 takes 1.2 and -2 takes 0.4.
            var duration = Math.Min(MAX_FILL_DURATION, Mathf.Abs(deltaStars * FILL_DURATION_PER_STAR));
            // Completing the previous tween first makes it jump to its end, and the new tween then
            // starts from that value.
            _starSlider.DOKill(true);
            _starSlider.DOValue(targetValue, duration).SetEase(Ease.OutCubic);

            _starsText.DOKill(true);
            // Counts from the old total up to the new one; the id lets the DOKill on _starsText
            // above find this tween on the next update.
            DOTween.To(x => _starsText.text = ((int)x).ToString(), totalStars - deltaStars, totalStars, duration)
                .SetEase(Ease.Linear).SetId(_starsText);

            BuildAnimationQueue(deltaStars);
        }

        private void BuildAnimationQueue(int deltaStars) {
            // A zero or negative delta animates only the bar and text.
            if (deltaStars <= 0) {
                return;
            }
            if (_blinkSequence != null) {
                StopCoroutine(_blinkSequence);
            }
            _animation.SafePlayStop(false);
            _blinkSequence = StartCoroutine(StarBlinkSequence(deltaStars));
        }

        private IEnumerator StarBlinkSequence(int deltaStars) {
            if (deltaStars < 1) {
                yield break;
            }
            // Plays min(delta, 5) clips in all, and the last is always the blast. Delta 1 plays
            // only the blast; delta 3 plays two single-star clips 0.1 seconds apart, then the
            // blast; any delta of 5 or more plays four, then the blast.
            var maxIterations = Mathf.Min(deltaStars, MAX_STAR_BLINKS);
            var iterations = maxIterations - 1;
            if (iterations == 0) {
                // CompleteOthers queues the blast to start once the clips already playing finish.
                _animation.SafePlayQueued(ONE_STAR_BLAST_ANIMATION, QueueMode.CompleteOthers);
            } else {
                _animation.SafePlayQueued(ONE_STAR_ANIMATION, QueueMode.PlayNow);
                while (iterations > 1) {
                    yield return _blinkWait;
                    _animation.SafePlayQueued(ONE_STAR_ANIMATION, QueueMode.PlayNow);
                    iterations--;
                }
                _animation.SafePlayQueued(ONE_STAR_BLAST_ANIMATION, QueueMode.CompleteOthers);
            }
        }
    }
}
