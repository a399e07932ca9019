/*
 * View for the album-completed scene. It holds an optional landmark model and applies the album's
 * logo, pattern and material to its renderers. It plays a long intro when a landmark is present
 * and a short one otherwise. SetActiveState must run before StartAnimation, since it rebinds the
 * animator and hooks Close to the end of either play state. The mediator sets the landmark and the
 * visuals before activating the view.
 */
using MideRel.Extensions;
using BoardKings.GUI.StickerBook.Signals;
using BoardKings.Utils;
using BoardKings.Utils.Animation;
using MideRel.Extensions;
using System.Collections;
using UnityEngine;

namespace BoardKings.StickerSystem
{
    public class StickerAlbumCompletionView : BaseStickerCompletionView<StickerAlbumCompleteUIContext>
    {
        /// <summary>
        /// Play-state hash for the short variant, paired with the inherited PlayHash for the long
        /// one.
        /// </summary>
        private static readonly int PlayShortHash = Animator.StringToHash("PlayShort");
        private static readonly int StartTrigger = Animator.StringToHash("START");
        private static readonly int StartShortTrigger = Animator.StringToHash("STARTSHORT");

        [Header("Dynamic content")]
        [SerializeField]
        private Transform _landmarkHolder;

        [SerializeField]
        private SpriteRenderer[] _albumLogoSprites;

        [SerializeField]
        private SpriteRenderer[] _albumLogoPatternSprites;

        [SerializeField]
        private MeshRenderer[] _albumMeshs;

        /// <summary>
        /// Set by SetLandmark and read by StartAnimation to choose between the START and STARTSHORT
        /// triggers.
        /// </summary>
        private bool _hasLandmark;

        public override void SetActiveState(bool state)
        {
            gameObject.SafeSetActive(state);

            if (state)
            {
                // Animator needs to be enabled before the Rebind otherwise the Rebind will be ignored
                // As the first frame after setting the GameObject to active it takes the animator
                // to update the animation back to its default state. This would result in the animation
                // not working and our exit promise never being invoked.

                _animator.Rebind();
                // Update(0) evaluates the rebound animator immediately, so the default state
                // applies in this frame rather than the next.
                _animator.Update(0f);

                // Both exit promises close the panel, so the view is dismissed when whichever
                // variant played comes to an end. Nothing is hooked if the animator has no
                // BasicAnimationState behaviour.
                BasicAnimationState completionAnimationState = _animator.GetBehaviour<BasicAnimationState>();
                if (completionAnimationState != null)
                {
                    completionAnimationState.GetExitPromise(PlayHash).Then(() =>
                    {
                        Close(null);
                    });

                    completionAnimationState.GetExitPromise(PlayShortHash).Then(() =>
                    {
                        Close(null);
                    });
                }
            }
        }

        public IEnumerator StartAnimation()
        {
            // We need at least 1 frames to let the animator work
            yield return null;

            // A landmark selects the long START sequence; without one, STARTSHORT plays.
            _animator.SetTrigger(_hasLandmark ? StartTrigger : StartShortTrigger);
        }

        /// <summary>
        /// Any previous landmark under the holder is cleared first. A null call therefore both
        /// removes the old landmark and switches to the short animation.
        /// </summary>
        public void SetLandmark(GameObject landmark)
        {
            _landmarkHolder.ClearChildren();

            _hasLandmark = landmark != null;

            if (landmark == null)
            {
                return;
            }

            // The landmark is reparented, given the holder's layer and reset to the holder's
            // origin at unit scale. Rotation is reset in world space, not local space.
            landmark.transform.parent = _landmarkHolder;
            landmark.transform.SetLayer(_landmarkHolder.gameObject.layer);

            landmark.transform.localPosition = Vector3.zero;
            landmark.transform.localScale = Vector3.one;
            landmark.transform.rotation = Quaternion.identity;

            landmark.SafeSetActive(true);
        }

        /// <summary>
        /// Each asset is applied only if present, so a missing logo, material or pattern leaves
        /// those renderers as they were. Pattern sprites also take their drawn size from the
        /// assets.
        /// </summary>
        public void SetAlbumVisuals(StickerAlbumBookAssets assets)
        {
            if (assets == null)
            {
                return;
            }

            if (assets.CoverLogo != null)
            {
                foreach (SpriteRenderer spriteRender in _albumLogoSprites)
                {
                    spriteRender.sprite = assets.CoverLogo;
                }
            }

            if (assets.AlbumMaterial != null)
            {
                foreach (MeshRenderer meshRenderer in _albumMeshs)
                {
                    meshRenderer.material = assets.AlbumMaterial;
                }
            }

            if (assets.CoverPattern != null)
            {
                foreach (SpriteRenderer spriteRender in _albumLogoPatternSprites)
                {
                    spriteRender.sprite = assets.CoverPattern;
                    spriteRender.size = assets.CoverPatternSize;
                }
            }
        }
    }
}
