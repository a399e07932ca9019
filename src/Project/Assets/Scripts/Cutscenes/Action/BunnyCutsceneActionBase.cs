/*
 * Base for cutscene actions aimed at one bunny actor. Each reports the BunnyAction general type,
 * subclasses supply the bunny action kind, and only subclasses can set ShouldWait, which starts
 * false.
 */
using BoardKings.QuestBunnies;

namespace BoardKings.Cutscenes.Action
{
	public abstract class BunnyCutsceneActionBase : CutsceneActionBase
	{
		public override GeneralCutsceneActionType CutsceneActionType
		{
			get { return GeneralCutsceneActionType.BunnyAction; }
		}

		public abstract BunnyActionType BunnyActionType { get; }

		public QuestBunnyType Actor { get; private set; }

		public bool ShouldWait { get; protected set; }

		public BunnyCutsceneActionBase(QuestBunnyType actor)
		{
			Actor = actor;
		}
	}
}
