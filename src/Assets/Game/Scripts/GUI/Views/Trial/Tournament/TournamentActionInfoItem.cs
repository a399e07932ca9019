/*
 * Shows one row of a tournament action list: a description, a comma-formatted point value, a
 * dotted separator and a collectible icon. Awake resolves the two layout elements, SetData fills
 * text, colors and sprite from one action, and SetConfiguration resizes fonts and row heights.
 * TournamentActionInfoItemGroup calls SetData and then SetConfiguration on each instance it
 * creates.
 */
using BoardKings.Tournament.Data;
using BoardKings.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.Trial.Tournament
{
    public class TournamentActionInfoItem : MonoBehaviour
    {
        [SerializeField]
        private Text _actionName;

        [SerializeField]
        private Text _score;

        [SerializeField]
        private Image _dottedLine;

        [SerializeField]
        private Image _collectibleImage;

        [SerializeField]
        private LayoutElement _layoutElement;

        [SerializeField]
        private LayoutElement _dashLayoutElement;

        private void Awake()
        {
            // Always replaces any inspector value with the LayoutElement on this object, which is
            // null if none is attached; SetConfiguration checks for that.
            _layoutElement = GetComponent<LayoutElement>();

            // Falls back to the dotted line's own LayoutElement only when none was assigned, so
            // _dottedLine must be set in that case.
            if (_dashLayoutElement == null)
            {
                _dashLayoutElement = _dottedLine.GetComponent<LayoutElement>();
            }
        }

        public void SetData(TournamentActionInfo action, Color textColor, Color dottedLineColor, Sprite collectibleSprite)
        {
            _collectibleImage.sprite = collectibleSprite;
            _score.color = _actionName.color = textColor;
            _dottedLine.color = dottedLineColor;
            // Points go through GetCommaCurrency to get grouped digits.
            _score.text = StringFormattingUtils.GetCommaCurrency(action.Points);
            _actionName.text = action.TournamentActionDescription;
        }

        public void SetConfiguration(TrialActionInfoVisualConfiguration visualConfiguration)
        {
            // A null configuration leaves the prefab's font sizes and heights untouched.
            if (visualConfiguration == null)
            {
                return;
            }

            _actionName.fontSize = visualConfiguration.InfoItemDescriptionTextFontSize;
            _score.fontSize = visualConfiguration.InfoItemNumberTextFontSize;

            if (_layoutElement != null)
            {
                // Setting both min and preferred height pins the row to the configured height
                // inside its layout group.
                _layoutElement.minHeight = _layoutElement.preferredHeight = visualConfiguration.InfoItemHeight;
            }

            if (_dashLayoutElement != null)
            {
                _dashLayoutElement.minHeight = visualConfiguration.InfoItemDashHeight;
            }
        }
    }
}
