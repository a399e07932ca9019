/*
 * Fills one group box of action rows. It applies the visual data's icon and colors, then
 * instantiates one row prefab per action entry under the list transform and styles each row with
 * the group's text and dotted-line colors.
 */
using BoardKings.Tournament.Data;
using BoardKings.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.Tournament
{
    public class TournamentActionInfoItemGroup : MonoBehaviour
    {
        [SerializeField] Transform _tournamentActionItemList = null;
        [SerializeField] Image _actionIcon = null;
        [SerializeField] Image _containerImage = null;

        public void SetData(TournamentActionInfoItem actionInfoItemPrefab, TournamentActionInfoVisualData visualData, Sprite collectibleSprite)
        {
            // A null visualData leaves the group unchanged and creates no rows.
            if (visualData != null)
            {
                _actionIcon.sprite = visualData.Icon;
                _actionIcon.color = visualData.IconColor;

                _containerImage.color = visualData.BackgroundColor;
     
                foreach (var action in visualData.TournamentActionsInfo)
                {
                    // Passing false keeps the prefab's local layout under the list parent; rows
                    // are appended after any children already there.
                    var actionItemInstance = Instantiate(actionInfoItemPrefab, _tournamentActionItemList,false) as TournamentActionInfoItem;
                    actionItemInstance.SetData(action, visualData.TextColor, visualData.DottedLineColor,collectibleSprite);
                }
            }
        }
    }
}
