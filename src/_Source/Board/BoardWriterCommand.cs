/*
 * Command that writes the current board model's data as JSON to a file named after its layout id
 * under the editor mock layouts folder. The write happens only when that file does not exist yet,
 * so an existing layout file is never overwritten.
 */
using System.IO;
using Newtonsoft.Json;
using strange.extensions.command.impl;
using UnityEngine;

namespace BoardKings.Board.Data.Mock
{
    public class BoardWriterCommand : Command
    {
        private const string ASSETS_SAVE_PATH = "/Editor/MockLayouts/";
        
        [Inject] public IBoardModel BoardModel { get; private set; }

        public override void Execute()
        {
            CreateAsset();
        }

        private void CreateAsset()
        {
            string newBoardLayoutJson = JsonConvert.SerializeObject(BoardModel.BoardData);
            string path = string.Format("Assets/{0}{1}.json", ASSETS_SAVE_PATH, BoardModel.LayoutId);

            if (!File.Exists(Application.dataPath + string.Format("{0}{1}.json", ASSETS_SAVE_PATH, BoardModel.LayoutId)))
            {
                using (FileStream fs = new FileStream(path, FileMode.Create))
                {
                    using (StreamWriter writer = new StreamWriter(fs))
                    {
                        writer.Write(newBoardLayoutJson);
                    }
                }
            }
        }
    }
}
