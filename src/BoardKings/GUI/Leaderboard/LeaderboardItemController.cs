/*
 * Fills one leaderboard row with a player's name, picture, score and rank, and shows a laurel for
 * the top places.
 */
using strange.extensions.mediation.impl;
using System.Collections.Generic;
using BoardKings.GUI.Base;
using BoardKings.Player;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using BoardKings.Player.Profile;

namespace BoardKings.GUI.Leaderboard
{
  public class LeaderboardItemController : BasePlayerUIView
  {
    [SerializeField]
    private Text _scoreAmountLabel;

    [SerializeField]
    private Text _rankNumberLabel;

    [SerializeField]
    private List<GameObject> _rankLaurelList;

    public void SetupLeaderboardItemController(BasePlayer player, int rank, IProfilePictureProvider profilePictureProvider)
    {
      SetupNameAndProfilePicture(player, profilePictureProvider);
      // Rank is zero-based and displayed one-based, so rank 0 shows "1".
      _rankNumberLabel.text = (rank + 1).ToString("0");
      _scoreAmountLabel.text = player.Score.ToString("0");

      // Every laurel is hidden first so at most one is visible. Index rank is then shown if it
      // exists: with three laurels, ranks 0 to 2 get one and rank 5 gets none.
      DisableAllLaurels();
      EnableLaurelsIfNeeded(rank);
    }

    private void DisableAllLaurels()
    {
      foreach (GameObject laurel in _rankLaurelList)
      {
        laurel.SetActive(false);
      }
    }

    private void EnableLaurelsIfNeeded(int rank)
    {
      if (rank < _rankLaurelList.Count)
      {
        _rankLaurelList[rank].SetActive(true);
      }
    }
  }
}
