/*
 * Holds the shop's scene references for the view: particle systems for each reward type, the
 * snapping scroll list, the item arrays per section, the gem sections and the sale ticker label.
 * Its own logic is the close button: InitializeButtons stores the exit action, and
 * CloseButtonOnClick invokes it, so InitializeButtons has to come first.
 */
using BoardKings.Game.Communication;
using BoardKings.Shop;
using BoardKings.Utils.GUI;
using MideRel.Extensions;
using System;
using BoardKings.GUI.Shop.Communication.ServerObjects;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.Shop
{
    /// <summary>
    /// Class for holding references to all shop UI elements and user access events.
    /// </summary>
    public class ShopProxy : MonoBehaviour
    {
        public ParticleSystem CoinExplosionParticleSystem;
        public ParticleSystem CarrotExplosionParticleSystem;
        public ParticleSystem DiceExplosionParticleSystem;
        public ParticleSystem GemsExplosionParticleSystem;
        public SnappingScrollRect SnappingScrollRect;
        public RectTransform ScrollRectTransform;

        /// <summary>
        /// Each array groups the items of one shop section.
        /// </summary>
        public ShopItem[] GemsUIItems;
        public ShopItem[] CarrotsUIItems;
        public ShopItem[] RollsUIItems;

        public GameObject GemsSection;
        public GameObject SecondGemsSection;

        public Text SaleTicker;

        /// <summary>
        /// Set only by InitializeButtons; it stays unset until that call is made.
        /// </summary>
        private Action _exitClicked;

        public void InitializeButtons(Action exitAction)
        {
            _exitClicked = exitAction;
        }

        /// <summary>
        /// Runs whatever exit action was last passed to InitializeButtons.
        /// </summary>
        public void CloseButtonOnClick()
        {
            _exitClicked.SafeInvoke();
        }
    }
}
