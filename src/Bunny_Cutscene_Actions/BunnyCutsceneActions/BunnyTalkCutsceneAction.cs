/*
 * Describes a cutscene step in which a bunny speaks a given mayor chat line. By default the bunny
 * subsystem holds the cutscene until the talk finishes.
 */
using BoardKings.DependencyBunnies;
using BoardKings.QuestBunnies;

namespace BoardKings.Cutscenes.Action
{
    public class BunnyTalkCutsceneAction : BunnyCutsceneActionBase
    {
        public BunnyTalkCutsceneAction(QuestBunnyType actor, MayorChatType mayorChatType, bool shouldWait = true) : base(actor)
        {
            ShouldWait = shouldWait;
            MayorChatType = mayorChatType;
        }

        public override BunnyActionType BunnyActionType
            => BunnyActionType.Talk;

        public MayorChatType MayorChatType { get; private set; }
    }
}
