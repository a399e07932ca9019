/*
 * Quest kinds stored in a byte; Regular, at 0, is the default.
 */
using BoardKings.Utils;

namespace BoardKings.Building
{
    public enum QuestType : byte
    {
        Regular,
        Expansion,
        Repair,
        Dependency,
        QuickRecovery,
        CityUpgrade,
        NewLayout,
        QuickExpansion,
        FirstBuild,
        Release,
    }
}
