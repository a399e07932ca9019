/*
 * Occupy view for the present-box variant. Setup of the drop mini-game is delayed by two frames
 * through a coroutine on a helper object. Afterwards, the drop target, start and end positions are
 * all the box top point, converted into this view's local space.
 */
using BoardKings.MiniGames.BaseDropMiniGame;
using BoardKings.Player;
using BoardKings.Player.Profile;
using BoardKings.Occupy;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using MideRel.Utils;

namespace BoardKings.MiniGames.Occupy
{
    public class MinigamePresentOccupyView : MiniGameOccupyView
    {
        [SerializeField] private Transform _boxTop;
        private Transform _buildingRoot;

        /// <summary>
        /// The cast with "as" gives null when the occupy sign is not a PresentOccupyView.
        /// </summary>
        private PresentOccupyView _presentOccupy
        {
            get
            {
                return _occupySign as PresentOccupyView;
            }
        }

        public override void SetupOccupyView(BasePlayer player, IProfilePictureProvider profilePictureProvider, Transform buildingModelRoot = null, Transform occupyAnchor = null)
        {
            base.SetupOccupyView(player, profilePictureProvider, buildingModelRoot , occupyAnchor);
            // The building root is stored after the base setup runs with the same arguments.
            _buildingRoot = buildingModelRoot;
        }

        public override void SetupMinigame(Vector3? occupyTopWorldPosition, Vector3? occupyTopLocalPosition, bool interactive)
        {
            // The coroutine runs on JBMonoHelper.HelperGameObject, not on this view.
            JBMonoHelper.HelperGameObject.StartCoroutine(FixBoxWrapHack(occupyTopWorldPosition, occupyTopLocalPosition, interactive));
        }

        private IEnumerator FixBoxWrapHack(Vector3? occupyTopWorldPosition, Vector3? occupyTopLocalPosition, bool interactive)
        {
            // Each yield of null resumes on the next frame, so the inner setup runs two frames
            // after SetupMinigame.
            yield return null;
            yield return null;
            SetupInnerMinigame(occupyTopWorldPosition, occupyTopLocalPosition, interactive);
        }

        private void SetupInnerMinigame(Vector3? occupyTopWorldPosition, Vector3? occupyTopLocalPosition, bool interactive)
        {
            Initialize(occupyTopWorldPosition, occupyTopLocalPosition, interactive);
            // The target is the box top, converted from world space into this view's local space
            // after Initialize.
            _targetDropLocalPosition = this.transform.InverseTransformPoint(_presentOccupy.TopVector);
            _presentOccupy.PrepareBoxForOccupyMinigame();
        }

        /// <summary>
        /// Start and end both return the box top, so the drop begins and ends at the same local
        /// point.
        /// </summary>
        protected override Vector3 GetStartDropLocalPosition()
        {
            return this.transform.InverseTransformPoint(_presentOccupy.TopVector);
        }

        protected override Vector3 GetEndDropLocalPosition()
        {
            return transform.InverseTransformPoint(_presentOccupy.TopVector);
        }
    }
}
