/*
 * Sets the bunny image to the sprite configured for a population moral type.
 */
using System.Linq;
using BoardKings.PopulationMoral;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.MainMenu
{
    public class BunnyMoralController : MonoBehaviour
    {
        [SerializeField] private BunnyMoralSprite[] _moralTypeToSprites;
        [SerializeField] private Image _bunnyImage;

        public void UpdateMoral(PopulationMoralType moralType)
        {
            var bunnyMoralSprite = GetBunnyEmotion(moralType);

            // With no list or no matching entry, the current sprite is left unchanged.
            if (bunnyMoralSprite != null)
            {
                _bunnyImage.sprite = bunnyMoralSprite.BunnyEmotion;
            }
        }

        private BunnyMoralSprite GetBunnyEmotion(PopulationMoralType moralType)
        {
            // If two entries share a moral type, the first one wins.
            return _moralTypeToSprites == null 
                ? null 
                : _moralTypeToSprites.FirstOrDefault(moralSprite => moralSprite.MoralType == moralType);
        }
    }
}
