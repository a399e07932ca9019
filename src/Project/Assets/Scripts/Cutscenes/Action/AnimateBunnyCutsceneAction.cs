/*
 * Bunny cutscene action whose bunny action type is always Animate; it stores the actor and the
 * animation to play, both fixed at construction.
 */
using BoardKings.QuestBunnies;

namespace BoardKings.Cutscenes.Action
{
	public class AnimateBunnyCutsceneAction : BunnyCutsceneActionBase
	{
		public override BunnyActionType BunnyActionType
		{
			get { return BunnyActionType.Animate; }
		}

		public BunnyAnimationType AnimationType { get; private set; }
		
		public AnimateBunnyCutsceneAction(QuestBunnyType actor, BunnyAnimationType animationType) : base(actor)
		{
			AnimationType = animationType;
		}
	}
}
