/*
 * Shows the used tiles against the cap minus one, then, after the serialized delay, switches the
 * label to the full cap.
 */
using BoardKings.Utils.DelayDispatch;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.Popup
{
    public class PopupLandmarksCapUpdateView : PopupView
    {
        private static readonly int TileIsFilled = Animator.StringToHash("IsFilled");
        private const string LANDMARK_CAP_TEXT = "{0}/{1}";

        [SerializeField]
        private Text _tileAmountLabel;
        [SerializeField]
        private float _landmarkCapUpdateDelay = 1f;

        public void SetTiles(int usedTiles, int totalTiles, IDelayedDispatcher delayedDispatcher)
        {
            // With 3 placed tiles and a cap of 5, the label reads 3/4 and then changes to 3/5
            // after _landmarkCapUpdateDelay.
            _tileAmountLabel.text = string.Format(LANDMARK_CAP_TEXT, usedTiles, (totalTiles - 1));
            delayedDispatcher.Dispatch(() => _tileAmountLabel.text = string.Format(LANDMARK_CAP_TEXT, usedTiles, totalTiles), _landmarkCapUpdateDelay);
        }
    }
}
