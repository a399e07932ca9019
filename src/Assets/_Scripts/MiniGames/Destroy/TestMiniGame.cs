/*
 * Plays building tile sequences on key release: D runs the destroy sequence and F runs the occupy
 * sequence for a player that has only a name set. Both calls pass true as their first argument.
 */
using BoardKings;
using BoardKings.Building;
using BoardKings.MiniGames.Destroy;
using BoardKings.Player;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace BoardKings.MiniGames
{
    public class TestMiniGame : View
    {
        [SerializeField]
        private MiniGameDestroyView _prefab;

        [SerializeField]
        private BuildingTileView _buildingTileView;

        [SerializeField]
        private float _shake;

        [SerializeField]
        private GameCamera.CameraShakeData _cameraShake;

        private MiniGameDestroyView _testInstance;

        void Start()
        {
            // Overwrites any inspector-assigned tile view with the one on this GameObject; if none
            // is there the field becomes null.
            _buildingTileView =  transform.GetComponent<BuildingTileView>();
        }

        void Update()
        {
            if (Input.GetKeyUp(KeyCode.D))
            {
                _buildingTileView.ShowDestroySequence(true);
            }
            else if (Input.GetKeyUp(KeyCode.F))
            {
                var player = new BasePlayer
                {
                    Name = "Sam T"
                };
                _buildingTileView.ShowOccupySequence(true,player);

            }

        }
    }
}
