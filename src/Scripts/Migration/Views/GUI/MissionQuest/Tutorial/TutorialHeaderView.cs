/*
 * Exposes the header's tiled pattern, background image and question images through getter-only
 * properties; these return the inspector references themselves, including the same array, so
 * callers can restyle them in place.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.MissionQuest.Tutorial
{
    public class TutorialHeaderView : MonoBehaviour
    {
        #region Unity Inspector Variables
        
        [SerializeField] private RawImage _pattern;
        [SerializeField] private Image _backgroundImage;
        [SerializeField] private Image[] _questionImages;
        
        #endregion

        public RawImage Pattern
        {
            get { return _pattern; }
        }

        public Image BackgroundImage
        {
            get { return _backgroundImage; }
        }

        public Image[] QuestionImages
        {
            get { return _questionImages; }
        }
    }
}
