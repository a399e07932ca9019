/*
 * Switches on the child object matching a gatcha content's item type: coin for keys, dice for
 * energy, police for cop.
 */
using BoardKings.Economy;
using UnityEngine;

namespace BoardKings.Gatcha
{
    public class VendingMachineUtilityBox : MonoBehaviour
    {
        [SerializeField]
        private GameObject _coin;

        [SerializeField]
        private GameObject _dice;

        [SerializeField]
        private GameObject _police;

        public void InitilizeUtilityBoxType(GatchaContentsData content)
        {
            // Other item types change nothing, and nothing here switches an object off, so calling
            // this again on the same box can leave several objects showing.
            switch (content.ItemType)
            {
                case PurchaseItemType.Keys:
                    this._coin.SetActive(true);
                    break;
                case PurchaseItemType.Energy:
                    this._dice.SetActive(true);
                    break;
                case PurchaseItemType.Cop:
                    this._police.SetActive(true);
                    break;
            }
        }
    }
}
