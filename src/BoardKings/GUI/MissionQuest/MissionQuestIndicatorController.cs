/*
 * Shows progress text as current / total label. SetIndication stores the total and the label, so
 * it has to run before SetCurrentIndication, which replaces only the current amount.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.MissionQuest
{
    public class MissionQuestIndicatorController : MonoBehaviour
    {
        /// <summary>
        /// The arguments are strings, which don't implement IFormattable, so string.Format ignores
        /// the D specifier and prints them as given.
        /// </summary>
        private const string INDICATION_FORMAT = "{0:D} / {1:D} {2}";

        [SerializeField] Text _indicationText = null;

        private string _currentAmount;
        private string _totalAmount;
        private string _label;

        public void SetIndication(string currentIndication, string totalIndication, string indicationLabel)
        {
            _currentAmount = currentIndication;
            _totalAmount = totalIndication;
            _label = indicationLabel;

            _indicationText.text = string.Format(INDICATION_FORMAT, currentIndication, totalIndication, indicationLabel);
        }

        /// <summary>
        /// Before SetIndication has run, the total and label are null and format as empty text.
        /// </summary>
        public void SetCurrentIndication(string currentAmount)
        {
            _indicationText.text = string.Format(INDICATION_FORMAT, currentAmount, _totalAmount, _label);
        }
    }
}
