/*
 * Engage button state for the mingle board. On entry it sets the bar text to "Free", hides the
 * bar, calls OpenAmandaBar and switches to the mingle visual; on exit it calls CloseAmandaBar.
 */
using System;
using BoardKings.EngageButton;
using BoardKings.Player;
using strange.extensions.promise.api;
using UnityEngine;

namespace BoardKings.Game.EngageButton
{
    public class MingleBoardEngageButtonState : BaseBoardEngageButtonState
    {
        private const string BUTTON_BAR_TEXT = "Free";

        /// <summary>
        /// Kept separately because base.OnExit clears the base view reference before CloseAmandaBar
        /// is called here.
        /// </summary>
        private EngageButtonView _cachedView;

        public MingleBoardEngageButtonState( Func<IPromise> onPress, ILocalPlayerService localPlayerService )
            : base( onPress, EngageButtonVisualType.MingleBoard, localPlayerService )
        {
        }

        public override void OnEnter( IEngageButton engageButton, EngageButtonView engageButtonView, IEngageButtonState previousState )
        {
            base.OnEnter( engageButton, engageButtonView, previousState );

            var barData = new EngageButtonBarData( BUTTON_BAR_TEXT );
            engageButtonView.SetBarData( barData );
            engageButtonView.IsBarVisible = false;

            engageButtonView.OpenAmandaBar();
            engageButtonView.SetVisualState( EngageButtonVisualType.MingleBoard );

            _cachedView = engageButtonView;
        }

        public override void OnExit( IEngageButtonState nextState )
        {
            base.OnExit( nextState );

            _cachedView.CloseAmandaBar();
        }
    }
}
