/*
 * Configures a coming-soon banner: it fills the unlock text from a serialized format string,
 * starts or stops its animation, and scales its inner elements. The play flag is stored so
 * OnEnable can reapply it, because PlayAnimation does nothing while the object is inactive in the
 * hierarchy.
 */
using BoardKings.Utils.Extensions;
using MideRel.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.BottomPanel.ComingSoon
{
    public class ComingSoonController : MonoBehaviour
    {
        [SerializeField]
        private UnityEngine.Animation _comingSoonAnimation;

        [SerializeField]
        private Text _unlockText;

        [SerializeField]
        private string _unlockTextFormat;

        [SerializeField]
        private RectTransform[] _scaleables;

        private bool _shouldPlayAnimation;

        public void SetUp(int unlocksAt, bool playAnimation, float scale = 1)
        {
            _shouldPlayAnimation = playAnimation;
            SetUpText(unlocksAt);
            PlayAnimation(playAnimation);
            ScaleInnerUI(scale);
        }

        private void SetUpText(int unlocksAt)
        {
            // unlocksAt fills the format string's first placeholder.
            _unlockText.text = string.Format(_unlockTextFormat, unlocksAt);
        }

        private void PlayAnimation(bool play)
        {
            if (!gameObject.activeInHierarchy) return;

            _comingSoonAnimation.SafePlayStop(play);
        }



        private void ScaleInnerUI(float scale)
        {
            if (_scaleables.IsNullOrEmpty())
                return;

            for (var i = 0; i < _scaleables.Length; i++)
            {
                // Only x and y are scaled; z stays 1.
                _scaleables[i].localScale = new Vector3(scale, scale, 1);
            }
        }

        private void OnEnable()
        {
            PlayAnimation(_shouldPlayAnimation);
        }
    }
}
