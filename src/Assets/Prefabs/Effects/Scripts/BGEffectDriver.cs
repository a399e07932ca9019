/*
 * Drives a background material's gradient textures, either swapping in the current gradient at
 * once or blending to the next one over time. Awake takes the material from the renderer, so
 * ChangeThemeEffect and SetSpeed rely on Awake having run. Every change first stops any blend in
 * progress. The first call, an immediate call or any call outside play mode sets the gradient
 * directly. Later calls load the next gradient, wait a delay, drive the transition parameter along
 * a curve and then make that gradient the current one. _useSky picks which of the theme data's two
 * gradients is used.
 */
using System.Collections;
using UnityEngine;

namespace BoardKings.Effects
{
    public class BGEffectDriver : MonoBehaviour
    {
        private const string MAIN_TEXTURE = "_Curr_Gradient";
        private const string SECONDARY_TEXTURE = "_Next_Gradient";
        private const string MASK_TEXTURE = "_Mask";
        private const string TRANSITION = "_Transition";
        private const string DISTORTION = "_Distortion";
        private const string SMOOTH = "_Trashold";

        [SerializeField]
        private MeshRenderer _renderer;
        [SerializeField]
        private AnimationCurve _transitionCurve;
        [SerializeField]
        private float _transitionTime = 1.0f;
        [SerializeField]
        private float _transitionDelay = 1.0f;
        [SerializeField]
        private bool _useSky;

        private Material _mat;
        private bool _isSet;
        private const string SPEED_SHADER_PARAMETER = "_Speed";

        private void Awake()
        {
            // This is the shared material, so every renderer using it sees these parameter
            // changes.
            _mat = _renderer.sharedMaterial;
        }

        public void ChangeThemeEffect(ScriptableBGData skinData, bool immediate = false)
        {
            // An interrupted blend stops where it was. The direct path resets the transition to 0,
            // while the blended path starts from whatever value was left.
            StopAllCoroutines();

            // _isSet is false until the first call, so the first theme appears without a blend.
            if (!_isSet || immediate || !Application.isPlaying)
            {
                _mat.SetTexture(MAIN_TEXTURE, _useSky ? skinData.BackgroundGradient : skinData.TransitionGradient);
                _mat.SetFloat(TRANSITION, 0);
                _isSet = true;
            }
            else
            {
                StartCoroutine(ChangeEffectCoroutine(skinData));
            }
        }

        public void SetSpeed(float speed)
        {
            _mat.SetFloat(SPEED_SHADER_PARAMETER, speed);
        }

        private IEnumerator ChangeEffectCoroutine(ScriptableBGData skinData)
        {
            var timePassed = 0f;
            _mat.SetTexture(SECONDARY_TEXTURE, _useSky ? skinData.BackgroundGradient : skinData.TransitionGradient);
            yield return new WaitForSeconds(_transitionDelay);
            // Example: with a 1 s time at 60 fps this runs about 60 frames with ratio rising from
            // 0 toward 1. A time of zero or less skips the loop, and the swap below happens right
            // after the delay.
            while (timePassed < _transitionTime)
            {
                var ratio = timePassed / _transitionTime;
                var value = _transitionCurve.Evaluate(ratio);

                _mat.SetFloat(TRANSITION, value);

                timePassed += Time.deltaTime;
                yield return null;
            }
            // The next gradient becomes the current one and the transition goes back to 0, so the
            // end state doesn't depend on the curve's last sampled value.
            _mat.SetTexture(MAIN_TEXTURE, _useSky ? skinData.BackgroundGradient : skinData.TransitionGradient);
            _mat.SetFloat(TRANSITION, 0);
        }
    }
}
