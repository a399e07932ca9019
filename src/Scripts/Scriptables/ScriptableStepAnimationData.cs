using BoardKings.Player;
using BoardKings.Player.Base;
using UnityEngine;

namespace BoardKings.Scriptables
{
    /// <summary>
    /// Animation data of a layout tile's step; an asset referenced by the tile definitions.
    /// </summary>
    public class ScriptableStepAnimationData : ScriptableObject
    {
        [SerializeField] private PlayerStepAnimationData[] _stepAnimations;

        /// <summary>The step animation of the given movement type, null when the asset has none.</summary>
        public PlayerStepAnimationData this[PlayerViewMovementAnimationType animationType]
        {
            get
            {
                if (_stepAnimations == null)
                {
                    return null;
                }
                foreach (PlayerStepAnimationData stepAnimation in _stepAnimations)
                {
                    if (stepAnimation != null && stepAnimation.AnimationType == animationType)
                    {
                        return stepAnimation;
                    }
                }
                return null;
            }
        }
    }
}
