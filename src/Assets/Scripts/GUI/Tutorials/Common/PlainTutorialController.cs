using BoardKings.GUI.MissionQuest.Tutorial;

namespace BoardKings.GUI.Tutorials.Common
{
    /// <summary>
    /// Generic tutorial controller to abstract the TAnimationAct type.<br/>
    /// This should be THE tutorial controller for almost all tutorials.
    /// </summary>
    public class PlainTutorialController : BaseTutorialController<AnimationAct>
    {
    }
}
