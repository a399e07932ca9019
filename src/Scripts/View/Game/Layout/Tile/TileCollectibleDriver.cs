/*
 * Drives a tile collectible's hide animation through its Animator. Initialize resets the animator
 * to its default state, and Hide fires either the normal or the fast hide trigger and returns a
 * promise tied to that trigger.
 */
using BoardKings.Board;
using BoardKings.Board.Data;
using BoardKings.Utils.Animation;
using RSG;
using UnityEngine;

namespace BoardKings.Layouts
{
    public class TileCollectibleDriver : MonoBehaviour
    {
        #region Variables

        private static readonly int HideHash = Animator.StringToHash( "Hide" );
        private static readonly int FastHideHash = Animator.StringToHash( "HideFast" );

        [SerializeField] private Animator _animator;

        #endregion

        #region Methods

        public void Initialize()
        {
            // Evaluating at zero time right after the rebind applies the default pose at once,
            // without waiting for the next frame.
            _animator.Rebind();
            _animator.Update( 0f );
        }

        public virtual IPromise Hide( bool immediate )
        {
            int hash = immediate ? FastHideHash : HideHash;
            _animator.SetTrigger( hash );

            return _animator.GetBehaviour<BasicClosedAnimationState>().GetExitPromise( hash );
        }

        #endregion
    }
}
