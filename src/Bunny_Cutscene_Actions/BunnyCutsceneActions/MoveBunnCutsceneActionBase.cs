/*
 * Holds the settings that both bunny movement actions share: an optional starting point and an
 * optional jump duration, each left null when not given, and whether the bunny is hidden once the
 * move ends.
 */
using BoardKings.QuestBunnies;

namespace BoardKings.Cutscenes.Action
{
    public abstract class MoveBunnyCutsceneActionBase : BunnyCutsceneActionBase
    {
        public MoveBunnyCutsceneActionBase(QuestBunnyType actor, bool hideOnEnd = false, float? jumpDuration = null, UnityEngine.Vector3? startingPoint = null) : base(actor)
        {
            HideOnEnd = hideOnEnd;
            JumpDuration = jumpDuration;
            StartingPoint = startingPoint;
        }

        public UnityEngine.Vector3? StartingPoint { get; private set; }
        public float? JumpDuration { get; private set; }
        public bool HideOnEnd { get; private set; }
    }
}
