using UnityEngine;

namespace BoardKings.Layouts.Definitions
{
    /// <summary>
    /// The points of a layout where the game places its characters and props, and the districts' cameras
    /// </summary>
    [System.Serializable]
    public class LayoutAnchors
    {
        public Transform CardPile;
        public Transform TrainWarp;
        public Transform DiceLand;
        public Transform Mayor;
        public Transform TownhallDoors;
        public Transform PoliceChief;
        public Transform PoliceDoors;
        public Transform PiggybankBunny;
        public Transform PiggyBankDoors;
        public Transform TrainConductor;
        public Transform TrainStationDoors;
        public Transform Storyteller;
        public Transform BigBertha;

        public DistrictsCamerasDefinitions DistrictsCameras;
    }
}
