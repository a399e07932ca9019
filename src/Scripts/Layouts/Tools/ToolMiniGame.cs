/*
 * Holds the tool-side copy of a single mini game under this object's transform. Init clears
 * existing children, then instantiates the given export data as a child, adds a
 * ToolMiniGameDataHolder filled from that data's tool conversion, and removes the export component
 * so only the holder remains.
 */
using MiniGames;
using System.Collections.Generic;
using UnityEngine;

namespace BoardKings.Layouts.Tool
{
    public class ToolMiniGame : MonoBehaviour
    {
        public string MiniGameName;
        public global::MiniGames.ToolMiniGameDataHolder MiniGame;
        public List<global::MiniGames.MiniGameExportData> MiniGames;

        public int saveMiniGamesPopupIndex;

        public void Init(MiniGameExportData data)
        {
            Clear();

            if (data != null)
            {
                // The copy's name is reset afterwards because Instantiate appends "(Clone)" to it.
                GameObject newDataGo = Instantiate(data.gameObject, transform.position, Quaternion.identity, transform);
                newDataGo.name = data.name;

                global::MiniGames.ToolMiniGameDataHolder holder = newDataGo.AddComponent<global::MiniGames.ToolMiniGameDataHolder>();
                global::MiniGames.MiniGameExportData miniGameExportData = newDataGo.GetComponent<global::MiniGames.MiniGameExportData>();
                holder.Data = miniGameExportData.ToMiniGameToolData();

                MiniGame = holder;

                // DestroyImmediate removes the export component at once, which also works in the
                // editor where Destroy is deferred.
                DestroyImmediate(miniGameExportData);
            }
        }

        public void Clear()
        {
            transform.ClearChildren();
        }
    }
}
