/*
 * Cycles the player's avatar with Y and dice with T, sending the currently selected pair of IDs to
 * the inventory model as an inventory-sourced appearance change on every press. Avatars and Dice
 * are fixed ID tables indexed by two byte counters that wrap at their lengths.
 */
using BoardKings.Inventory;
using BoardKings.Themes;
using BoardKings.Themes.Signals;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace Assets.Tests.Simon.Scripts
{
    public class TestChangeAppearanceView : View
    {

        private static byte[] Avatars = new[]
        {
            (byte) 0,
            (byte) 1,
            (byte) 2,
            (byte) 3,
            (byte) 4,
            (byte) 5,
            (byte) 6,
            (byte) 7,
            (byte) 8,
            (byte) 9,
            (byte) 12,
            (byte) 13,
            (byte) 14,
            (byte) 15,
            (byte) 16,
            (byte) 17,
            (byte) 18,
            (byte) 19,
            (byte) 20,
            (byte) 21,
            (byte) 24,
            (byte) 25,
            (byte) 26,
            (byte) 27,
            (byte) 28,
            (byte) 29,
            (byte) 30,
            (byte) 31,
            (byte) 32,
            (byte) 33
        };

        private static byte[] Dice = new[]
        {
            (byte) 10,
            (byte) 11,
            (byte) 22,
            (byte) 23,
            (byte) 34,
            (byte) 35
        };

        private byte _avatarIndex;
        private byte _diceIndex;

        [Inject]
        public IInventoryModel InventoryModel { get; private set; }

        public void Update()
        {
            // If Y and T are released in the same frame, only the avatar advances.
            if (Input.GetKeyUp(KeyCode.Y))
            {
                // The index advances before the request, so the first press sends Avatars[1]; with
                // 30 avatars, index 29 wraps to (29 + 1) % 30 = 0.
                _avatarIndex = (byte) ((_avatarIndex + 1)%Avatars.Length);
                RequestChange();
            }
            else if (Input.GetKeyUp(KeyCode.T))
            {
                _diceIndex = (byte) ((_diceIndex + 1)%Dice.Length);
                RequestChange();
            }
        }

        private void RequestChange()
        {
            // Each request carries both IDs, so changing one re-sends the other's current value.
            var data = new ChangeAppearanceData
            {
                AvatarId = Avatars[_avatarIndex],
                DiceId = Dice[_diceIndex],
            };
            InventoryModel.ChangeAppearence(data, ChangeAppearanceSourceType.Inventory);
        }
    }
}
