/*
 * Shows the income summary of the quest menu: a percentage change relative to a 100 baseline, the
 * total income coloured by that change, and moral images on both sides. Initialize takes all three
 * values and passes each to its own setup step. For morals, every image on a side is hidden and
 * then the first entry whose type matches is shown.
 */
using BoardKings.PopulationMoral;
using BoardKings.Utils;

using UnityEngine;
using UnityEngine.UI;
using strange.extensions.signal.impl;
using System;

namespace BoardKings.GUI.QuestMenuPanel
{
    public class QuestMenuIncomeSection : MonoBehaviour
    {
        private const string NEGETIVE_PERCENT_FORMAT = "(-{0}%)";
        private const string POSITIVE_PERCENT_FORMAT = "(+{0}%)";

        /// <summary>
        /// Serializable so the Inspector can pair each moral type with its image object.
        /// </summary>
        [Serializable]
        class MoralSpritePair
        {
            public  PopulationMoralType Type;
            public GameObject Image;
        }

        [SerializeField]
        private Text _percentageLabel;
        [SerializeField]
        private GameObject _percentageHolder;
        [SerializeField]
        private Text _totalIncomeLabel;
        [SerializeField]
        private Shadow _totalIncomeShadow;
        [SerializeField]
        private Image _percentBG;

        [SerializeField]
        private MoralSpritePair[] _leftMoralSprites;
        [SerializeField]
        private MoralSpritePair[] _rightMoralSprites;


        [SerializeField]
        private Color _modifiedColor;
        [SerializeField]
        private Color _defaultColor;
        [SerializeField]
        private Color _positiveColor;
        [SerializeField]
        private Color _positiveShadowColor;
        [SerializeField]
        private Color _defaultShadowColor;

        public void Initialize(float incomePercentage, long totalIncome, PopulationMoralType moral)
        {
            SetupPercentage(incomePercentage);
            SetupTotalIncome(incomePercentage, totalIncome);
            SetupMoralImages(moral);
        }

        private void SetupPercentage(float incomePercentage)
        {
            // Exactly 100 counts as no change and hides the percentage; the comparison is an exact
            // float equality.
            _percentageHolder.gameObject.SetActive(incomePercentage != 100f);

            // Shows the distance from 100 with no decimals: 75 becomes (-25%) and 120 becomes
            // (+20%).
            if (incomePercentage < 100f)
                _percentageLabel.text = string.Format(NEGETIVE_PERCENT_FORMAT, (100f - incomePercentage).ToString("N0"));
            else
                _percentageLabel.text = string.Format(POSITIVE_PERCENT_FORMAT, (incomePercentage - 100f).ToString("N0"));
            // Only values below 100 use the modified colour; 100 and above use the positive
            // colour, though at 100 the holder is hidden.
            _percentBG.color = incomePercentage < 100f ? _modifiedColor : _positiveColor;
        }

        private void SetupTotalIncome(float incomePercentage, long totalIncome)
        {
            _totalIncomeLabel.text = StringFormattingUtils.GetShortSuffixedNumberDisplay(totalIncome);
            // Three cases: below 100 gets the modified colour, exactly 100 the default colour, and
            // above 100 the positive colour with its own shadow colour.
            if (incomePercentage < 100f)
            {
                _totalIncomeLabel.color = _modifiedColor;
                _totalIncomeShadow.effectColor = _defaultShadowColor;
            }
            else if (incomePercentage == 100f)
            {
                _totalIncomeLabel.color = _defaultColor;
                _totalIncomeShadow.effectColor = _defaultShadowColor;
            }
            else
            {
                _totalIncomeLabel.color = _positiveColor;
                _totalIncomeShadow.effectColor = _positiveShadowColor;
            }
        }

        private void SetupMoralImages(PopulationMoralType moral)
        {
            SetMoralImageSide(_leftMoralSprites,moral);
            SetMoralImageSide(_rightMoralSprites, moral);
        }

        private void SetMoralImageSide(MoralSpritePair[] moralVariation, PopulationMoralType moral)
        {
            // Everything is hidden first so a previous moral's image does not stay on; if no entry
            // matches, the side shows no image.
            for(int i = 0; i < moralVariation.Length; i++)
                moralVariation[i].Image.SafeSetActive(false);
            for(int i = 0; i < moralVariation.Length; i++)
            {
                if(moralVariation[i].Type == moral)
                {
                    moralVariation[i].Image.SetActive(true);
                    // Stops at the first match, so duplicate types show only the first image.
                    break;
                }
            }
        }
    }
}
