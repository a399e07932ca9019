/*
 * A dynamic scroll list of leaderboard rows that also exposes its assigned loading indicator
 * object for callers to toggle.
 */
using MideRel.UI.DynamicScrollList;
using UnityEngine;

namespace BoardKings.GUI.Leaderboard.PlayerList
{
    public class LeaderBoardPlayerList : BaseDynamicScrollList<LeaderBoardPlayerListItem>
    {
        [SerializeField]
        private GameObject _loading;

        public GameObject Loading
        {
            get { return _loading; }
        }
    }
}
