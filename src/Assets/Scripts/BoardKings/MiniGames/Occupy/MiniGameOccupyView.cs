/*
 * Drop mini-game view for an occupy that records the occupying player and aims the drop at a
 * relative show transform. Initialize sets the occupier and the sign, runs the base
 * initialization, then turns the show transform's world position into this view's local space as
 * the drop target. The start position is worked out the same way and falls back to the current
 * local position. OnReset clears both the target and the occupier.
 */
using BoardKings.Player;
using BoardKings.Player.Profile;
using UnityEngine;

namespace BoardKings.MiniGames.Occupy
{
    public class MiniGameOccupyView : BaseDropMiniGame.BaseDropMiniGameView
    {
        [SerializeField] private OccupySignView _occupySign;

        public BasePlayer Occupier { get; private set; }

        private Vector3 _targetDropLocalPosition = Vector3.zero;

        public void Initialize(BasePlayer occupier, Transform relativeTransform, Vector3 forward, bool interactive,
            IProfilePictureProvider profilePictureProvider)
        {
            Occupier = occupier;

            if (_occupySign != null)
            {
                _occupySign.SetupView(Occupier, profilePictureProvider);
            }

            Initialize(relativeTransform, forward, interactive);

            if (_relativeShowTransform != null)
            {
                // Without a show transform the target stays at Vector3.zero, so the drop ends at
                // this view's local origin.
                _targetDropLocalPosition = transform.InverseTransformPoint(_relativeShowTransform.position);
            }
        }

        protected override Vector3 GetStartDropLocalPosition()
        {
            var localLocation = transform.localPosition;

            if (_relativeShowTransform != null)
            {
                localLocation = transform.InverseTransformPoint(_relativeShowTransform.position);
            }

            return localLocation;
        }

        protected override Vector3 GetEndDropLocalPosition()
        {
            return _targetDropLocalPosition;
        }

        protected override void OnReset()
        {
            base.OnReset();

            _targetDropLocalPosition = Vector3.zero;
            Occupier = null;
        }
    }
}
