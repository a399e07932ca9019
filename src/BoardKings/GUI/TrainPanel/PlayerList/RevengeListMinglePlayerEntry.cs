/*
 * A serializable MinglePlayer extended with an optional revenge end timestamp and a close price.
 */
using BoardKings.Player;
using BoardKings.Economy;
using System;

namespace BoardKings.GUI.TrainPanel.PlayerList
{
    [Serializable]
    public class RevengeListMinglePlayerEntry : MinglePlayer
    {
        public long? RevengeTimeEndTimeStamp { get; set; }

        public BKResource ClosePrice { get; set; }
    }
}
