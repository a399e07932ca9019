/*
 * Speech bubble kinds with explicit values 0 to 16 in declaration order, so each name keeps its
 * number even if members are moved.
 */
namespace BoardKings.Population.MaxScripts
{
    public enum PopulationBubleType
    {
        Love = 0,
        Jail = 1,
        RandomTolk = 2,
        Cop = 3,
        Wow = 4,
        Bye = 5,
        Double = 6,
        What = 7,
        Card = 8,
        Panic = 9,
        Warning = 10,
        ChangeDice = 11,
        StealSuccess = 12,
        Hi = 13,
        Gibrish = 14,
        KeepRolling = 15,
        ChangeTheme = 16,
    }
}
