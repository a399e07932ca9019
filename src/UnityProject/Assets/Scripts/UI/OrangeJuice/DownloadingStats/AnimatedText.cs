/*
 * Cycles a UI Text through a list of strings, moving to the next one about every _timeToSwitch
 * seconds and wrapping back to the first.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.DownloadingStats
{
    [RequireComponent(typeof(Text))]
    public class AnimatedText : MonoBehaviour 
    {
        #region Inspector public fields

        [SerializeField]
        private Text _label;
        [SerializeField]
        private string[] _loadingFallbackTexts = new string[0];
        [SerializeField]
        private float _timeToSwitch = 0.33f;

        #endregion
        
        #region Private fields

        private int _loadingFallbackTextsIndex; // iterating information
        /// <summary>
        /// Time after which the next string is due. It starts at zero, so the first Update advances
        /// immediately.
        /// </summary>
        private float _loadingFallbackTextsTime; // iterating information
        
        #endregion

        #region Unity lifecycle

        private void Update()
        {
            // An empty list leaves the label text untouched.
            if (_loadingFallbackTexts.Length < 1)
            {
                return;
            }

            _label.text = _loadingFallbackTexts[_loadingFallbackTextsIndex];

            // On the first frame Time.time is above zero, so the index moves to 1 straight away
            // and string 0 shows for only that frame.
            if (Time.time > _loadingFallbackTextsTime)
            {
                _loadingFallbackTextsIndex++;
                // The modulo wraps the index. With three strings it runs 0, 1, 2, 0 and so on.
                _loadingFallbackTextsIndex %= _loadingFallbackTexts.Length;
                _loadingFallbackTextsTime = Time.time + _timeToSwitch;
            }
        }
        #endregion
    }
}
