/*
 * Intro variant of the progress-reporting state behaviour, with nothing added.
 */
namespace BoardKings.EngageButton.Animations
{
    public class EngageButtonSwitchVisualIntroStateMachineBehaviour : EngageButtonSwitchVisualBaseStateMachineBehaviour { }
}
