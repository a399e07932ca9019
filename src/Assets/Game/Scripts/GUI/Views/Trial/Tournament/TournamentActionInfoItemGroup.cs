/*
 * Builds one themed block of tournament actions. It tints the icon and container from the visual
 * data, then instantiates one TournamentActionInfoItem per action under the list transform and
 * fills and sizes each one.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.Trial.Tournament
{
    public class TournamentActionInfoItemGroup : MonoBehaviour
    {
        [SerializeField]
        private Transform _tournamentActionItemList;

        [SerializeField]
        private Image _actionIcon;

        [SerializeField]
        private Image _containerImage;

        public void SetData(TournamentActionInfoItem actionInfoItemPrefab, TournamentActionInfoVisualData visualData, Sprite collectibleSprite, TrialActionInfoVisualConfiguration visualConfiguration)
        {
            // Null data leaves the block untouched and adds no rows.
            if (visualData == null)
            {
                return;
            }

            if (_actionIcon != null)
            {
                _actionIcon.sprite = visualData.Icon;
                _actionIcon.color = visualData.IconColor;
            }

            if (_containerImage != null)
            {
                _containerImage.color = visualData.BackgroundColor;
            }

            foreach (var action in visualData.TournamentActionsInfo)
            {
                // Passing false keeps the prefab's local layout values under the list parent.
                // Existing children are not cleared, so each call appends further rows.
                var newActionInfoItem = Instantiate(actionInfoItemPrefab, _tournamentActionItemList, false);

                newActionInfoItem.SetData(action, visualData.TextColor, visualData.DottedLineColor, collectibleSprite);
                newActionInfoItem.SetConfiguration(visualConfiguration);
            }
        }
    }
}
