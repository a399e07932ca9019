/*
 * Maps each quest type to the name string sent with it in analytics events by switching on the
 * enum; any value not listed in the switch falls through to the default.
 */
using BoardKings.Building;
using UnityEngine; 

namespace BoardKings.Building
{
public static class QuestTypeExtensions

{

    public static string AnalyticEventName(this QuestType qt)
    {
        switch (qt)
        {
            //Try to stay on the ANALYTIC DOCS: RepairMap composition & properties (Latest)
            case QuestType.CityUpgrade:
                return "Mayor_Quest";
            case QuestType.Repair:
                return "Fix";
            case QuestType.Regular:
                return "Regular_Building";
                case QuestType.Dependency:
                    return "Dependency_Building";
                case QuestType.Expansion:
                    return "Expansion_Building";
            case QuestType.NewLayout:
                return "New_Layout";
            case QuestType.QuickExpansion:
                return "Quick_Expansion";
            case QuestType.QuickRecovery:
                return "Quick_Fix";
            // Returns the literal text "Null" rather than a null reference, so every call yields a
            // usable string.
            default:
                return "Null";
        }
    }
}

}
