/*
 * Payload for an appearance change; each field is optional, and ChangeAppearanceRequestCommand
 * leaves any null field's part unchanged.
 */
using BoardKings.Player;
using BoardKings.Utils.GUI;
using UnityEngine;
using BoardKings.Economy;
using strange.extensions.signal.impl;

namespace BoardKings.Themes.Signals
{
    public class ChangeAppearanceRequestData
    {

        public AvatarData CurrentAvatar { get; set; }

        public int? CurrentSkinId { get; set; }

        public int? CurrentDiceId { get; set; }

    }
}
