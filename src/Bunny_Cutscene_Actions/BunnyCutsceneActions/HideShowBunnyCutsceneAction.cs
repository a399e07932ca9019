/*
 * Describes a cutscene step that shows or hides one bunny. The subsystem passes Show straight to
 * the displayer's ShowHideBunny call.
 */
using BoardKings.QuestBunnies;

namespace BoardKings.Cutscenes.Action
{
    public class HideShowBunnyCutsceneAction : BunnyCutsceneActionBase
    {
        public HideShowBunnyCutsceneAction(QuestBunnyType bunnyType, bool show) : base(bunnyType)
        {
            Show = show;
        }

        public override BunnyActionType BunnyActionType
            => BunnyActionType.ToggleVisibility;

        public bool Show { get; private set; }
    }
}
