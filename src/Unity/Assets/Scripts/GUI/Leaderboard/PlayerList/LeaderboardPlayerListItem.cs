/*
 * A leaderboard row. Setup fills rank, score, name and picture and decorates the top places; Reset
 * blanks all of them, so a pooled row shows nothing stale when it is reused.
 */
using BoardKings.GUI.Base;
using BoardKings.Player;
using BoardKings.Player.Profile;
using MideRel.UI.DynamicScrollList;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.Leaderboard.PlayerList
{
    public class LeaderBoardPlayerListItem : BasePlayerUIView, IDynamicListItem
    {
        [SerializeField]
        private Text _scoreAmountLabel;

        [SerializeField]
        private Text _rankNumberLabel;

        [SerializeField]
        private GameObject[] _laurelLeafs;

        public RectTransform RectTransform
        {
            // Exposes the cached transform, which the provider uses to return the row to the pool.
            get { return CachedRectTransform; }
        }

        public void Setup(BasePlayer player, IProfilePictureProvider profilePictureProvider, int listIndex)
        {
            // Ranks are 1-based: list index 0 is rank 1.
            int playerRank = listIndex + 1;

            for (int i = 0; i < _laurelLeafs.Length; i++)
            {
                // Leaf i shows only for list index i, so with three leaves the first three rows
                // each get their own leaf and later rows get none.
                bool isActive = i == listIndex;
                _laurelLeafs[i].SetActive(isActive);
            }

            _rankNumberLabel.text = playerRank.ToString("0");
            _scoreAmountLabel.text = player.Score.ToString("0");

            SetupNameAndProfilePicture(player, profilePictureProvider);
        }

        public void OnListItemClick()
        {
        }

        public void Reset()
        {
            for (int i = 0; i < _laurelLeafs.Length; i++)
            {
                _laurelLeafs[i].SetActive(false);
            }

            _scoreAmountLabel.text = string.Empty;
            _rankNumberLabel.text = string.Empty;

            ResetNameAndProfilePicture();
        }
    }
}
