/*
 * Shows one player in the train panel and, when clicked, dispatches a TrainPlayerClickData with
 * that player, the travel type and whether it was a suggestion. SetupView stores the player and
 * fills in the score (friends only), the name and the picture. Reset clears the player, which
 * makes OnClick do nothing until SetupView runs again.
 */
using BoardKings.External.Facebook;
using BoardKings.GUI.Base;
using BoardKings.GUI.TrainPanel.PlayerList;
using BoardKings.GUI.TrainPanel.Signals;
using BoardKings.Mingleboard.Data;
using BoardKings.Player;
using BoardKings.Player.Profile;
using BoardKings.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.TrainPanel
{
    public class TrainBasePlayerUIView : BasePlayerUIView
    {
        [SerializeField] protected Text _scoreAmount;
        [SerializeField] protected GameObject _scoreContainer;

        protected BasePlayer _player;
        private bool _isSuggested;

        public TravelType TravelType { get; set; }

        [Inject]
        public TrainUIPlayerButtonClickedSignal TrainUIPlayerButtonClickedSignal { get; set; }

        public void SetupView(BasePlayer player, TravelType contexTravelType, IProfilePictureProvider profilePictureProvider, IBKFacebookService bkFacebookService, bool isSuggested = false)
        {
            _player = player;
            TravelType = contexTravelType;

            // score is displayed only for friends
            _isSuggested = isSuggested;
            // Views without a score field skip the score logic entirely.
            if (_scoreAmount != null)
            {
                // A null player counts as not a friend, so the score container is hidden without
                // calling IsFriend.
                bool isFriend = player != null && bkFacebookService.IsFriend(player);
                if (isFriend)
                {
                    GameObjectUtils.SafeSetActive(_scoreContainer, true);
                    // The "0" format prints the score with no decimal places.
                    _scoreAmount.text = player.Score.ToString("0");
                }
                else
                {
                    GameObjectUtils.SafeSetActive(_scoreContainer, false);
                }
            }

            SetupNameAndProfilePicture(player, profilePictureProvider);
        }

        public virtual void Reset()
        {
            _player = null;
            ResetNameAndProfilePicture();
        }

        public virtual void OnClick()
        {
            // Without a player, after Reset or a setup with null, nothing is dispatched.
            if (_player == null)
            {
                return;
            }
            TrainUIPlayerButtonClickedSignal.Dispatch(new TrainPlayerClickData()
            {
                Player = _player,
                TravelType = TravelType,
                IsSuggested = _isSuggested
            });
        }
    }
}
