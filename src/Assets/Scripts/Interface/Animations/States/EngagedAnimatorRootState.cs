/*
 * Empty subclass of BasicAnimationState that adds no members of its own.
 */
using MideRel.Extensions;
using UnityEngine;

namespace BoardKings.Utils.Animation {

    public class EngagedAnimatorRootState : BasicAnimationState {

    }
}
