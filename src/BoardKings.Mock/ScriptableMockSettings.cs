/*
 * Keeps mock game settings in a ScriptableObject that survives Unity serialization by writing
 * MockConfiguration to JSON in _saveJson. Before serializing, a change in the selected board's
 * Type copies the board into MockConfiguration and refreshes LayoutGameData from that board's
 * data. After deserializing, the JSON is turned back into MockConfiguration, the board is restored
 * from it, and the asset's layout data and operation are pushed into it. ScriptableMockSelection
 * only points at one chosen settings asset.
 */
using BoardKings.LayoutGame;
using BoardKings.Tutorial;
using MideRel.Utils;
using UnityEngine;

namespace BoardKings.Mock
{
    /// <summary>
    /// Holds a reference to whichever mock settings asset is currently selected.
    /// </summary>
    public class ScriptableMockSelection : ScriptableObject
    {
        public ScriptableMockSettings SelectedMockSettings;
    }


    [CreateAssetMenu(menuName = "Scriptables/Mock Settings")]
    public class ScriptableMockSettings : ScriptableObject, ISerializationCallbackReceiver
    {
        [Header("Default Settings")] [Header("Board Configuration")] [Tooltip("The board from which you start the game")]
        public MockBoardConfiguration BoardConfiguration;
        

        [Tooltip("Mini-game data took from board configuration")]
        public LayoutGameData LayoutGameData;

        [Tooltip("Settings for mini game (Shuffle - if game with shuffling objects (example - 34TilesDonut), ChooseOne - choose one of objects (example - 30TilesHeart), HitOrMiss - slider with moving dot (example - 30TilesPirateBay))")]
        public LayoutGameOperation LayoutGameOperation;

        /// <summary>
        /// Serialized JSON form of MockConfiguration; Unity stores this string and
        /// OnAfterDeserialize rebuilds the object from it.
        /// </summary>
        [SerializeField, HideInInspector]
        public string _saveJson;

        [HideInInspector]
        public MockConfiguration MockConfiguration = new MockConfiguration();

        /// <summary>
        /// Private and without SerializeField, so Unity does not store it; after each load it is
        /// empty and the next OnBeforeSerialize copies the board data again.
        /// </summary>
        private string _lastboardID;
        
        public void OnBeforeSerialize()
        {
             // Board data is copied only when the board's Type differs from the one seen on the
             // previous pass, so unchanged boards are not re-read on every serialization.
             if (BoardConfiguration != null && _lastboardID != BoardConfiguration.Type)
            {
                CustomBeforeSerialize();
                _lastboardID = BoardConfiguration.Type;
            }

            var json = JsonUtil.Serialize(MockConfiguration);
            // A null JSON result leaves the previous _saveJson in place.
            if (json == null) return;
            _saveJson = json;
        }

        public void OnAfterDeserialize()
        {
            if (_saveJson == null) return;
            MockConfiguration = JsonUtil.Deserialize(_saveJson, typeof(MockConfiguration)) as MockConfiguration;

            // Falls back to a fresh configuration when the JSON yields nothing or an object of
            // another type.
            if (MockConfiguration == null)
            {
                MockConfiguration = new MockConfiguration();
            }
            CustomAfterDeserialize();
        }

        private void CustomBeforeSerialize()
        {
            MockConfiguration.BoardConfiguration = BoardConfiguration;
            LayoutGameData = BoardConfiguration.GetBoardData().LayoutGameData;
        }

        private void CustomAfterDeserialize()
        {
            // The board comes back out of the JSON, while layout data and operation flow the other
            // way, from the asset's own fields into MockConfiguration.
            BoardConfiguration = MockConfiguration.BoardConfiguration;
            
            MockConfiguration.LayoutGameData = LayoutGameData;
            MockConfiguration.LayoutGameOperation = LayoutGameOperation;
        }
    }
}
