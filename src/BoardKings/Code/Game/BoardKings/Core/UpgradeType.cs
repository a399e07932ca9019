/*
 * Upgrade kinds; Wait is the only member, at value 0.
 */
namespace BoardKings.Core
{
    public enum UpgradeType
    {
        Wait,
    }
}
