/*
 * Moving backdrop behind the train. Four background effect layers scroll at their own configured
 * speeds, each multiplied by the same direction value, and they change theme together. Visibility
 * is the GameObject's active flag.
 */
using BoardKings.Effects;
using UnityEngine;

namespace BoardKings.TrainSystem
{
    public class TrainScenary : MonoBehaviour
    {
        private const string SPEED_SHADER_PARAMETER = "_Speed";

        [SerializeField]
        private BGEffectDriver _limbo;

        [SerializeField]
        private BGEffectDriver _frontParallax;

        [SerializeField]
        private BGEffectDriver _nearRearParallax;

        [SerializeField]
        private BGEffectDriver _farRearParallax;

        [SerializeField]
        private float _frontParallaxSpeed = 10f;

        [SerializeField]
        private float _nearRearParallaxSpeed = 0.7f;

        [SerializeField]
        private float _farRearParallaxSpeed = 0.7f;

        [SerializeField]
        private float _limboFloorSpeed = 0.7f;

        public bool IsVisible
        {
            get
            {
                return gameObject.activeSelf;
            }
            set
            {
                gameObject.SetActive(value);
            }
        }

        /// <summary>
        /// The integer from TrainUtil.GetIntDirection multiplies every layer's configured speed.
        /// With a value of 1, the defaults give the front layer 10 and the other three layers 0.7.
        /// </summary>
        public void LoopInDirection(TrainDirectionType direction)
        {
            int intDirection = TrainUtil.GetIntDirection(direction);
            _limbo.SetSpeed(intDirection * _limboFloorSpeed);
            _frontParallax.SetSpeed(intDirection * _frontParallaxSpeed);
            _nearRearParallax.SetSpeed(intDirection * _nearRearParallaxSpeed);
            _farRearParallax.SetSpeed(intDirection * _farRearParallaxSpeed);
        }

        /// <summary>
        /// Passes the same skin data and immediate flag to all four layers.
        /// </summary>
        public void ChangeThemeEffect(ScriptableBGData skinData, bool immediate = false)
        {
            _limbo.ChangeThemeEffect(skinData, immediate);
            _frontParallax.ChangeThemeEffect(skinData, immediate);
            _nearRearParallax.ChangeThemeEffect(skinData, immediate);
            _farRearParallax.ChangeThemeEffect(skinData, immediate);
        }

        public Vector3 WorldPosition
        {
            get
            {
                return transform.position;
            }
            set
            {
                transform.position = value;
            }
        }
    }
}
