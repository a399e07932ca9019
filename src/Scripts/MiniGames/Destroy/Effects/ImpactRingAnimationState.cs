/*
 * Animation state with no members of its own; ImpactRingEffect listens to its Exited event.
 */
using BoardKings.Utils.Animation;

namespace BoardKings.MiniGames.Destroy.Effects
{
	public class ImpactRingAnimationState : BasicAnimationState { }
}
