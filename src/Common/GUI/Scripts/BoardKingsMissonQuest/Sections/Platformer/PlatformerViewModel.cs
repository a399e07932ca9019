/*
 * A plain data holder for the platformer view: tile count, current tile, boss hit points and the
 * milestone list, all set in the constructor. The milestone list is stored by reference.
 */
using System.Collections.Generic;
using BoardKings.MissonQuest;

namespace BoardKings.Platformer
{
    public class PlatformerViewModel : IPlatformerViewModel
    {
        public PlatformerViewModel(int amountOfTiles, int currentTile, 
            int bossCurrentHp, int bossMaxHp, List<MilestoneData> milestoneSections)
        {
            AmountOfTiles = amountOfTiles;
            CurrentTilePosition = currentTile;
            BossCurrentHP = bossCurrentHp;
            BossMaxHP = bossMaxHp;
            MilestoneSections = milestoneSections;
        }
        
        public int AmountOfTiles { get; set; }
        public int BossCurrentHP { get; set; }
        public int BossMaxHP { get; private set; }
        public int CurrentTilePosition { get; set; }
        public List<MilestoneData> MilestoneSections { get; private set; }

        /// <summary>
        /// Recomputed on every read by summing Steps for Intermediate milestones only. Example:
        /// Intermediate 10, another type 5 and Intermediate 8 give 18. An empty list gives 0.
        /// </summary>
        public int TotalPathTiles
        {
            get
            {
                int count = 0;
                foreach (var cont in MilestoneSections)
                {
                    if ( cont.Type == MilestoneType.Intermediate)
                        count += cont.Steps;
                }

                return count;
            }
        }
    }
}
