/*
 * Engage button state for the player's own board, which shows an energy bar on top of the base
 * press handling. The energy and max energy getters are polled, and every third frame their values
 * are turned into a label and a fill fraction that are pushed to the view.
 */
using System;
using BoardKings.EngageButton;
using BoardKings.Player;
using BoardKings.Timing.Timer;
using strange.extensions.promise.api;
using UnityEngine;

namespace BoardKings.Game.EngageButton
{
    public class LocalBoardEngageButtonState : BaseBoardEngageButtonState
    {
        private const string FULL_ROLLS_TEXT = "FULL";
        private const float EMPTY_PROGRESS = 0.0f;
        private const string ROLL_TEXT_LABEL_FORMAT = "{0:0}/{1:00}";

        private Func<int> _currentEnergyGetter;
        private Func<int> _currentMaxEnergyGetter;

        public LocalBoardEngageButtonState( Func<IPromise> onPressHandler,
                                            Func<int> energyGetter,
                                            IReadOnlyCyclicTimer energyTimer,
                                            Func<int> maxEnergyGetter,
                                            ILocalPlayerService localPlayerService )
            : base( onPressHandler, EngageButtonVisualType.OwnBoard, localPlayerService)
        {
            _currentMaxEnergyGetter = maxEnergyGetter;
            _currentEnergyGetter = energyGetter;
        }

        public override void OnEnter( IEngageButton engageButton, EngageButtonView engageButtonView, IEngageButtonState previousState )
        {
            base.OnEnter( engageButton, engageButtonView, previousState );

            engageButtonView.IsBarVisible = true;
            engageButtonView.SetVisualState( EngageButtonVisualType.OwnBoard );
        }

        public override void OnUpdate()
        {
            base.OnUpdate();

            // Refreshes only on frames whose count is a multiple of 3, which cuts the getter calls
            // and view updates to a third.
            if( Time.frameCount % 3 == 0 )
            {
                UpdateRollLabelText();
            }
        }

        private void UpdateRollLabelText()
        {
            int currentEnergy = _currentEnergyGetter();
            int maxEnergy = _currentMaxEnergyGetter();

            EngageButtonBarData barData = GetButtonBarData( currentEnergy, maxEnergy );
            _view.SetBarData( barData );
        }

        private EngageButtonBarData GetButtonBarData( int currentEnergy, int maxEnergy )
        {
            // Examples: 12 of 50 gives "12/50" and 0.24. 5 of 8 gives "5/08", since the max is
            // padded to two digits. 50 of 50 gives "FULL" and 1. 55 of 50 gives "FULL + 5", with
            // progress still capped at 1.
            bool isFull = currentEnergy >= maxEnergy;
            string labelText;

            if( isFull )
            {
                labelText = FULL_ROLLS_TEXT;

                if( currentEnergy > maxEnergy )
                {
                    int extraRolls = currentEnergy - maxEnergy;
                    labelText += " + " + extraRolls;
                }
            }
            else
            {
                labelText = string.Format( ROLL_TEXT_LABEL_FORMAT, currentEnergy, maxEnergy );
            }

            // Current energy is capped at the max, so progress never exceeds 1. A max of zero with
            // non-negative energy divides zero by zero and gives NaN.
            float energyProgress = (float)Mathf.Min( maxEnergy, currentEnergy ) / maxEnergy;

            return new EngageButtonBarData( labelText, energyProgress );
        }
    }
}
