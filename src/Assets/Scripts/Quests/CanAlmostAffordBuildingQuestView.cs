/*
 * Building quest bubble for the almost-affordable case. It has a fill showing how much of the key
 * price is held and a price section that can show an adjusted price.
 */
using BoardKings.Economy;
using BoardKings.LoginSettings;
using BoardKings.Player.Signals;
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.Quests
{
    public class CanAlmostAffordBuildingQuestView : BuildingQuestView
    {
        [SerializeField]
        private Image _affordabilityFill;

        /// <summary>Shows how much of the keys price the player has (0..1).</summary>
        public void SetAffordabilityRatio(float ratio)
        {
            _affordabilityFill.fillAmount = ratio;
        }

        /// <summary>
        /// Lets the mediator pass an adjusted price instead of the upgrade's own price.
        /// </summary>
        public void UpdateAvailableFunds(BKResource price, BKResource availableFunds)
        {
            _resourceDisplay.Populate(price, availableFunds);
        }

        /// <summary>
        /// These three overrides are left empty, so this bubble's animator gets no default-state,
        /// big-quest or hovering updates from the base classes, including the ones from OnEnable.
        /// </summary>
        protected override void ApplyDefaultAnimatorState()
        {

        }

        protected override void UpdateAnimationBigQuestState()
        {

        }

        protected override void UpdateAnimationHoveringState()
        {

        }
    }
}
