/*
 * Keeps the population mood, derived from the ratio of current key income to ideal key income each
 * time PlayerIncomeChangedSignal fires. Every change is announced through OnMoralChangedSignal.
 * The ratio is turned into a rounded percentage and looked up in a table of inclusive ranges to
 * pick the mood. When a layout transition ends, the mood resets to Angry without recomputing the
 * percentage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Economy;
using BoardKings.LayoutTransition.Signals;
using BoardKings.Player.Signals;
using BoardKings.Utils.StrangeIOC;
using strange.extensions.signal.impl;

namespace BoardKings.PopulationMoral
{
    public class PopulationMoralService : IPopulationMoralService
    {
        [Inject] public IResourcesModel ResourcesModel { get; private set; }
        [Inject] public PlayerIncomeChangedSignal PlayerIncomeChangedSignal { get; private set; }
        [Inject] public TransitionHasEndedSignal TransitionHasEndedSignal { get; private set; }

        public Signal OnMoralChangedSignal
        {
            get { return _onMoralChangedSignal; }
        }

        public PopulationMoralType PopulationMoral
        {
            get { return _currentPopulationMoral; }
        }

        public float CurrentIncomePercentage
        {
            get { return _currentIncomePercentage; }
        }

        private readonly Signal _onMoralChangedSignal = new Signal();
        private PopulationMoralType _currentPopulationMoral;

        /// <summary>
        /// The last computed percentage; ResetMoral does not clear it.
        /// </summary>
        private float _currentIncomePercentage;

        //percentages outside of all ranges leave the current population moral unchanged
        private readonly Dictionary<IncomePercentageRange, PopulationMoralType> _incomeToPopulation =
            new Dictionary<IncomePercentageRange, PopulationMoralType>
            {
                [new IncomePercentageRange(1000f, 101f)] = PopulationMoralType.Overjoyed,
                [new IncomePercentageRange(101f, 99f)] = PopulationMoralType.Satisfied,
                [new IncomePercentageRange(99f, 89f)] = PopulationMoralType.Apathetic,
                [new IncomePercentageRange(89f, 79f)] = PopulationMoralType.Worried,
                [new IncomePercentageRange(79f, 69f)] = PopulationMoralType.Upset,
                
                [new IncomePercentageRange(69f, -1f)] = PopulationMoralType.Angry
            };

        [PostConstruct]
        public void Initialize()
        {
            PlayerIncomeChangedSignal.AddListener(OnPlayerIncomeChanged);
            TransitionHasEndedSignal.AddListener(ResetMoral);
        }

        [Deconstruct]
        private void Deconstruct()
        {
            PlayerIncomeChangedSignal.RemoveListener(OnPlayerIncomeChanged);
            TransitionHasEndedSignal.RemoveListener(ResetMoral);
        }

        private void ResetMoral()
        {
            // The signal fires here even if the mood was already Angry.
            _currentPopulationMoral = PopulationMoralType.Angry;
            OnMoralChangedSignal.Dispatch();
        }

        private void OnPlayerIncomeChanged()
        {
            CalculateIncomePercentage();
            UpdateMoral();
            OnMoralChangedSignal.Dispatch();
        }

        private void CalculateIncomePercentage()
        {
            // With no ideal income the percentage is fixed at 100, which falls only in the
            // Satisfied range.
            if (ResourcesModel.IdealIncome.Keys == 0)
            {
                _currentIncomePercentage = 100;
            }
            else
            {
                // Example: current income of 45 keys against an ideal of 50 gives 90, which lies
                // only in the 89 to 99 range, so the mood becomes Apathetic.
                _currentIncomePercentage = ((float) ResourcesModel.CurrentIncome.Keys /
                                            ResourcesModel.IdealIncome.Keys) * 100;
                // Math.Round rounds halves to even by default, so 88.5 becomes 88 while 89.5
                // becomes 90.
                _currentIncomePercentage = (float)Math.Round(_currentIncomePercentage);
            }
        }

        private void UpdateMoral()
        {
            IncomePercentageRange incomePercentageRange = GetIncomePercentageRange(_currentIncomePercentage);
            // Percentages above 1000 or below -1 match no range, which leaves the mood as it was
            // while the signal still fires.
            if (incomePercentageRange == null)
            {
                return;
            }
            
            _currentPopulationMoral = _incomeToPopulation[incomePercentageRange];
        }

        private IncomePercentageRange GetIncomePercentageRange(float incomePercentage)
        {
            // Both bounds are inclusive, so values such as 101, 99, 89, 79 and 69 match two
            // ranges, and the range found first in key enumeration wins.
            return _incomeToPopulation.Keys.FirstOrDefault(
                range => incomePercentage >= range.Low && incomePercentage <= range.End);
        }

        /// <summary>
        /// Used as a dictionary key by reference, so lookups only work with instances taken from
        /// the dictionary's own Keys.
        /// </summary>
        private class IncomePercentageRange
        {
            public float Low;
            public float End;

            /// <summary>
            /// Takes the upper bound first and the lower bound second, matching the table above.
            /// </summary>
            public IncomePercentageRange(float end, float low)
            {
                Low = low;
                End = end;
            }
        }
    }
}
