using UnityEngine;

namespace BoardKings.Cards.Deck {
    // The video card waiting on the deck: shown while a reward video can be watched and the player is low on rolls.
    public class VideoRewardInDeckCardController : MonoBehaviour {
        private bool _videosAvailable;
        private bool _lowOnRolls;

        public void SetVideosAvailable(bool value) {
            _videosAvailable = value;
            Refresh();
        }

        public void SetLowOnRolls(bool value) {
            _lowOnRolls = value;
            Refresh();
        }

        private void Refresh() {
            gameObject.SetActive(_videosAvailable && _lowOnRolls);
        }
    }
}
