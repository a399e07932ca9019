/*
 * One card face under a configurable card. Its serialized type is the key the parent looks it up
 * by, and showing or hiding it toggles its GameObject.
 */
using UnityEngine;
using UnityEngine.UI;
using BoardKings.Utils;

namespace BoardKings.Cards
{
    public class CardController : MonoBehaviour
    {
        [SerializeField]
        private Text _amount;
        [SerializeField]
        private CardType _type;

        public CardType CardType
        {
            get
            {
                return _type;
            }
        }

        public void ShowCard()
        {
            gameObject.SetActive(true);
        }

        public void ShowCardWithAmount(string amountText)
        {
            ShowCard();
            _amount.text = amountText;
        }

        public void HideCard()
        {
            gameObject.SetActive(false);
        }
    }
}
