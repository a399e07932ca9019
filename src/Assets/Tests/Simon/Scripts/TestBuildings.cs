/*
 * Cycles a regular building through its levels and skin variations each time P is released,
 * replacing the building shown under this view. The counters advance at once, but the new building
 * only arrives through the provider's promise and is stored and parented here then, so the
 * previous one is cleaned up on the next press after it has loaded.
 */
using System;
using BoardKings.Building;
using BoardKings.Building.BuildingLoader;
using BoardKings.Game.Configuration;
using BoardKings.GameCamera;
using MideRel.Configuration.Interfaces;
using RSG;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace Assets.Tests.Simon.Scripts
{
    public class TestBuildings : View
    {
        private byte _skinVar;
        private byte _level;
        private ILoadedBuilding _loadedBuilding;
        private BuildingData _buildingData;

        [Inject]
        public IBuildingResourceProvider BuildingResourceProvider { get; private set; }

        [Inject]
        public IConfigurationManager ConfigurationManager { get; private set; }

        public void Update()
        {
            if (Input.GetKeyUp(KeyCode.P))
            {
                var config = ConfigurationManager.GetConfiguration<BoardKingsConfiguration>();
                // Skin variations come from the first entry of the building configuration; the
                // variation checked below is the one selected before this press.
                var skins = config.BuildingConfiguration[0];
                var skin = skins[_skinVar];
                if (_buildingData != null && _loadedBuilding != null)
                {
                    _loadedBuilding.GameObject.transform.parent = null;
                    _loadedBuilding.CleanUp();
                    _loadedBuilding = null;
                    _buildingData = null;
                }

                // Example with Levels = 3: the first two presses request levels 1 and 2, and the
                // third moves to the next variation (wrapping to 0 after the last) at level 1, so
                // level 0 is never requested.
                _level++;
                if (_level > skin.Levels - 1)
                {
                    _skinVar = (byte)((_skinVar + 1) % skins.Count);
                    _level = 1;
                }

                _buildingData = new BuildingData
                {
                    Type = BuildingType.Regular,
                    Level = _level,
                    SkinVariation = _skinVar
                };

                var promise = BuildingResourceProvider.GetBuilding(_buildingData);
                promise.Then(loadedBuilding =>
                {
                    _loadedBuilding = loadedBuilding;
                    _loadedBuilding.GameObject.transform.parent = transform;
                });

            }



        }
    }
}
