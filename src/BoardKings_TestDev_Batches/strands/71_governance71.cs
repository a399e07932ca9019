using BoardKings.Utils;
using LorvaTro.Extensions;

namespace BoardKings.Building
{
    public enum QuestType : byte
    {
        Regular,
        Expansion,
        Repair,
        Dependency,
        QuickRecovery,
    }
}
