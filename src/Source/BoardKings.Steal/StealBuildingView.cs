/*
 * Shows a player on the steal building: the base class's SetupView does the setup, then the
 * player's name is written into a serialized Text.
 */
using BoardKings.GUI.Base;
using BoardKings.Player;
using BoardKings.Player.Profile;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.Steal
{
    public class StealBuildingView : BasePlayerDoubleSidedUIView
    {
        [SerializeField]private Text _nameText;

        /// <summary>
        /// Because of new, this method is not virtually dispatched, so a call through a base-typed
        /// reference does not reach it.
        /// </summary>
        public new void UpdateView(MinglePlayer targetPlayer, IProfilePictureProvider profilePictureProvider)
        {
            SetupView(targetPlayer, profilePictureProvider);

            _nameText.text = targetPlayer.Name;
        }
    }
}
