/*
 * Fills the income section with the total income in short suffixed form, the moral bunny, and a
 * badge showing how far the income percentage is from 100.
 */
using BoardKings.PopulationMoral;
using BoardKings.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.MainMenu
{
    public class MainMenuPanelIncomeSection : MonoBehaviour
    {
        private const string NEGETIVE_PERCENT_FORMAT = "-{0}%";
        private const string POSITIVE_PERCENT_FORMAT = "+{0}%";

        [SerializeField] private Text _totalIncomeLabel;
        [SerializeField] private GameObject _percentageHolder;
        [SerializeField] private Text _percentageLabel;
        [SerializeField] private Image _percentageBackground;
        [SerializeField] private BunnyMoralController _moralController;
        [SerializeField] private Color _modifiedColor;
        [SerializeField] private Color _positiveColor;

        public void Initialize(float incomePercentage, long totalIncome, PopulationMoralType moral)
        {
            SetupPercentage(incomePercentage);
            SetupTotalIncome(totalIncome);
            _moralController.UpdateMoral(moral);
        }

        private void SetupPercentage(float incomePercentage)
        {
            // The badge is hidden at exactly 100 percent.
            _percentageHolder.gameObject.SetActive(incomePercentage != 100);

            // For example, 75 shows "-25%" and 130 shows "+30%"; N0 rounds to a whole number with
            // group separators.
            if (incomePercentage < 100f)
            {
                _percentageLabel.text = string.Format(NEGETIVE_PERCENT_FORMAT, (100f - incomePercentage).ToString("N0"));
            }
            else
            {
                _percentageLabel.text = string.Format(POSITIVE_PERCENT_FORMAT, (incomePercentage - 100f).ToString("N0"));
            }

            // Below 100 uses _modifiedColor; 100 and above use _positiveColor.
            _percentageBackground.color = incomePercentage < 100 ? _modifiedColor : _positiveColor;
        }

        private void SetupTotalIncome(long totalIncome)
        {
            _totalIncomeLabel.text = StringFormattingUtils.GetShortSuffixedNumberDisplay(totalIncome);
        }
    }
}
