/*
 * Runs the tournament leaderboard's dynamic scroll list over TournamentLeaderboardItem, and scales
 * its first-item offset to the screen's aspect.
 */
using MideRel.UI.DynamicScrollList;
using UnityEngine;
using Utils.GUI;

namespace BoardKings.GUI.Trial.Tournament
{
    public class TournamentLeaderboardDynamicList : BaseDynamicScrollList<TournamentLeaderboardItem>, IScreenUIAdjustable
    {
        #region Fields

        Vector2 _originalZeroPositionOffset = Vector2.zero;

        #endregion

        #region Methods

        public void AdjustUIToScreenSize(ICanvasScreenManager canvasScreenManager)
        {
            // A zero stored offset means "not yet adjusted", so the scaling runs once. For
            // example, (0, -40) with a ratio of 1.2 becomes (0, -48), and later calls leave it
            // there.
            if (_originalZeroPositionOffset == Vector2.zero)
            {
                _originalZeroPositionOffset = new Vector2(_zeroItemPositionOffset.x, _zeroItemPositionOffset.y * canvasScreenManager.GoldenAspectRatio);
                _zeroItemPositionOffset = _originalZeroPositionOffset;
            }
        }

        #endregion
    }
}
