/*
 * Read-only view of population moral: its current type, an income percentage, and a change signal.
 */
using strange.extensions.signal.impl;

namespace BoardKings.PopulationMoral
{
    public interface IPopulationMoralService
    {
        PopulationMoralType PopulationMoral { get; }
        float CurrentIncomePercentage { get; }
        Signal OnMoralChangedSignal { get; }
    }
}
