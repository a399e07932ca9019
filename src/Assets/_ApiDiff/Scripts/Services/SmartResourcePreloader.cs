/*
 * Persists the list of unique buildings on the board as JSON under one save key, so a later run
 * can read it back for preloading. SetSmartData captures the board model's list in memory and
 * SaveSmartData writes it out. LoadSmartData replaces the in-memory data with the stored copy when
 * one exists.
 */
using BoardKings.Board;
using BoardKings.Building;
using MideRel.Logs;
using MideRel.SaveManger;
using MideRel.Utils;
using UnityEngine;
using System.Collections.Generic;

namespace BoardKings.Services
{
    [System.Serializable]
    public class SmartResourceData
    {
        public List<BuildingData> PreloadBuildings;

        public bool IsEmpty()
        {
            return (PreloadBuildings == null || PreloadBuildings.Count == 0);
        }
    }

    public class SmartResourcePreloader : ISmartResourcePreloader
    {
        private const string PLAYERPREFS_SMART_PRELOAD_DATA = "SmartPreloadData";


        [Inject] public IBoardModel BoardModel { get; private set; }

        private SmartResourceData _smartResourceData;

        public SmartResourceData LoadSmartData()
        {
            string jsonString = JellySaveManager.Load(PLAYERPREFS_SMART_PRELOAD_DATA, string.Empty);

            if (!string.IsNullOrEmpty(jsonString))
            {
                _smartResourceData = JsonUtil.Deserialize<SmartResourceData>(jsonString);
            }

            // With nothing stored, this returns the current in-memory data, which is null if
            // neither a load nor SetSmartData has run.
            return _smartResourceData;
        }

        public void SetSmartData()
        {
            if(_smartResourceData == null)
            {
                _smartResourceData = new SmartResourceData();
            }

            var buildingsData = BoardModel.UniqueBuildingsData;
            // A null or empty board list leaves the previously captured buildings in place.
            if (buildingsData != null && buildingsData.Count > 0)
            {
                _smartResourceData.PreloadBuildings = BoardModel.UniqueBuildingsData;
            }
        }

        public void SaveSmartData()
        {
            // Expects _smartResourceData to exist, so SetSmartData or a load that found data must
            // run first. Empty data is not saved, which leaves any earlier stored copy untouched.
            if (_smartResourceData.IsEmpty()) return;
            string jsonString = JsonUtil.Serialize(_smartResourceData);

            if (!string.IsNullOrEmpty(jsonString))
            {
                JellySaveManager.SaveString(PLAYERPREFS_SMART_PRELOAD_DATA, jsonString, true);
            }

        }

    }
}
