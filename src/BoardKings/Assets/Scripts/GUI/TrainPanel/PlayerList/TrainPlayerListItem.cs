/*
 * Renders one row of the train player list from a TrainListItemData. The row shows the name, a
 * score only for Facebook friends, a profile picture delivered through the loader's callback, and
 * either the bonus button or the regular button. The provider calls ApplyData when it takes the
 * item from the pool and ClearData before returning it, so _currentData is set only between those
 * two calls. A button click turns the stored data into a TrainPlayerClickData and dispatches it on
 * the signal carried in that data.
 */
using BoardKings.External.Facebook;
using BoardKings.GUI.Invite;
using BoardKings.GUI.TrainPanel.Signals;
using BoardKings.Mingleboard.Data;
using BoardKings.Player;
using BoardKings.Player.Profile;
using BoardKings.Utils;
using MideRel.UI.DynamicScrollList;
using MideRel.Logs;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.TrainPanel.PlayerList
{
    public class TrainPlayerListItem : MonoBehaviour, IDynamicListItem
    {
        private const string ERROR_TEXT_NO_DATA = "List item has no data assigned!";

        [SerializeField] private Image _profileImage;
        [SerializeField] private Text _nameText;
        [SerializeField] private Text _scoreText;

        [SerializeField] private GameObject _scoreContainer;

        [SerializeField] private GameObject _mingleBonusIcon;
        [SerializeField] private GameObject _mingleBonusBtn;
        [SerializeField] private GameObject _regularBtn;

        private RectTransform _cachedRectTransform;
        private TrainListItemData _currentData;

        public RectTransform RectTransform
        {
            // Looked up once on first access and then cached. The provider passes it to the pool
            // when it returns the item.
            get
            {
                if (_cachedRectTransform == null)
                {
                    _cachedRectTransform = GetComponent<RectTransform>();
                }
                
                return _cachedRectTransform;
            }
        }

        public void ApplyData(TrainListItemData data, IBKFacebookService bkFacebookService)
        {
            _currentData = data;

            _nameText.text = _currentData.Player.Name;

            //Score is private for not friends
            if (bkFacebookService.IsFriend(_currentData.Player))
            {
                GameObjectUtils.SafeSetActive(_scoreContainer, true);
                _scoreText.text = _currentData.Player.Score.ToString();
            }
            else
            {
                GameObjectUtils.SafeSetActive(_scoreContainer, false);
            }

            // The picture arrives through this callback, and ClearData removes it again.
            _currentData.ProfilePictureLoader.UpdateSprite = sprite => { _profileImage.sprite = sprite; };

            SetMingleBonus(data.Player.IsBonusReward);
        }

        public void ClearData()
        {
            _nameText.text = string.Empty;
            _scoreText.text = string.Empty;
            _profileImage.sprite = null;

            // Detaching the callback means the previous row's loader no longer holds a reference
            // into this pooled item's image.
            _currentData.ProfilePictureLoader.UpdateSprite = null;
            _currentData = null;

            SetMingleBonus(false);
        }

        /// <summary>
        /// The bonus button and the regular button are mutually exclusive, so exactly one of them
        /// is active.
        /// </summary>
        private void SetMingleBonus(bool hasBonus)
        {
            GameObjectUtils.SafeSetActive(_mingleBonusIcon, hasBonus);
            GameObjectUtils.SafeSetActive(_mingleBonusBtn, hasBonus);
            GameObjectUtils.SafeSetActive(_regularBtn, !hasBonus);
        }

        public void OnListItemClick()
        {
        }

        public void OnClickButtonCallback()
        {
            // Reached if the button is clicked after ClearData. The error is logged and nothing is
            // dispatched.
            if (_currentData == null)
            {
                JellyLogger.Log(ERROR_TEXT_NO_DATA, LogLevelType.Error);
                return;
            }

            // Rows in this list are never marked as suggested.
            _currentData.OnClickSignal.Dispatch(new TrainPlayerClickData()
            {
                Player = _currentData.Player,
                TravelType = _currentData.TravelType,
                IsSuggested = false
            });
        }
    }
}
