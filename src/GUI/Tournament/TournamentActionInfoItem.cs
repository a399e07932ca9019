/*
 * One row of the tournament action list: SetData writes a TournamentActionInfo's description and
 * comma-formatted points into the labels, and applies the given text color, dotted-line color and
 * collectible sprite.
 */
using BoardKings.Tournament.Data;
using BoardKings.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.Tournament
{
    public class TournamentActionInfoItem : MonoBehaviour
    {
        [SerializeField] Text _actionName = null;
        [SerializeField] Text _score = null;
        [SerializeField] Image _dottedLine = null;
        [SerializeField] Image _collectibleImage = null;

        public void SetData(TournamentActionInfo action, Color textColor, Color dottedLineColor, Sprite collectibleSprite)
        {
            _collectibleImage.sprite = collectibleSprite;
            // Name and score share one text color.
            _score.color = _actionName.color = textColor;
            _dottedLine.color = dottedLineColor;

            _score.text = StringFormattingUtils.GetCommaCurrency(action.Points);
            _actionName.text = action.TournamentActionDescription;
        }
    }
}
