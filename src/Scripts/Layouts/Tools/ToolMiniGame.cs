using MiniGames;
using System.Collections.Generic;
using UnityEngine;

namespace BoardKings.Layouts.Tool
{
    public class ToolMiniGame : MonoBehaviour
    {
        public string MiniGameName;
        public MiniGames.ToolMiniGameDataHolder MiniGame;
        public List<MiniGames.MiniGameExportData> MiniGames;

        public int saveMiniGamesPopupIndex;

        public void Init(MiniGameExportData data)
        {
            Clear();

            if (data != null)
            {
                GameObject newDataGo = Instantiate(data.gameObject, transform.position, Quaternion.identity, transform);
                newDataGo.name = data.name;

                MiniGames.ToolMiniGameDataHolder holder = newDataGo.AddComponent<MiniGames.ToolMiniGameDataHolder>();
                MiniGames.MiniGameExportData miniGameExportData = newDataGo.GetComponent<MiniGames.MiniGameExportData>();
                holder.Data = miniGameExportData.ToMiniGameToolData();

                MiniGame = holder;

                DestroyImmediate(miniGameExportData);
            }
        }

        public void Clear()
        {
            transform.ClearChildren();
        }
    }
}
