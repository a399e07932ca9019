/*
 * Shows a floating amount label with an optional logo that rises from a pivot, scales and fades
 * out over a set time, then calls back. Callers set it up with SetAmount, SetScale and
 * SetSettings, then call Indicate. The coroutine hides the group, optionally waits, snaps to the
 * pivot and drives SetIndicationProgress every frame from three curves. SetScale must be called
 * before Indicate: _scaleFactor starts at zero, and a zero factor collapses the scale to nothing.
 */
using System;
using System.Collections;
using BoardKings.Utils;
using MideRel.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.Platformer
{
    public class PlatformerResourceIndication : MonoBehaviour
    {
        [SerializeField]
        private Text _label;
        
        [SerializeField]
        private Image _logo;

        [SerializeField]
        private CanvasGroup _fader;
        
        [SerializeField]
        private LayoutGroup _layout;

        [SerializeField]    
        private AnimationCurve _riseCurve;

        [SerializeField]
        private AnimationCurve _fadeCurve;

        [SerializeField] 
        private AnimationCurve _scaleCurve;

        [SerializeField]
        private float _indicateTime;

        [SerializeField]
        private float _rise;

        private static readonly WaitForSeconds IndicationDelay = new WaitForSeconds(0.2f);

        private float _scaleFactor;

        /// <summary>
        /// Positive amounts get the extra currency-addition text on top of the short suffixed
        /// number, so 1500 could read with a plus-style prefix. Zero and negative amounts keep only
        /// the short form.
        /// </summary>
        public void SetAmount(long amount)
        {
            string valueString = StringFormattingUtils.GetShortSuffixedNumberDisplay(amount);
            if (amount > 0)
            {
                valueString = StringFormattingUtils.GetAdditionCurrencyText(valueString);
            }

            _label.text = valueString;
        }

        public void SetScale(float scale)
        {
            _scaleFactor = scale;
        }

        /// <summary>
        /// The logo is hidden when no sprite is set. SetNativeSize fits the image to the sprite,
        /// and the horizontal layout is recomputed afterwards so the label sits against the logo's
        /// new width.
        /// </summary>
        public void SetSettings(PlatformerWorldCanvasDefinition.IndicationSetting settings)
        {
            _label.color = settings.TextColor;
            _logo.sprite = settings.LogoSprite;
            GameObjectUtils.SafeSetActive(_logo.gameObject, settings.LogoSprite != null);
            _logo.SetNativeSize();

            _layout.SetLayoutHorizontal();
        }
        

        public void Indicate(Transform followPivot, bool withDelay, Action onDone)
        {
            StartCoroutine(IndicateRoutine(followPivot, withDelay, onDone));
        }

        private IEnumerator IndicateRoutine(Transform followPivot, bool withDelay, Action onDone)
        {
            // Alpha starts at zero so nothing shows during the optional delay before the first
            // progress frame sets it.
            _fader.alpha = 0;
            
            if (withDelay)
            {
                yield return IndicationDelay;
            }

            var timePassed = 0f;
            // The position starts on the pivot, including its z; later frames keep this z.
            transform.position =
                new Vector3(followPivot.transform.position.x, followPivot.transform.position.y, followPivot.transform.position.z);
            // The rise is measured from the pivot's height at the start, so x keeps following the
            // pivot while y moves only from this fixed base.
            float startingY = followPivot.transform.position.y;
            


            
            // If _indicateTime is zero or negative the loop is skipped and only the final frame
            // below is applied.
            while (timePassed < _indicateTime)
            {
                var ratio = timePassed / _indicateTime;
                SetIndicationProgress(ratio, followPivot, startingY);

                timePassed += Time.deltaTime;
                yield return null;
            }

            // The loop exits before the ratio reaches 1, so this call lands the curves exactly on
            // their end values.
            SetIndicationProgress(1, followPivot, startingY);

            onDone.SafeInvoke();
        }

        private void SetIndicationProgress(float ratio, Transform followPivot, float startingY)
        {
            var ratioRise = _riseCurve.Evaluate(ratio);
            var ratioFade = _fadeCurve.Evaluate(ratio);
            var ratioScale = _scaleCurve.Evaluate(ratio);

            // Example: with _rise 2, a starting y of 5 and a rise curve value of 0.5, y becomes 6.
            transform.position = new Vector3(followPivot.position.x, startingY + ratioRise * _rise, transform.position.z);
            transform.localScale = _scaleFactor * Vector3.one * ratioScale;
            // A fade curve value of 0 is fully visible and 1 is fully transparent.
            _fader.alpha = 1 - ratioFade;
        }
    }
}
