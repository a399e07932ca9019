/*
 * Sign shown at a remote board's train station with the owner's name, score, a resource figure and
 * an avatar. UpdateTitle fills the texts and gives a profile picture loader ApplySprite as its
 * callback, so the avatar is set whenever that loader supplies a sprite. PlaceForTrainStation
 * positions the sign through a pivot child. AnimateOut plays a move tween and reports its end
 * through a stored callback.
 */
using BoardKings.Player;
using BoardKings.Player.Profile;
using MideRel.Extensions;
using MideRel.JellyTween;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.TrainSystem
{
    public class TrainStationMinglePlayerSign : MonoBehaviour
    {
        private const string TITLE_FORMAT = "{0}";

        [SerializeField]
        [Tooltip("A child transform indicating where to position the nora ui relative to the train station of the remote board")]
        private Transform _trainStationPivot;

        [SerializeField]
        private Text _userBoardTitle;

        [SerializeField]
        private Text _scoreLabel;

        [SerializeField]
        private Text _carrotsText;

        [SerializeField]
        private Image _avatarImage;

        [SerializeField]
        private MoveTween _moveTween;

        private Action _onTweenEnd;

        public void UpdateTitle(MinglePlayer ownerData, IProfilePictureProvider profilePictureProvider)
        {
            IProfilePictureLoader profilePictureLoader = profilePictureProvider.GetProfilePictureLoader(ownerData);
            profilePictureLoader.UpdateSprite = ApplySprite;
            _userBoardTitle.text = string.Format(TITLE_FORMAT, ownerData.Name);
            _scoreLabel.text = ownerData.Score.ToString();
            _carrotsText.text = ownerData.Resources.Keys.ToString();
        }

        private void ApplySprite(Sprite sprite)
        {
            _avatarImage.sprite = sprite;
        }

        protected Vector3 WorldPosition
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

        public void ShowHidePanel(bool show)
        {
            gameObject.SetActive(show);
        }

        /// <summary>
        /// Keeps the offset from the pivot to the root, then places the root so that the pivot
        /// lands on the rail point. Example: root (5,0,0), pivot (3,0,0) and target (10,0,0) give
        /// an offset of (2,0,0) and a root at (12,0,0). The move tween's transform goes back to its
        /// parent's origin.
        /// </summary>
        public void PlaceForTrainStation(Vector3 trainStationRailWorldPosition)
        {
            Vector3 vectorDistanceToPivot = WorldPosition - _trainStationPivot.position;
            WorldPosition = trainStationRailWorldPosition + vectorDistanceToPivot;
            _moveTween.transform.localPosition = Vector3.zero;
        }

        /// <summary>
        /// Stores onEnd and hooks OnTweenEnd. A second call before the tween completes replaces the
        /// earlier callback.
        /// </summary>
        public void AnimateOut(Action onEnd)
        {
            _onTweenEnd = onEnd;
            _moveTween.OnTweenComplete = OnTweenEnd;
            _moveTween.enabled = true;
            _moveTween.Play();
        }

        /// <summary>
        /// Unhooks itself after invoking, so later completions of the same tween do not call the
        /// stored action again.
        /// </summary>
        private void OnTweenEnd()
        {
            _onTweenEnd.SafeInvoke();
            _moveTween.OnTweenComplete = null;
        }
    }
}
