/*
 * Adds nothing to BaseBadgeView, but gives QuestBadgeMediator its own view type to inject.
 */
using BoardKings.GUI.Base;

namespace BoardKings.Quests
{
    public class QuestBadgeView : BaseBadgeView
    {
    }
}
